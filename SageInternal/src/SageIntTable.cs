/*
 * Maps string names to ints through two parallel serialized lists, where Names[i] pairs with
 * Values[i].
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SageInternal
{
  /// <summary>
  /// SageIntTable - Used for storing config data on the Sage library, graphs, variables, 
  /// and node slots. It stores integers with string name identifiers. 
  /// </summary>
  [Serializable]
  public class SageIntTable
  {
    [SerializeField] protected List<string> Names = new List<string>();
    [SerializeField] protected List<int> Values = new List<int>();

    public SageIntTable()
    {
      
    }

    /// <summary>
    /// Looking up a missing name stores defaultValue under it. So Get("a", 5) on an empty table
    /// adds a = 5, and a later Get("a", 7) returns 5.
    /// </summary>
    public int Get(string name, int defaultValue)
    {
      if(!Names.Contains(name))
      {
        Set(name, defaultValue);
      }

      if(Names.Contains(name))
      {        
        return Get(Names.IndexOf(name), defaultValue);
      }

      return(defaultValue);
    }

    private int Get(int index, int defaultValue)
    {
      if(index >= 0 && index < Values.Count)
      {        
        return(Values[index]);
      }

      return(defaultValue);
    }

    /// <summary>
    /// Names stay unique, because an existing name has its value overwritten in place rather than
    /// added a second time.
    /// </summary>
    public void Set(string name, int value)
    {
      if(!Names.Contains(name))
      {        
        Names.Add(name);
        Values.Add(value);
      }
      else
      {
        int nIndex = Names.IndexOf(name);
        Values[nIndex] = value;
      }
    }

    public SageIntTable Clone()
    {
      SageIntTable clone = new SageIntTable();

      // Pairs are copied only up to the length of the shorter list.
      for(int i = 0; i < Names.Count && i < Values.Count; ++i)
      {
        clone.Names.Add(Names[i]);
        clone.Values.Add(Values[i]);
      }

      return(clone);
    }
  }
}
