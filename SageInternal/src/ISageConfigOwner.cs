namespace SageInternal
{
	/// <summary>
	/// Everything that is saved in a library config keeps its settings in one dictionary.
	/// </summary>
	public interface ISageConfigOwner
	{
		SageConfigDictionary Config { get; }
	}
}
