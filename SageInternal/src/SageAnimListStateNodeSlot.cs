/*
 * Plays one clip, chosen at random by weight from its node's anim list, each time the state
 * starts. PostInit gives the inner blend graph a clip node if it has none and marks the graph
 * virtual and unsynced. Start reads the collection slot at index 1 of the parent node, picks an
 * entry and copies its settings into the first clip slot. It records the choice and then runs the
 * base start.
 */
using UnityEngine;

namespace SageInternal {
	public class SageAnimListStateNodeSlot : SageBlendGraphStateNodeSlot {

		public SageAnimListStateNodeSlot() {
		}

		#region Register

		private static SageAnimListStateNodeSlot Create( SageNodeSlotConfig nodeConfig ) {
			return new SageAnimListStateNodeSlot();
		}

		public static void Register() {
			SageFactory.RegisterNodeSlotType( SageNodeSlotType.AnimListState,
											   new SageNodeSlotDefinition( Create ) );
		}

		#endregion
		#region Properties

		public override SageNodeSlotType NodeSlotType {
			get { return SageNodeSlotType.AnimListState; }
		}

		#endregion

		public override void PostInit() {
			base.PostInit();

			// Create default animation node
			if (BlendGraph != null && BlendGraph.Nodes.Count == 0) {
				SageFactory.CreateNode( BlendGraph, SageNodeType.AnimationClip );
			}
			
			if (BlendGraph != null) {
				BlendGraph.VirtualGraph     = true;
				BlendGraph.SyncAnims        = false;
				BlendGraph.ParentGraph      = Graph;
			}
		}

		public override void Start( float startTime ) {
			// If any of these shape checks fails, nothing is randomised and the base start runs
			// with the clip slot's current settings.
			if (BlendGraph != null &&
				BlendGraph.Nodes.Count > 0 &&
				BlendGraph.Nodes[0] is SageAnimationClipNode &&
				BlendGraph.Nodes[0].Slots.Count > 0 &&
				BlendGraph.Nodes[0].Slots[0] is SageAnimationClipNodeSlot &&
				Parent != null &&
				Parent.Slots.Count > 1 &&
				Parent.Slots[1] is SageAnimListStateCollectionNodeSlot) {
				SageAnimationClipNodeSlot		   animClipSlot = BlendGraph.Nodes[0].Slots[0] as SageAnimationClipNodeSlot;
				SageAnimListStateCollectionNodeSlot animListSlot = Parent.Slots[1] as SageAnimListStateCollectionNodeSlot;
				
				if (animListSlot.AnimCount > 0) {
					float totalChance = 0.0f;
					
					int i;
					for (i = 0; i < animListSlot.AnimCount; i++) {
						totalChance += animListSlot.AnimList[i].m_fAnimChance;
					}
					
					// Weighted pick over running sums. With chances 1 and 3 the total is 4, and a
					// roll of 2.5 passes the first sum of 1 and stops at 4, selecting index 1, so
					// the second entry wins about three times in four. If every chance is zero the
					// roll is 0 and entry 0 is chosen.
					float rand  = Random.Range( 0.0f, totalChance );
					totalChance = 0.0f;
					
					int index = 0;
					for (i = 0; i < animListSlot.AnimCount; i++) {
						totalChance += animListSlot.AnimList[i].m_fAnimChance;

						if (rand <= totalChance) {
							index = i;
							break;
						}
					}
					
					animClipSlot.BaseSpeed			 = animListSlot.AnimList[index].m_fAnimSpeed;
					// Set after BaseSpeed because a changed Name rebinds the animation state and
					// applies FinalSpeed at once, which already reflects the new speed.
					animClipSlot.Name	   			 = animListSlot.AnimList[index].m_szAnimName;
					animClipSlot.ApplyMovement		 = animListSlot.AnimList[index].m_bAnimApplyMovement;
					animClipSlot.MovementAmount		 = animListSlot.AnimList[index].m_oAnimMovementAmount;
					animClipSlot.RotationAmount		 = animListSlot.AnimList[index].m_oAnimRotationAmount;
					
					animListSlot.LastAnimIndex		 = index;
				}
			}
			
			// Runs only after the clip slot has been reconfigured, so the base start sees the
			// chosen clip.
			base.Start( startTime );
		}
	}
}
