namespace SageInternal
{
	/// <summary>
	/// The editor's view of a node slot; the runtime only keeps it.
	/// </summary>
	public interface ISageEditorNodeSlot
	{
	}
}
