/*
 * Serializable name-to-colour table stored as parallel Names and Values lists. Clone copies pairs
 * up to the shorter list's length into a new table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SageInternal
{
	[Serializable]
	public class SageColorTable
	{
		[SerializeField] protected List<string>	Names	= new List<string>( );
		[SerializeField] protected List<Color>	Values	= new List<Color>( );

		public SageColorTable()
		{
		}

		public SageColorTable Clone()
		{
			SageColorTable result = new SageColorTable();
			for (int i = 0; i < Names.Count &&  i < Values.Count; ++i)
			{
				result.Names.Add(Names[i]);
				result.Values.Add(Values[i]);
			}
			return result;
		}
	}
}
