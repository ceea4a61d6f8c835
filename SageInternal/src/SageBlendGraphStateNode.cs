/*
 * State node whose slot plays a blend graph. Register adds Create to SageFactory under
 * BlendGraphState, and Init creates a BlendGraphState slot after base initialisation.
 */
using UnityEngine;

namespace SageInternal
{
	public class SageBlendGraphStateNode : SageBaseStateNode
	{
		#region Public
		public SageBlendGraphStateNode()
		{
		}

		public static void Register()
		{
			SageFactory.RegisterNodeType(SageNodeType.BlendGraphState, new SageNodeDefinition(Create));
		}

		public override SageNodeType NodeType
		{
			get
			{
				return SageNodeType.BlendGraphState;
			}
		}

		public override void Init()
		{
			base.Init();
			SageFactory.CreateNodeSlot(this, SageNodeSlotType.BlendGraphState);
		}
		#endregion

		#region Private
		/// <summary>
		/// The config argument is not used.
		/// </summary>
		static SageBlendGraphStateNode Create(SageNodeConfig nodeConfig)
		{
			return new SageBlendGraphStateNode();
		}
		#endregion
	}
}
