/*
 * Serializable data for one node slot: its own settings and separate lists of input and output
 * port configs.
 */
using System;
using System.Collections.Generic;

namespace SageInternal
{
  [Serializable]
  public class SageNodeSlotConfig
  {
    public SageConfigDictionary NodeSlotConfig = new SageConfigDictionary();
    public List<SageNodePortConfig> NodePortInputs = new List<SageNodePortConfig>();
    public List<SageNodePortConfig> NodePortOutputs = new List<SageNodePortConfig>();
  }
}
