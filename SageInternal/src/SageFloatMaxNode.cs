/*
 * Registers the float max node type with SageFactory. On Init, each node gets a single FloatMax
 * slot, where the inputs are compared.
 */
namespace SageInternal
{
    public class SageFloatMaxNode : SageBaseNode
    {
        public SageFloatMaxNode()
        {
        }

        static private SageFloatMaxNode Create(SageNodeConfig nodeConfig)
        {
            return new SageFloatMaxNode();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeType(SageNodeType.FloatMax, new SageNodeDefinition(new CreateNodeDelegate(Create)));
        }

        override public SageNodeType NodeType { get { return SageNodeType.FloatMax; } }

        override public void Init()
        {
            base.Init();
            SageFactory.CreateNodeSlot(this, SageNodeSlotType.FloatMax);
        }
    }
}
