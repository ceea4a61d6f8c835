/*
 * Wraps a graph creation delegate, and a default instance leaves createFunc null.
 */
using UnityEngine;

namespace SageInternal {
  public struct SageGraphDefinition
  {
    public CreateGraphDelegate createFunc;
  }
}
