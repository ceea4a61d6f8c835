/*
 * Keeps named Vector3 values in two serialized lists matched by index; reading an unknown name
 * also stores the given default under that name.
 */
namespace SageInternal
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Name-to-Vector3 table stored as two parallel lists so Unity can serialize it. Index i of Names
    /// pairs with index i of Values.
    /// </summary>
    [System.Serializable]
    public class SageVector3Table
    {
        [SerializeField]
        protected List<string> Names = new List<string>();
        [SerializeField]
        protected List<Vector3> Values = new List<Vector3>();

        public Vector3 Get(string name, Vector3 defaultValue)
        {
            // A missing name is stored with defaultValue first, so the first default sticks:
            // Get("a", (1,1,1)) stores (1,1,1), and a later Get("a", zero) returns (1,1,1).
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

        Vector3 Get(int index, Vector3 defaultValue)
        {
            // Falls back to defaultValue when the index has no slot in Values, such as -1 or an
            // index past a Values list shorter than Names.
            if (index >= 0 && index < Values.Count)
            {
                return Values[index];
            }
            return defaultValue;
        }

        public void Set(string name, Vector3 value)
        {
            // A name is only appended when absent, so each name sits in one slot and IndexOf finds
            // it.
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
    }
}
