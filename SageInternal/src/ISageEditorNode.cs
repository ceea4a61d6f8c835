namespace SageInternal
{
	/// <summary>
	/// The editor's view of a node; the runtime only keeps it.
	/// </summary>
	public interface ISageEditorNode
	{
	}
}
