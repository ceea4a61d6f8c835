/*
 * Serializable data for one port: its settings plus its link GUIDs, stored as strings.
 */
using System;
using System.Collections.Generic;

namespace SageInternal
{
  [Serializable]
  public class SageNodePortConfig
  {
    public SageConfigDictionary NodePortConfig = new SageConfigDictionary();
    public List<string> NodePortLinkGuids = new List<string>();
  }
}
