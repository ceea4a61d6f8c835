/*
 * Serializable data for one graph: its own settings plus one SageNodeConfig per node.
 */
using System;
using System.Collections.Generic;

namespace SageInternal
{
  [Serializable]
  public class SageGraphConfig
  {
    public SageConfigDictionary GraphConfig = new SageConfigDictionary();
    public List<SageNodeConfig> NodeConfigs = new List<SageNodeConfig>();
  }
}
