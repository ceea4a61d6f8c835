/*
 * Registers a state node type whose Init creates two slots in a fixed order: the anim list state
 * slot, then the collection slot holding the entries.
 */
using UnityEngine;

namespace SageInternal {
	public class SageAnimListStateNode : SageBlendGraphStateNode {

		#region Register

		private static SageAnimListStateNode Create( SageNodeConfig nodeConfig ) {
			return new SageAnimListStateNode();
		}

		public static void Register() {
			SageFactory.RegisterNodeType( SageNodeType.AnimListState,
										   new SageNodeDefinition( Create ) );
		}

		#endregion
		#region Properties

		public override SageNodeType NodeType {
			get { return SageNodeType.AnimListState; }
		}

		#endregion

		public override void Init() {
			// Order matters: SageAnimListStateNodeSlot.Start looks for the collection at
			// Parent.Slots[1].
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.AnimListState );
			SageFactory.CreateNodeSlot( this, SageNodeSlotType.AnimListStateCollection );
		}
	}
}
