/*
 * State node that carries a condition slot. Register adds Create to SageFactory under
 * ConditionState, Init creates a ConditionState slot after base initialisation, and Create ignores
 * its config argument.
 */
using UnityEngine;

namespace SageInternal
{
	public class SageConditionStateNode : SageBaseStateNode
	{
		#region Public
		public SageConditionStateNode()
		{
		}

		public static void Register()
		{
			SageFactory.RegisterNodeType(SageNodeType.ConditionState, new SageNodeDefinition(Create));
		}

		public override SageNodeType NodeType
		{
			get
			{
				return SageNodeType.ConditionState;
			}
		}

		public override void Init()
		{
			base.Init();
			SageFactory.CreateNodeSlot(this, SageNodeSlotType.ConditionState);
		}
		#endregion

		#region Private
		static SageConditionStateNode Create(SageNodeConfig nodeConfig)
		{
			return new SageConditionStateNode();
		}
		#endregion
	}
}
