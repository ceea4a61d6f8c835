/*
 * Serializable data for one node: its own settings plus one SageNodeSlotConfig per slot.
 */
using System;
using System.Collections.Generic;

namespace SageInternal
{
  [Serializable]
  public class SageNodeConfig
  {
    public SageConfigDictionary NodeConfig = new SageConfigDictionary();
    public List<SageNodeSlotConfig> NodeSlotConfigs = new List<SageNodeSlotConfig>();
  }
}
