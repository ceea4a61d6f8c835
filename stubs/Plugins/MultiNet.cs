// Stand-in for the PlayPhone MultiNet online service (outside code that can't be had): it keeps what
// it was told (scores posted per game set, achievements unlocked, commands, button and dashboard
// shown) so a run can show it. Nothing goes anywhere. Not the real library; see README.md.
using System.Collections.Generic;

namespace PlayPhone.MultiNet
{
	public static class MNDirect
	{
		static readonly Achievements achievements = new Achievements();

		/// <summary>Stand-in: the game set that scores are posted to.</summary>
		public static int gameSetId { get; private set; }

		/// <summary>Stand-in: the scores posted, in order, by game set.</summary>
		public static readonly Dictionary<int, List<int>> postedScores = new Dictionary<int, List<int>>();

		/// <summary>Stand-in: each command with its parameter, in order.</summary>
		public static readonly List<KeyValuePair<string, string>> appCommands = new List<KeyValuePair<string, string>>();

		public static void Init(int id, string secret)
		{
		}

		public static void SetDefaultGameSetId(int id) { gameSetId = id; }

		public static void PostGameScore(int score)
		{
			List<int> scores;
			if (!postedScores.TryGetValue(gameSetId, out scores))
				postedScores[gameSetId] = scores = new List<int>();
			scores.Add(score);
		}

		public static Achievements GetAchievementsProvider() { return achievements; }

		public static void ExecAppCommand(string name, string param)
		{
			appCommands.Add(new KeyValuePair<string, string>(name, param));
		}
	}

	/// <summary>The player's achievements on the service.</summary>
	public sealed class Achievements
	{
		/// <summary>Stand-in: the ids unlocked, in order.</summary>
		public readonly List<int> unlocked = new List<int>();

		public void UnlockPlayerAchievement(int id) { unlocked.Add(id); }
	}

	/// <summary>The service's button on the game's screen.</summary>
	public static class MNDirectButton
	{
		/// <summary>Stand-in: whether the button is shown.</summary>
		public static bool shown { get; private set; }

		public static void InitWithLocation(int where) { }
		public static void Show() { shown = true; }
		public static void Hide() { shown = false; }
	}

	/// <summary>The service's pop-up notices.</summary>
	public static class MNDirectPopup
	{
		/// <summary>Stand-in: whether pop-ups are on.</summary>
		public static bool active { get; private set; }

		public static void Init(int flags) { }
		public static void SetActive(bool on) { active = on; }
	}

	/// <summary>The service's own screens.</summary>
	public static class MNDirectUIHelper
	{
		/// <summary>Stand-in: whether the dashboard was shown.</summary>
		public static bool dashboardShown { get; private set; }

		public static void BindHostActivity() { }
		public static void ShowDashboard() { dashboardShown = true; }
	}
}
