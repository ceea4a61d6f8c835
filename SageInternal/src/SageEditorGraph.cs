/*
 * Three single-field structs, each wrapping one creation delegate for an editor graph, node or
 * node slot.
 */
using UnityEngine;

namespace SageInternal {
  public struct SageEditorGraphDefinition
  {
    public CreateEditorGraphDelegate createFunc;
  }

  public struct SageEditorNodeDefinition
  {
    public CreateEditorNodeDelegate createFunc;
  }

  public struct SageEditorNodeSlotDefinition
  {
    public CreateEditorNodeSlotDelegate createFunc;
  }
}
