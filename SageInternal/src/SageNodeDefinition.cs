namespace SageInternal
{
  /// <summary>
  /// SageNodeDefintion - Internal class used by Factory to store node
  /// constructor construction.
  /// </summary>
  public struct SageNodeDefinition
  {
    /// <summary>
    /// Factory callback that builds a node from its config.
    /// </summary>
    public CreateNodeDelegate createFunc;
    
    public SageNodeDefinition(CreateNodeDelegate _createFunc)
    {
      createFunc = _createFunc;
    }
  }
}
