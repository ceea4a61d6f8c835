/*
 * Stores named floats in two parallel serializable lists, where each name pairs with the value at
 * the same index. Get stores the default for an unknown name before reading, so lookups can also
 * add entries. Set appends new names or overwrites values in place, and Clone copies the pairs
 * into a new table.
 */
namespace SageInternal
{
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public class SageFloatTable
    {
        [SerializeField]
        protected List<string> Names = new List<string>();
        [SerializeField]
        protected List<float> Values = new List<float>();

        public float Get(string name, float defaultValue)
        {
            // Reading a missing name stores the default first. For example, Get("Min", 0) on an
            // empty table adds Min = 0 and returns 0.
            if (!Names.Contains(name))
            {
                Set(name, defaultValue);
            }
            if (Names.Contains(name))
            {
                return Get(Names.IndexOf(name), defaultValue);
            }
            return defaultValue;
        }

        float Get(int index, float defaultValue)
        {
            // A name whose index has no matching value returns the default instead.
            if (index >= 0 && index < Values.Count)
            {
                return Values[index];
            }
            return defaultValue;
        }

        public void Set(string name, float value)
        {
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
        /// Clone this SageFloatTable
        /// </summary>
        /// <returns>SageFloatTable</returns>
        public SageFloatTable Clone()
        {
            SageFloatTable cloned = new SageFloatTable();
            // Copies only up to the length of the shorter list, so any unpaired name or value is
            // dropped.
            for (int ii = 0; ii < Names.Count && ii < Values.Count; ii++)
            {
                cloned.Names.Add(Names[ii]);
                cloned.Values.Add(Values[ii]);
            }
            return cloned;
        }
    }
}
