namespace SageInternal
{
	/// <summary>
	/// The editor's view of a graph; the runtime only keeps it.
	/// </summary>
	public interface ISageEditorGraph
	{
	}
}
