/*
 * Wraps one serializable SageConfigDictionary field, created empty, named VariableConfig.
 */
using System;

namespace SageInternal
{
    [Serializable]
    public class SageVariableConfig
    {
        #region Config
        public SageConfigDictionary VariableConfig = new SageConfigDictionary();
        #endregion
    }
}
