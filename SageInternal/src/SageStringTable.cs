using UnityEngine;
using System;
using System.Collections.Generic;

namespace SageInternal
{
    /// <summary>
    /// Maps names to string values. This class is not a Dictionary
    /// because Unity does not serialize them.
    /// The drawback is that searches are O(n) instead of O(1).
    /// </summary>
    [Serializable]
    public class SageStringTable
    {
        #region Constructors
        #endregion
        #region Data
        [SerializeField] protected List<string> Names = new List<string>();
        [SerializeField] protected List<string> Values = new List<string>();
        #endregion
        #region Methods
        /// <summary>
        /// Adds the name/value pair if it's not in the list, only returning the value
        /// </summary>
        public string Get(string name, string defaultValue)
        {
            // Only insert name/value if the name wasn't in the list
            if (!Names.Contains(name))
            {
                Set(name, defaultValue);
            }

            // Return the value in the list
            if (Names.Contains(name))
            {
                return GetInternal(Names.IndexOf(name), defaultValue);
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns the value at index, or defaultValue if it doesn't exist
        /// </summary>
        private string GetInternal(int index, string defaultValue)
        {
            // Guards against Values being shorter than Names after a partly edited serialized
            // asset.
            if (index >= 0 && index < Values.Count)
            {
                return Values[index];
            }
            return defaultValue;
        }

        /// <summary>
        /// Adds or changes the name/value pair in the list
        /// </summary>
        public void Set(string name, string value)
        {
            // Names stay unique because new names are only appended when absent.
            if (!Names.Contains(name))
            {
                Names.Add(name);
                Values.Add(value);
            }
            else
            {
                int index = Names.IndexOf(name);
                Values[index] = value;
            }
        }

        /// <summary>
        /// Returns a deep copy of the table
        /// </summary>
        public SageStringTable Clone()
        {
            SageStringTable result = new SageStringTable();
            // Copies only the pairs present in both lists, so the clone drops any unmatched
            // trailing entries.
            for (int i=0; i<Names.Count && i<Values.Count; i++)
            {
                result.Names.Add(Names[i]);
                result.Values.Add(Values[i]);
            }
            return result;
        }
        #endregion
    }
}
