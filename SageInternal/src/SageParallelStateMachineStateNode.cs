/*
 * Registers a factory creator for the ParallelStateMachineState node type. Create ignores its
 * config, and everything except NodeType is inherited from SageStateMachineStateNode.
 */
using UnityEngine;

namespace SageInternal
{
	public class SageParallelStateMachineStateNode : SageStateMachineStateNode
	{
		public SageParallelStateMachineStateNode() 
		{
		}
		
		private static SageParallelStateMachineStateNode Create(SageNodeConfig nodeConfig) 
		{
			return new SageParallelStateMachineStateNode();
		}
		
		public static void Register() 
		{
			SageFactory.RegisterNodeType( SageNodeType.ParallelStateMachineState, new SageNodeDefinition(Create) );
		}
	
		public override SageNodeType NodeType { get { return SageNodeType.ParallelStateMachineState; } }
	}
}
