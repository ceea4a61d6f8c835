/*
 * Registers the float min node type with SageFactory. On Init, each node gets a single FloatMin
 * slot, where the inputs are compared.
 */
namespace SageInternal
{
    public class SageFloatMinNode : SageBaseNode
    {
        public SageFloatMinNode()
        {
        }

        static private SageFloatMinNode Create(SageNodeConfig nodeConfig)
        {
            return new SageFloatMinNode();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeType(SageNodeType.FloatMin, new SageNodeDefinition(new CreateNodeDelegate(Create)));
        }

        override public SageNodeType NodeType { get { return SageNodeType.FloatMin; } }

        override public void Init()
        {
            base.Init();
            SageFactory.CreateNodeSlot(this, SageNodeSlotType.FloatMin);
        }
    }
}
