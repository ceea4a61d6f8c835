namespace SageInternal
{
  /// <summary>
  /// SageNodeSlotDefinition - Internal class used by Factory to store node slot
  /// constructor construction.
  /// </summary>
  public struct SageNodeSlotDefinition
  {
    /// <summary>
    /// Factory callback that builds a node slot from its config.
    /// </summary>
    public CreateNodeSlotDelegate createFunc;

    public SageNodeSlotDefinition(CreateNodeSlotDelegate _createFunc)
    {
      createFunc = _createFunc;
    }
  }
}
