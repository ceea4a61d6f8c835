/*
 * Defines the graph node for a state that runs a nested state graph. Register gives the factory a
 * creator for the StateMachineState node type, and that creator ignores its config. Init runs base
 * initialization first and then attaches a node slot whose type matches NodeType.
 */
using UnityEngine;

namespace SageInternal
{
    public class SageStateMachineStateNode : SageBaseStateNode
    {
        #region Constructors
        public SageStateMachineStateNode()
        {
        }
        #endregion                  

        #region Factory Methods

        static private SageStateMachineStateNode Create(SageNodeConfig nodeConfig)
        {
            return new SageStateMachineStateNode();
        }

        static public void Register()
        {
            SageFactory.RegisterNodeType(SageNodeType.StateMachineState, new SageNodeDefinition(new CreateNodeDelegate(SageStateMachineStateNode.Create)));
        }

        #endregion
        #region ISageNode

        public override SageNodeType NodeType
        {
            get
            {
                return SageNodeType.StateMachineState;
            }
        }

        public override void Init()
        {
            base.Init();
            // The slot type follows NodeType; as declared in this class, that property returns
            // StateMachineState, so the state-machine slot is the one created.
            if (NodeType == SageNodeType.StateMachineState)
            {
                SageFactory.CreateNodeSlot(this, SageNodeSlotType.StateMachineState);
            }
            else if (NodeType == SageNodeType.ParallelStateMachineState)
            {
                SageFactory.CreateNodeSlot(this, SageNodeSlotType.ParallelStateMachineState);
            }
        }

        #endregion
    }
}
