/*
 * Serializable root of a library's saved data: library-level settings, the variable configs, and
 * graph configs kept in separate blend and state lists.
 */
using System;
using System.Collections.Generic;

namespace SageInternal
{
  [Serializable]
  public class SageLibraryConfig
  {
    public SageConfigDictionary LibraryConfig = new SageConfigDictionary();
    public List<SageVariableConfig> VariableConfigs = new List<SageVariableConfig>();
    public List<SageGraphConfig> BlendGraphConfigs = new List<SageGraphConfig>();
    public List<SageGraphConfig> StateGraphConfigs = new List<SageGraphConfig>();
  }
}
