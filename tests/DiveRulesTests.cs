/*
 * Checks the dive rules by broadcasting a finished dive's score on the messenger, as the diver
 * does on entering the water, and then reading the results panel's labels, the player's score,
 * saved achievement keys and the posted scores. Game gives each test a fresh English run already
 * on its first dive. Score needs a dive in progress, and it waits until the results panel is up
 * before the test reads anything.
 */
using PlayPhone.MultiNet;
using UnityEngine;
using Xunit;

/// <summary>The rules the dives rest on: grading, scoring, attempts and the end of a game, with
/// each dive scored as the diver reports it on entering the water.</summary>
public class DiveRulesTests
{
	/// <summary>
	/// Each run gets a new preferences file, so the achievement keys checked below start absent.
	/// Tapping start enters dive 1 at once because the tutorial is marked as viewed.
	/// </summary>
	static PlayerRun Game()
	{
		PlayerRun run = PlayerRun.English();
		run.Do("tap start");
		return run;
	}

	/// <summary>The diver reports a dive; the results come in when it is over.</summary>
	static void Score(PlayerRun run, float accuracy, float entryAngle, bool mixed = false, float power = 1f)
	{
		Messenger.Broadcast("DiveScored", new Diver.DiveScore(accuracy, entryAngle, mixed, power));
		// Results must be up within 2.1 seconds of the report, or the assertion below fails the
		// test.
		run.Do("wait 2.1");
		Assert.Equal("Results", run.Panel);
	}

	/// <summary>
	/// From the A row on, each row adds 0.04 to accuracy and 5 degrees to the angle, and takes 10
	/// points off the percent. At 0.6 the percent reads 0%, not a negative figure.
	/// </summary>
	[Theory]
	[InlineData(0f, 0.5f, "S", "S", "S", "100%")]
	[InlineData(0.03f, 4f, "A", "A", "A", "92%")]
	[InlineData(0.07f, 9f, "B", "B", "B", "82%")]
	[InlineData(0.11f, 14f, "C", "C", "C", "72%")]
	[InlineData(0.15f, 19f, "D", "D", "D", "62%")]
	[InlineData(0.25f, 30f, "F", "F", "F", "37%")]
	[InlineData(0.6f, 60f, "F", "F", "F", "0%")]
	public void StraightnessAndEntryAngleAreGradedAndTheirMeanPassesFromD(float accuracy, float entryAngle, string straight, string entry, string overall, string percent)
	{
		PlayerRun run = Game();
		Score(run, accuracy, entryAngle);
		Assert.Equal("(" + straight + ")", run.Label("diveAccuracyGrade"));
		Assert.Equal("(" + entry + ")", run.Label("diveEntryGrade"));
		Assert.Equal("Overall: " + overall, run.Label("diveGrade"));
		Assert.Equal(percent, run.Label("diveAccuracyPercent"));
		// The angle label truncates, so 0.5 degrees shows as 0 degrees and 4 as 4.
		Assert.Equal((int)entryAngle + " degrees", run.Label("diveEntryAngle"));
		// Only an overall F fails, so a D still passes.
		Assert.Equal(overall == "F" ? "Fail" : "Pass", run.Label("diveResult"));
	}

	/// <summary>
	/// The A dive at full power scores 92. Power 0.5 adds a Crazy Bonus of 12 and mixed tricks add
	/// a Mixed Bonus of 9, so both give 92 + 12 + 9 = 113. Bonus lines fill from the top and the
	/// total follows the last one, which leaves the later lines empty.
	/// </summary>
	[Theory]
	[InlineData(false, 1f, "= 92", "", "", 92)]
	[InlineData(false, 0.5f, "Crazy Bonus 12", "= 104", "", 104)]
	[InlineData(true, 1f, "Mixed Bonus 9", "= 101", "", 101)]
	[InlineData(true, 0.5f, "Crazy Bonus 12", "Mixed Bonus 9", "= 113", 113)]
	public void APassScoresItsDiveWithBonusesForLowPowerAndMixedTricks(bool mixed, float power, string line1, string line2, string line3, int score)
	{
		PlayerRun run = Game();
		Score(run, 0.03f, 4f, mixed, power);
		Assert.Equal("Dive Score 92", run.Label("resultsScoreDiveScore"));
		Assert.Equal(line1, run.Label("resultsScoreBonus1"));
		Assert.Equal(line2, run.Label("resultsScoreBonus2"));
		Assert.Equal(line3, run.Label("resultsScoreFinal"));
		Assert.Equal(score, run.scene.diveManager.player.score);
		// Each bonus also saves its achievement key, and only when that bonus was earned.
		Assert.Equal(power < 1f, PlayerPrefs.HasKey("grp.crazy"));
		Assert.Equal(mixed, PlayerPrefs.HasKey("grp.mixed"));
	}

	[Fact]
	public void TheFirstPlatformMovesOnAfterItsAttemptsAndALaterOneEndsTheGame()
	{
		PlayerRun run = Game();
		// Three failed attempts on dive 1 do not end the game. They move on to dive 2 with the
		// attempt count back at 1.
		for (int attempt = 1; attempt <= 3; attempt++)
		{
			Assert.Equal(attempt + " / 3", run.Label("diveAttempt"));
			Score(run, 0.5f, 40f);
			run.Do("tap continue");
		}
		Assert.Equal("Dive 2", run.Label("diveNumber"));
		Assert.Equal("1 / 3", run.Label("diveAttempt"));

		// Nine S dives pass dives 2 to 10 in one attempt each.
		for (int dive = 1; dive < 10; dive++)
		{
			Score(run, 0f, 0.5f);
			run.Do("tap continue");
		}
		// An S on the last attempt at a difficult dive.
		for (int attempt = 0; attempt < 3; attempt++)
		{
			Score(run, attempt < 2 ? 0.6f : 0f, attempt < 2 ? 60f : 0.5f);
			run.Do("tap continue");
		}
		Assert.True(PlayerPrefs.HasKey("grp.last"));
		// The score is taken here, before the next dive. That dive's three failures end the game
		// and must leave this score unchanged in the final label, the saved high score and the
		// last value posted to list 1.
		int score = run.scene.diveManager.player.score;
		for (int attempt = 1; attempt <= 3; attempt++)
		{
			Score(run, 0.5f, 40f);
			run.Do("tap continue");
		}
		Assert.Equal("GameComplete", run.Panel);
		Assert.Equal("Score: " + score, run.Label("finalScoreText"));
		Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal(score, MNDirect.postedScores[1][MNDirect.postedScores[1].Count - 1]);
		Assert.Equal("GameEnd", ChartBoostAndroid.shown[ChartBoostAndroid.shown.Count - 1]);
		Assert.Empty(run.Exceptions());
	}

	[Fact]
	public void PassingTheAirplaneDiveEndsTheGameWithItsAchievements()
	{
		PlayerRun run = Game();
		// Passing every dive but the last disables the platform renderer and puts the diver 300
		// units up. Passing the last dive then ends the game, saves two achievement keys and posts
		// 26 to list 3.
		for (int dive = 0; dive < Scene.DiveCount - 1; dive++)
		{
			Score(run, 0f, 0.5f);
			run.Do("tap continue");
		}
		Assert.False(run.scene.diveManager.platformRenderer.enabled);
		Assert.Equal(300f, run.scene.diveManager.diver.position.y, 0);

		Score(run, 0f, 0.5f);
		run.Do("tap continue");
		Assert.Equal("GameComplete", run.Panel);
		Assert.True(PlayerPrefs.HasKey("grp.airplanejump"));
		Assert.True(PlayerPrefs.HasKey("grp.conquered"));
		Assert.Equal(26, MNDirect.postedScores[3][MNDirect.postedScores[3].Count - 1]);
		Assert.Empty(run.Exceptions());
	}
}
