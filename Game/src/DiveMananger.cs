/*
 * Runs the sequence of dives in a game: places the platform, diver and camera for each dive,
 * builds a random Performance, grades and scores the result, then advances, retries or ends.
 * GameStarted resets the state and starts dive 0, DiveScored grades and scores, DiveCompleted
 * shows the results panel, and ResultsClicked commits the outcome and picks the next step. Each
 * new attempt is announced with DiveReady carrying currentPerformance. The grade streaks feed the
 * achievements and leaderboard scores posted in GameEnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiveMananger : MonoBehaviour 
{
	/// <summary>
	/// Requirements for one dive built by GetPerformance; only targetRotations, rotateDirection and
	/// feetFirst vary there, the accuracies, spin values and direction are fixed, and callers fill
	/// in divePower.
	/// </summary>
	public class Performance
	{
		public float targetRotations;
		public float neededRotationAccuracy;
		public int spinDirection;
		public float neededSpinAccuracy;
		public float targetSpins;
		public bool feetFirst;
		public int rotateDirection;
		public float divePower;
	}
	
	/// <summary>
	/// Per-dive layout and rules, serializable so the public dives list can be filled in the
	/// inspector; the list index is the dive number used throughout.
	/// </summary>
	[System.Serializable]
	public class Dive
	{
		public Transform spawnLocation;
		public Transform diverLocation;
		public Vector3 platformOffset;
		public Vector3 diverOffset;
		public Vector3 cameraPositionOffset;
		public Vector3 cameraRotationOffset;
		
		public int difficulty;
		public float divePower;
		public string diveName = string.Empty;
		public int attempts = 3;
		public int scoreMultiplier = 1;
	}
	
	public List<Dive> dives;	
	
	public Transform platform;
	public Transform cameraLocation;
	public Transform diver;
	public Diver myDiver;
	public Transform diveCamera;
	
	public Performance currentPerformance;
	public UIPanelManager panelManager;
	public MyPlayer player = new MyPlayer();
	
	public MeshRenderer platformRenderer;
	public CameraTransistion cameraTransition;
	
	/// <summary>
	/// Copied from the placed Dive in PositionPlatformAndDiver and applied to both the dive score
	/// and the danger bonus.
	/// </summary>
	private int scoreMultiplier = 1;
	/// <summary>
	/// Combined accuracy of the last scored dive; ResultsClicked applies the same 0.6 pass mark to
	/// it.
	/// </summary>
	private float lastAccuracy;
	private float lastEntryAngle;
	
	// DiveAttempt text
	public SpriteText diveDescription;
	public SpriteText diveNumber;
	public SpriteText diveHeight;
	public SpriteText headOrFeetFirst;
	public SpriteText diveResult;
	public SpriteText diveEntryGrade;
	public SpriteText diveAccuracyGrade;
	public SpriteText diveAttempt;
	public SpriteText diveAccuracyPercent;
	public SpriteText diveEntryAngle;
	public SpriteText diveGrade;
	public SpriteText scoreText;
	public SpriteText scoreTextDiveAttempt;
	public SpriteText resultsScoreBase;
	public SpriteText resultsScoreDiveScore;
	public SpriteText resultsScoreBonus1;
	public SpriteText resultsScoreBonus2;
	public SpriteText resultsScoreFinal;
	public SpriteText finalScoreText;
	public SpriteText highScoreText;
	
	private int highScore;
	
	private float scoreBase;
	private float scoreDive;
	private float scoreMixed;
	private float scoreDanger;
	private float scoreFinal;
	private float scoreDivePercentage;
	private float scoreJumpPower;
	
	/// <summary>
	/// Set only in PositionPlatformAndDiver, so it still holds the previous dive between
	/// AdvanceDive and the next placement.
	/// </summary>
	private int diveIndex;
	/// <summary>
	/// Empty object created in Start and reused as the CameraTransistion target for every dive
	/// after the first.
	/// </summary>
	private Transform cameraTarget;
	public Transform airplane;
	private Transform planeClone;
	
	/// <summary>
	/// Streak counters and their best values for the current game, all reset in OnGameStart.
	/// </summary>
	private int consecutiveFirstAttempts;
	private int consecutiveFirstAttemptsBest;
	private int consecutiveASDives;
	private int consecutiveASDivesBest;

	void Start () 
	{
		Messenger.AddListener("DiveCompleted", OnDiveComplete);
		Messenger.AddListener<Diver.DiveScore>("DiveScored", OnDiveScored);
		Messenger.AddListener("GameStarted", OnGameStart);
		Messenger.AddListener<Transform>("CharacterSet", OnCharacterSet);
		cameraTarget = new GameObject().transform;
		
		ChartBoostAndroid.init("YOUR_CHARTBOOST_APP_ID", "YOUR_CHARTBOOST_APP_SIGNATURE");
	}
	
	void Update ()
	{
	}
	
	void OnCharacterSet (Transform character)
	{
		diver = character;
		// The Diver component is searched for anywhere under the character; OnDiveScored writes
		// its state.
		myDiver = character.GetComponentInChildren<Diver>();
	}
	
	void OnGameStart ()
	{
		ChartBoostAndroid.cacheInterstitial("GameEnd");
		
		// Setup high score text
		if (PlayerPrefs.HasKey("HighScore"))
		{
			highScore = PlayerPrefs.GetInt("HighScore");
			highScoreText.Text = Localisation.GetString("UI_HIGH_SCORE") +": "+ highScore.ToString();
		}
		else {
			highScore = 0;
			PlayerPrefs.SetInt("HighScore", 0);
		}
		
		PositionPlatformAndDiver(0);
		
		player.Reset();
		
		// Placement runs first so GetPerformance sees diveIndex 0 rather than a value left by a
		// previous game; difficulty 1 always gives a single half rotation.
		currentPerformance = GetPerformance(1);
		currentPerformance.divePower = dives[0].divePower;
		scoreText.Text = "0";
		scoreTextDiveAttempt.Text = "0";
		
		consecutiveASDives = 0;
		consecutiveFirstAttempts = 0;
		consecutiveASDivesBest = 0;
		consecutiveFirstAttemptsBest = 0;
		
		panelManager.BringIn("DiveAttempt");
		
		AdMobAndroidAdapter.Show();
		
		Messenger.Broadcast("DiveReady", currentPerformance);
	}
	
	void PositionPlatformAndDiver (int myDiveIndex)
	{
		diveIndex = myDiveIndex;
		
		// Dive 25 hides the platform mesh and spawns an airplane instance instead, which
		// OnDiveComplete destroys.
		if (diveIndex == 25)
		{
			platformRenderer.enabled = false;
			planeClone = (Transform)Instantiate(airplane);
		}
		else
		{
			platformRenderer.enabled = true;
		}
		
		platform.position = dives[diveIndex].spawnLocation.position;
		platform.rotation = dives[diveIndex].spawnLocation.rotation;
		// The offset is added in world space after copying the spawn pose, not rotated by it.
		platform.position += dives[diveIndex].platformOffset;
		
		scoreMultiplier = dives[diveIndex].scoreMultiplier;
		
		diver.position = dives[diveIndex].diverLocation.position + dives[diveIndex].diverOffset;
		diver.rotation = dives[diveIndex].diverLocation.rotation;
		
		// The first dive snaps the camera to cameraLocation; later dives hand an offset pose to
		// CameraTransistion, which eases toward it over the following physics steps.
		if (diveIndex == 0)
		{
			diveCamera.position = cameraLocation.position;
			diveCamera.rotation = cameraLocation.rotation;
		}
		else
		{
			cameraTarget.position = cameraLocation.position + dives[diveIndex].cameraPositionOffset;
			cameraTarget.rotation = cameraLocation.rotation;
			
			cameraTransition.target = cameraTarget;
			cameraTransition.moving = true;
		}
	}
	
	void OnDiveScored (Diver.DiveScore diveScorer)
	{
		myDiver.state = Diver.DiverState.DiveOver;
		
		// Calculate the dive score
		float scorePerfect = 100.0f;
		float scoreAccuracy = 0.0f;
		
		float accuracy = diveScorer.diveAccuracy;
		float entryAngle = diveScorer.entryAngle;
		lastEntryAngle = entryAngle;
		
		// Straightness
		float straightPercent = 0;
		// Straightness falls linearly from 1 at accuracy 0 to 0 at 0.4 and is clamped to 0 beyond;
		// accuracy 0.1 gives 0.75, grade C.
		straightPercent = 1.0f - (accuracy / 0.4f);
		
		if (accuracy > 0.4f)
		{
			straightPercent = 0;	
		}
		
		string straightGrade = "F";
		// Bands from highest: S from 0.98, then A, B, C and D in steps of 0.1 down to 0.6,
		// otherwise F.
		if (straightPercent >= 0.98)
		{
			straightGrade = "S";
		}
		else if (straightPercent >= 0.9f)
		{
			straightGrade = "A";
		}
		else if (straightPercent >= 0.8f)
		{
			straightGrade = "B";
		}
		else if (straightPercent >= 0.7f)
		{
			straightGrade = "C";
		}
		else if (straightPercent >= 0.6f)
		{
			straightGrade = "D";	
		}
		
		diveAccuracyPercent.Text = (int)(straightPercent * 100) + "%";
		diveAccuracyGrade.Text = "(" + straightGrade + ")";
		
		// Entry angle
		string entryAngleGrade = "F";
		// Smaller is better: S up to 1, A up to 5, B up to 10, C up to 15, D up to 20, F above.
		if (entryAngle <= 1.0f)
		{
			entryAngleGrade = "S";
		}
		else if (entryAngle <= 5.0f)
		{
			entryAngleGrade = "A";	
		}
		else if (entryAngle <= 10.0f)
		{
			entryAngleGrade = "B";	
		}
		else if (entryAngle <= 15.0f)
		{
			entryAngleGrade = "C";	
		}
		else if (entryAngle <= 20.0f)
		{
			entryAngleGrade = "D";	
		}
		
		// Falls to 0 at 50 and turns negative beyond; straightness 0.75 with angle 10 averages
		// (0.75 + 0.8) / 2 = 0.775, overall C.
		float entryAnglePercent = 1.0f - (entryAngle / 50.0f);
		
		float accuracyPercent = (straightPercent + entryAnglePercent) / 2.0f;
		
		// Overall Grade
		string overallGrade = "F";
		// Same bands as straightness; 0.6 is also the pass mark for the result text, for scoring
		// and in ResultsClicked.
		if (accuracyPercent >= 0.98)
		{
			overallGrade = "S";
			OnlineFeatures.UnlockAchievement("grp.superdive", 2);
			// player.attempt counts from 0, so 2 is the third try.
			if (player.attempt == 2 && diveIndex > 9) // last difficult dive
			{
				OnlineFeatures.UnlockAchievement("grp.last", 8);
			}
		}
		else if (accuracyPercent >= 0.9f)
		{
			overallGrade = "A";
		}
		else if (accuracyPercent >= 0.8f)
		{
			overallGrade = "B";
		}
		else if (accuracyPercent >= 0.7f)
		{
			overallGrade = "C";
		}
		else if (accuracyPercent >= 0.6f)
		{
			overallGrade = "D";	
		}
		
		if (diveIndex == 25 && overallGrade != "F")
		{
			OnlineFeatures.UnlockAchievement("grp.airplanejump", 10);
		}
		
		// Potential unlock criteria for quest achievement
		
		if (overallGrade == "S" || overallGrade == "A")
		{
			consecutiveASDives++;
			if (consecutiveASDives >= consecutiveASDivesBest)
			{
				consecutiveASDivesBest = consecutiveASDives;
			}
			Debug.Log("A/S dives: " + consecutiveASDives + " " + Random.value);
		} 
		else 
		{
			consecutiveASDives = 0;
		}
		
		// Grows only on a non-F grade at attempt 0; a failure, or any grade on a retry, resets it.
		if (overallGrade != "F" && player.attempt == 0)
		{
			consecutiveFirstAttempts++;
			if (consecutiveFirstAttempts >= consecutiveFirstAttemptsBest)
			{
				consecutiveFirstAttemptsBest = consecutiveFirstAttempts;
			}
			Debug.Log("First attempts: " + consecutiveFirstAttempts + " " + Random.value);
		}
		else 
		{
			consecutiveFirstAttempts = 0;
		}

		diveGrade.Text = Localisation.GetString("UI_OVERALL") +": "+ overallGrade;
		diveResult.Text = accuracyPercent >= 0.6f ? Localisation.GetString("UI_PASS") : Localisation.GetString("UI_FAIL");
		diveEntryGrade.Text = "(" + entryAngleGrade + ")";
		diveEntryAngle.Text = (int)entryAngle +" "+ Localisation.GetString("UI_DEGREES");
		
		// Calculate score
		if (accuracyPercent >= 0.6f)
		{
			scoreBase = player.score;
			scoreDive = scorePerfect * accuracyPercent * scoreMultiplier;
			
			// scoreMixed is only read on mixed jumps, so it is not cleared for the others.
			if (diveScorer.mixedJump)
			{
				scoreMixed = scoreDive * 0.1f;
			}
			
			scoreDanger = 25.0f * (1.0f - diveScorer.jumpPower) * scoreMultiplier;
			
			resultsScoreBase.Text = player.score.ToString();
			resultsScoreDiveScore.Text = Localisation.GetString("UI_DIVE_SCORE") +" "+ (int)scoreDive;
			
			// The rows shift up with fewer bonuses: the running total goes on the row after the
			// last bonus shown and the rows below are blanked.
			if (diveScorer.jumpPower < 1.0f)
			{
				resultsScoreBonus1.Text = Localisation.GetString("UI_DIVE_CRAZY_BONUS") +" "+ (int)scoreDanger;
				OnlineFeatures.UnlockAchievement("grp.crazy", 6);
				
				if (diveScorer.mixedJump)
				{
					resultsScoreBonus2.Text = Localisation.GetString("UI_DIVE_MIXED_BONUS") +" "+ (int)scoreMixed;
					OnlineFeatures.UnlockAchievement("grp.mixed", 5);
					// Each part is truncated before adding, so 160.9 + 20.5 adds 180, not 181.
					player.score += (int)scoreDive + (int)scoreDanger + (int)scoreMixed;
					resultsScoreFinal.Text = "= " + player.score.ToString();
				}
				else {
					player.score += (int)scoreDive + (int)scoreDanger;
					resultsScoreBonus2.Text = "= " + player.score.ToString();
					resultsScoreFinal.Text = string.Empty;
				}
			}
			else if (diveScorer.mixedJump)
			{
				resultsScoreBonus1.Text = Localisation.GetString("UI_DIVE_MIXED_BONUS") +" "+ (int)scoreMixed;
				OnlineFeatures.UnlockAchievement("grp.mixed", 5);
				player.score += (int)scoreDive + (int)scoreMixed;
				resultsScoreBonus2.Text = "= " + player.score.ToString();
				resultsScoreFinal.Text = string.Empty;
			}
			else {
				player.score += (int)scoreDive;
				resultsScoreBonus1.Text = "= " + player.score.ToString();
				resultsScoreBonus2.Text = string.Empty;
				resultsScoreFinal.Text = string.Empty;
			}
			
		}
		else 
		{
			// A failed dive leaves player.score unchanged and blanks every row but the base.
			resultsScoreBase.Text = player.score.ToString();
			resultsScoreDiveScore.Text = string.Empty;
			resultsScoreBonus1.Text = string.Empty;
			resultsScoreBonus2.Text = string.Empty;
			resultsScoreFinal.Text = string.Empty;
		}
	
		lastAccuracy = accuracyPercent;	
	}
	
	/// <summary>
	/// Builds a random Performance for the given difficulty and fills the dive-attempt labels that
	/// describe it.
	/// </summary>
	Performance GetPerformance (int difficulty)
	{
		Performance p = new Performance();
		// Random.Range with ints excludes the upper bound, so there are 1 to difficulty half
		// rotations; difficulty 3 gives 0.5, 1 or 1.5.
		int numRotations = Random.Range(1, difficulty + 1);
		
		p.targetRotations = 0.5f * numRotations;
		p.neededRotationAccuracy = 0.85f;
		p.spinDirection = 1;
		p.targetSpins = 1.0f;
		p.neededSpinAccuracy = 0.85f;
		// Random.value above 0.5 gives -1, which the labels show as a backward dive.
		p.rotateDirection = Random.value > 0.5f ? -1 : 1;
		
		if (diveIndex == 24)
		{
			// diveIndex still holds the dive just finished, since callers place the new dive
			// afterwards; so after dive 24 the label shows the name of dive 25 instead of a
			// number.
			diveNumber.Text = dives[diveIndex + 1].diveName;
		}
		else
		{
			diveNumber.Text = Localisation.GetString("UI_DIVE") +" "+ (player.currentDive + 1);
		}
		
		// Uses player.currentDive, the dive about to be placed, with the height truncated to whole
		// meters.
		diveHeight.Text = (int)dives[player.currentDive].spawnLocation.position.y + " " +  Localisation.GetString("UI_METERS");
		
		// Description, always from head to feet, both rolling and regular
		if (p.targetRotations == 0.5f)
		{
			// One and a half dive
			if (p.rotateDirection < 0)
			{
				diveDescription.Text = Localisation.GetString("UI_DIVE_BACK");
				headOrFeetFirst.Text = Localisation.GetString("UI_HEAD_FIRST");
			}
			else 
			{
				diveDescription.Text = Localisation.GetString("UI_DIVE_FORWARD");
				headOrFeetFirst.Text = Localisation.GetString("UI_HEAD_FIRST");
			}
		}
		else if (p.targetRotations == 1.0f) // regular flip
		{
			if (p.rotateDirection < 0)
			{
				diveDescription.Text = Localisation.GetString("UI_DIVE_BACK_FLIP");
				headOrFeetFirst.Text = Localisation.GetString("UI_FEET_FIRST");
			}
			else 
			{
				diveDescription.Text = Localisation.GetString("UI_DIVE_FRONT_FLIP");
				headOrFeetFirst.Text = Localisation.GetString("UI_FEET_FIRST");
			}
			// A single whole rotation ends feet first; half rotations leave feetFirst false.
			p.feetFirst = true;
		}
		else if (p.targetRotations > 1.0f) // rolling
		{
			if (p.rotateDirection < 0)
			{
				diveDescription.Text = p.targetRotations +" "+ Localisation.GetString("UI_DIVE_BACK_FLIPS");
			}
			else 
			{
				diveDescription.Text = p.targetRotations +" "+ Localisation.GetString("UI_DIVE_FRONT_FLIPS");
			}
			
			// Odd counts of half rotations end head first; the check reads the number's text, so
			// 1.5 and 2.5 match while 2 does not.
			if ((string.Empty + p.targetRotations).EndsWith(".5"))
			{
				headOrFeetFirst.Text = Localisation.GetString("UI_HEAD_FIRST");
			}
			else 
			{
				headOrFeetFirst.Text = Localisation.GetString("UI_FEET_FIRST");
				p.feetFirst = true;
			}
		}
		
		SetDiveAttemptString();	

		return p;
	}

	/// <summary>
	/// Posts achievements and leaderboard scores, shows the interstitial if one is cached, then
	/// broadcasts GameCompleted, which here reactivates the birds and re-enables the orbit camera.
	/// </summary>
	void GameEnd ()
	{
		// Post achievements
		
		if (consecutiveFirstAttempts >= 25)
		{
			// Checks the current first-attempt streak, not the best one.
			OnlineFeatures.UnlockAchievement("grp.conquered", 3);
		}
		
		// Post scores
		
		OnlineFeatures.SubmitScore("grp.mostdives", 3, consecutiveFirstAttemptsBest);
		OnlineFeatures.SubmitScore("grp.bestdives", 2, consecutiveASDivesBest);
		OnlineFeatures.SubmitScore("grp.bestdivers", 1, player.score);
		
		if (ChartBoostAndroid.hasCachedInterstitial("GameEnd")) {
			ChartBoostAndroid.showInterstitial("GameEnd");
		}
		
		Messenger.Broadcast("GameCompleted");
		
		panelManager.BringIn("GameComplete");
	}
	
	/// <summary>
	/// Commits the outcome of the last scored dive: updates the score labels, saves a new high
	/// score, then advances, retries or ends the game.
	/// </summary>
	void ResultsClicked ()
	{
		scoreText.Text = player.score.ToString();
		scoreTextDiveAttempt.Text = player.score.ToString();
		finalScoreText.Text = Localisation.GetString("UI_SCORE") +": "+ player.score.ToString();
		
		// New high score!
		if (player.score > highScore)
		{
			highScoreText.Text = Localisation.GetString("UI_HIGH_SCORE") +": "+ player.score.ToString();
			highScore = player.score;
			PlayerPrefs.SetInt("HighScore", highScore);
			PlayerPrefs.Save();
		}

		if (lastAccuracy >= 0.6f)
		{
			// A pass advances unless currentDive has already reached 25, in which case the game
			// ends.
			if (player.currentDive < 25)
			{
				player.AdvanceDive();
			}
			else 
			{				
				GameEnd();
				return;
			}
			player.attempt = 0;
			// The Performance is built before the platform moves, so GetPerformance still sees the
			// previous diveIndex.
			currentPerformance = GetPerformance(dives[player.currentDive].difficulty);
			currentPerformance.divePower = dives[player.currentDive].divePower;
			Messenger.Broadcast("DiveReady", currentPerformance);
			
			PositionPlatformAndDiver(player.currentDive);
			panelManager.BringIn("DiveAttempt");
		}
		else 
		{
			player.attempt++;
			// With attempts 3, the third failure ends the game on any dive but the first; dive 0
			// advances to the next dive instead.
			if (player.attempt >= dives[diveIndex].attempts && diveIndex > 0)
			{
				// fail condition
				
				GameEnd();
			}
			else if (diveIndex == 0 && player.attempt >= dives[diveIndex].attempts)
			{
				player.AdvanceDive();
				player.attempt = 0;
				currentPerformance = GetPerformance(dives[player.currentDive].difficulty);
				currentPerformance.divePower = dives[player.currentDive].divePower;
				Messenger.Broadcast("DiveReady", currentPerformance);
				
				PositionPlatformAndDiver(player.currentDive);
				panelManager.BringIn("DiveAttempt");
			}
			else 
			{
				// A retry reuses the same Performance and places the same dive again, restarting
				// the camera transition on later dives.
				panelManager.BringIn("DiveAttempt");
				Messenger.Broadcast("DiveReady", currentPerformance);
				PositionPlatformAndDiver(player.currentDive);
			}
		}
		
		// Runs after every branch except the final-dive game end, which returns early, so the
		// label shows the reset or incremented attempt.
		SetDiveAttemptString();
	}
	
	/// <summary>
	/// Only attempts 0 to 2 produce text, any other value leaves the label empty; attempts 3 at
	/// attempt 1 shows "2 / 3".
	/// </summary>
	void SetDiveAttemptString ()
	{
		string attemptString = string.Empty;
		string attemptsString = string.Empty + dives[diveIndex].attempts;
		
		if (player.attempt == 0)
		{
			attemptString = "1 / " + attemptsString;
		}
		if (player.attempt == 1)
		{
			attemptString = "2 / " + attemptsString;
		}
		if (player.attempt == 2)
		{
			attemptString = "3 / " + attemptsString;
		}
		
		diveAttempt.Text = attemptString;
	}
	
	void OnDiveComplete ()
	{
		panelManager.BringIn("Results");
		AdMobAndroidAdapter.Show();
		
		if (planeClone != null)
		{
			// Destroys the airplane spawned for dive 25; Unity's == treats the destroyed object as
			// null afterwards.
			DestroyImmediate(planeClone.gameObject);
		}
	}	
}
