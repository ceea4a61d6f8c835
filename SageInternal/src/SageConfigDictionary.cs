using System;

namespace SageInternal
{
	/// <summary>
	/// Named settings of one library, graph, node, slot, port or variable, one table per value type.
	/// </summary>
	[Serializable]
	public class SageConfigDictionary
	{
		public SageIntTable Ints = new SageIntTable();
		public SageFloatTable Floats = new SageFloatTable();
		public SageBoolTable Bools = new SageBoolTable();
		public SageStringTable Strings = new SageStringTable();
		public SageColorTable Colors = new SageColorTable();
		public SageVector3Table Vector3s = new SageVector3Table();
	}
}
