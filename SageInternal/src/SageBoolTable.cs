/*
 * Serializable name-to-bool table stored as parallel lists, where Names[i] pairs with Values[i].
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SageInternal
{
	[Serializable]
	public class SageBoolTable
	{
		[SerializeField] protected List<string>	Names	= new List<string>( );
		[SerializeField] protected List<bool>	Values	= new List<bool>( );

		public SageBoolTable()
		{
		}

		/// <summary>
		/// An unknown name is first stored with defaultValue, so reads add entries. Later calls
		/// return the stored value, not a new default.
		/// </summary>
		public bool Get(string name, bool defaultValue)
		{
			if (!Names.Contains(name))
				Set(name, defaultValue);

			if (Names.Contains(name))
			{
				return Get(Names.IndexOf(name), defaultValue);
			}

			return defaultValue;
		}

		bool Get(int index, bool defaultValue)
		{
			if (index >= 0 && index < Values.Count)
				return Values[index];
			return defaultValue;
		}

		public void Set(string name, bool value)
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

		public SageBoolTable Clone()
		{
			SageBoolTable result = new SageBoolTable();
			// Copies only pairs present in both lists, so if the lengths differ the longer list's
			// tail is dropped.
			for (int i = 0; i < Names.Count &&  i < Values.Count; ++i)
			{
				result.Names.Add(Names[i]);
				result.Values.Add(Values[i]);
			}
			return result;
		}
	}
}
