/*
 * Defines the clip node type: Register gives the factory a delegate that builds an empty node for
 * SageNodeType.AnimationClip, and Init, after the base setup, asks the factory for the node's one
 * AnimationClip slot.
 */
namespace SageInternal
{
	/// <summary>
	/// Node that plays one clip through a single AnimationClip slot.
	/// </summary>
	public class SageAnimationClipNode : SageBaseNode
	{
		public SageAnimationClipNode()
		{
		}

		static private SageAnimationClipNode Create(SageNodeConfig nodeConfig)
		{
			return new SageAnimationClipNode();
		}

		public static void Register()
		{
			SageFactory.RegisterNodeType(SageNodeType.AnimationClip, new SageNodeDefinition(new CreateNodeDelegate(Create)));
		}

		override public SageNodeType NodeType { get { return SageNodeType.AnimationClip; } }

		override public void Init()
		{
			base.Init();
			SageFactory.CreateNodeSlot(this, SageNodeSlotType.AnimationClip);
		}
	}
}
