/// <summary>
/// The player's run through the dives: the score so far, the attempt at the current dive
/// (zero-based) and the index of the current dive.
/// </summary>
public class MyPlayer
{
	public int score;
	public int attempt;
	public int currentDive;
	
	/// <summary>
	/// Back to the first attempt at the first dive with no score, for a new game.
	/// </summary>
	public void Reset()
	{
		score = 0;
		attempt = 0;
		currentDive = 0;
	}
	
	/// <summary>
	/// Moves on to the next dive; the caller sets the attempt back.
	/// </summary>
	public void AdvanceDive()
	{
		currentDive++;
	}
}
