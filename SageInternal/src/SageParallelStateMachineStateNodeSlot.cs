using UnityEngine;

namespace SageInternal
{
  /// <summary>
  /// SageParallelStateMachineStateNodeSlot - This is the underpinning of a parallel state machine state for Sage.
  /// This class does all of the  behind the scenes work.
  /// </summary>
  public class SageParallelStateMachineStateNodeSlot : SageStateMachineStateNodeSlot
  {
    /// <summary>
    /// Inherits all of its behaviour from the state machine state slot; only the slot type it
    /// reports changes.
    /// </summary>
    public SageParallelStateMachineStateNodeSlot()
    {
    }

    private static SageParallelStateMachineStateNodeSlot Create(SageNodeSlotConfig nodeConfig)
    {
      return new SageParallelStateMachineStateNodeSlot();
    }

    /// <summary>
    /// Registering under ParallelStateMachineState lets configs of that type create this slot.
    /// </summary>
    public static void Register()
    {
      SageFactory.RegisterNodeSlotType(SageNodeSlotType.ParallelStateMachineState, new SageNodeSlotDefinition(Create));
    }

    public override SageNodeSlotType NodeSlotType
    {
      get
      {
        return SageNodeSlotType.ParallelStateMachineState;
      }
    }
  }
}
