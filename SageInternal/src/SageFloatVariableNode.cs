using UnityEngine;

namespace SageInternal
{
  /// <summary>
  /// SageFloatVariableNode - This is the core class for SageFloatVariableNodes.
  /// This class does all of the  behind the scenes work.
  /// </summary>
  public class SageFloatVariableNode : SageBaseNode
  {
    
    public SageFloatVariableNode()
    {
    }

    private static SageFloatVariableNode Create(SageNodeConfig nodeConfig)
    {
      return new SageFloatVariableNode();
    }

    /// <summary>
    /// Maps SageNodeType.FloatVariable to Create so the factory can build this node by type.
    /// </summary>
    public static void Register()
    {
      SageFactory.RegisterNodeType(SageNodeType.FloatVariable, new SageNodeDefinition(Create));
    }

    public override SageNodeType NodeType
    {
      get
      {
        return SageNodeType.FloatVariable;
      }
    }

    /// <summary>
    /// Adds the float variable slot after base initialisation, so each node carries exactly one
    /// slot of that type.
    /// </summary>
    public override void Init()
    {
      base.Init();

      SageFactory.CreateNodeSlot(this, SageNodeSlotType.FloatVariable);
    }
  }
}
