/*
 * Registers the float blend node type and builds its slots. Init creates one controller slot
 * first, then two entry slots. The controller finds its entries by scanning the node's slots from
 * index 1.
 */
namespace SageInternal
{
    public class SageFloatBlendNode : SageBaseNode
    {
        public SageFloatBlendNode()
        {
        }

        static private SageFloatBlendNode Create(SageNodeConfig nodeConfig)
        {
            return new SageFloatBlendNode();
        }

        public static void Register()
        {
            SageFactory.RegisterNodeType(SageNodeType.FloatBlend, new SageNodeDefinition(new CreateNodeDelegate(Create)));
        }

        override public SageNodeType NodeType { get { return SageNodeType.FloatBlend; } }

        override public void Init()
        {
            base.Init();
            SageFactory.CreateNodeSlot(this, SageNodeSlotType.FloatBlendController);
            SageFactory.CreateNodeSlot(this, SageNodeSlotType.FloatBlendEntry);
            SageFactory.CreateNodeSlot(this, SageNodeSlotType.FloatBlendEntry);
        }
    }
}
