/*
 * Runs the game end to end through PlayerRun, which starts it on its own preferences file and
 * feeds it the line commands a user would type: taps, key presses, holds and waits. Each test then
 * reads panels, labels, controls and scene objects, along with the static records kept by the ad,
 * service and logging classes, such as shown flags, posted commands and Debug.messages. Tests that
 * quit and build a new PlayerRun on the same file check what survives a restart. Several end by
 * requiring that no exception was logged.
 */
using System.Globalization;
using PlayPhone.MultiNet;
using UnityEngine;
using Xunit;

/// <summary>What the game does, each run from the Player.</summary>
public class PlayerTests
{
	[Fact]
	public void StartUpTakesTheSavedLanguageSoundAndExpertElseTheSystemLanguage()
	{
		// The saved Sound of 0 shows on the sound button as a toggleState of 1 and leaves soundOn
		// false.
		PlayerRun saved = new PlayerRun(null, "Language", "Italian", "Sound", 0, "Expert", 1);
		Assert.Equal("MainMenu", saved.Panel);
		Assert.Equal("Inizia", saved.Label("start"));
		Assert.Equal("Esperto SÌ", saved.Label("expert"));
		Assert.Equal(1, ((UIStateToggleBtn)saved.scene.controls["sound"]).toggleState);
		Assert.False(SoundPlayer.soundOn);

		// The UI culture is swapped only while the two runs start and is put back before the
		// assertions. With no saved language, German is taken from the culture, while Dutch leads
		// to the full language chooser.
		CultureInfo culture = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
		PlayerRun german = new PlayerRun();
		CultureInfo.CurrentUICulture = new CultureInfo("nl-NL");
		PlayerRun dutch = new PlayerRun();
		CultureInfo.CurrentUICulture = culture;
		Assert.Equal("Anleitung", german.Label("tutorial"));
		Assert.Equal("ChooseLanguageAll", dutch.Panel);
		Assert.Empty(dutch.Exceptions());
	}

	[Fact]
	public void ChoosingALanguageRelabelsEverythingAndIsSaved()
	{
		PlayerRun run = PlayerRun.English();
		// Chinese opens a second choice, and the saved value names the variant picked there.
		run.Do("tap language", "tap chinese", "tap chineseSimplified");
		Assert.Equal("MainMenu", run.Panel);
		Assert.Equal("开始", run.Label("start"));
		Assert.Equal("ChineseSimplified", PlayerPrefs.GetString("Language"));

		// Labels on panels not yet shown, such as the tutorial pages and the about title, are
		// relabelled as well.
		run.Do("tap language", "tap french", "tap tutorial");
		Assert.Equal("Tutoriel", run.Label("tutorial"));
		Assert.Equal("Suivant", run.Label("tutorial1_next"));
		Assert.Equal("À propos", run.Label("about_title"));
		run.Do("tap tutorial1_next", "tap tutorial2_next", "tap tutorial3_next", "tap tutorial4_next", "tap tutorial5_next", "tap tutorial6_next", "tap tutorial7_next", "tap startFemale");
		Assert.Equal("Plongeon 1", run.Label("diveNumber"));
		Assert.Empty(run.Exceptions());
		run.Do("quit");
		// A new run on the same file reads French back from the saved preference.
		Assert.Equal("Jouer", new PlayerRun(run.prefs).Label("start"));
	}

	[Fact]
	public void FirstStartRunsTheTutorialIntoADiveAndRestartKeepsTheDiver()
	{
		// Without ViewedTutorial, start opens the tutorial. Completing it starts a dive with the
		// male diver in state None.
		PlayerRun run = new PlayerRun(null, "Language", "English");
		run.Do("tap start");
		Assert.Equal("TutorialPage1", run.Panel);
		run.Do("tap tutorial1_next", "tap tutorial2_next", "tap tutorial3_next", "tap tutorial4_next", "tap tutorial5_next", "tap tutorial6_next", "tap TutorialCompleted");
		Assert.Equal("DiveAttempt", run.Panel);
		Assert.Same(run.scene.male, run.scene.diveManager.myDiver);
		Assert.Equal(Diver.DiverState.None, run.scene.male.state);

		// Restart keeps the diver the dive began with: the female after startFemale, with the male
		// deactivated, and the male again after start.
		run.Do("tap pause", "tap quittomain_pause", "tap startFemale", "tap pause", "tap restart");
		Assert.Equal("DiveAttempt", run.Panel);
		Assert.Same(run.scene.female, run.scene.diveManager.myDiver);
		Assert.False(run.scene.male.gameObject.activeSelf);

		run.Do("tap pause", "tap quittomain_pause", "tap start");
		Assert.Equal("DiveAttempt", run.Panel);
		Assert.Same(run.scene.male, run.scene.diveManager.myDiver);
		Assert.False(run.scene.female.gameObject.activeSelf);
		Assert.Empty(run.Exceptions());
	}

	[Fact]
	public void ADiveWithATuckIsGradedAndScored()
	{
		PlayerRun run = PlayerRun.English();
		// Half a second after release the diver is still in Jump and kinematic. By one second
		// physics has taken over and the diver is above 3.1.
		run.Do("tap startFemale", "press dive", "release dive", "wait 0.5");
		Assert.Equal("Jump", run.scene.female.GetComponent<SageLibraryFemale_GameController>().Get_DefaultSM_CurrentState());
		Assert.True(run.scene.female.GetComponent<Rigidbody>().isKinematic);
		run.Do("wait 0.5");
		Assert.False(run.scene.female.GetComponent<Rigidbody>().isKinematic);
		Assert.True(run.scene.female.transform.position.y > 3.1f);
		// A 0.8 second tuck gives an overall B at 10 degrees and 85 points. With no bonus, the
		// total lands on the first bonus line.
		run.Do("press tuck", "wait 0.8", "release tuck", "wait 6");

		Assert.Equal("Results", run.Panel);
		Assert.Equal("Pass", run.Label("diveResult"));
		Assert.Equal("Overall: B", run.Label("diveGrade"));
		Assert.Equal("10 degrees", run.Label("diveEntryAngle"));
		Assert.Equal("= 85", run.Label("resultsScoreBonus1"));
		Assert.Equal(85, run.scene.diveManager.player.score);
		Assert.Empty(run.Exceptions());
	}

	[Fact]
	public void AWeakJumpCrashesOnThePlatformWithRagdollCameraAndHitSound()
	{
		PlayerRun run = PlayerRun.English();
		// In expert, releasing dive at once makes a weak jump. A ragdoll appears, the camera
		// follows its Bip001 bone and a Hit clip plays, and the ragdoll rests above 2.9 on the
		// platform.
		run.Do("tap expert", "tap start", "press dive", "release dive", "wait 2");

		Transform ragdoll = run.scene.male.rd.instantiatedRagDoll;
		Assert.NotNull(ragdoll);
		Assert.Same(ragdoll.FindChild("Bip001"), run.scene.camera.GetComponent<DiveCamera>().target);
		Assert.True(ragdoll.position.y > 2.9f);
		Assert.StartsWith("Hit", run.scene.soundEffects.played.FindLast(c => c.name.Contains("Hit")).name);
		run.Do("wait 4");
		Assert.Equal("Results", run.Panel);
		Assert.Equal("Fail", run.Label("diveResult"));
		Assert.Empty(run.Exceptions());
	}

	[Fact]
	public void APassMovesToTheNextPlatformWithTheCameraEasingOver()
	{
		PlayerRun run = PlayerRun.English();
		run.Do("tap start");
		// The same 0.8 second tuck as the graded test passes, so continue leads to dive 2, whose
		// platform sits at 4.5. The camera is still easing over at that point and settles within 5
		// seconds.
		run.Dive(0.8f);
		run.Do("tap continue");

		Assert.Equal("DiveAttempt", run.Panel);
		Assert.Equal("Dive 2", run.Label("diveNumber"));
		Assert.Equal("1 / 3", run.Label("diveAttempt"));
		Assert.Equal(4.5f, run.scene.diveManager.platform.position.y, 3);
		Assert.True(run.scene.diveManager.cameraTransition.moving);
		run.Do("wait 5");
		Assert.False(run.scene.diveManager.cameraTransition.moving);
		Assert.Empty(run.Exceptions());
	}

	[Fact]
	public void SoundToggleKeepsBothButtonsInStepIsSavedAndTheThemeFadesInAGame()
	{
		PlayerRun run = PlayerRun.English();
		run.Do("tap start", "wait 2");
		// Two seconds into a game the theme plays between 0.3 and 0.5 volume. Turning sound off
		// from the pause panel sets the menu's button too, silences the theme, and is read back
		// after a restart.
		Assert.InRange(SoundPlayer.mySounds[0].audioSource.volume, 0.3f, 0.5f);
		run.Do("tap pause", "tap pauseSound");
		Assert.Equal(1, ((UIStateToggleBtn)run.scene.controls["sound"]).toggleState);
		Assert.Equal(1, ((UIStateToggleBtn)run.scene.controls["pauseSound"]).toggleState);
		Assert.Equal(0f, SoundPlayer.mySounds[0].audioSource.volume);
		run.Do("quit");
		Assert.Equal(1, ((UIStateToggleBtn)new PlayerRun(run.prefs).scene.controls["sound"]).toggleState);
	}

	[Fact]
	public void ExpertModeIsLabelledSavedRewardedAndChargesThePower()
	{
		PlayerRun run = PlayerRun.English();
		// Turning expert on also saves it, sets grp.expert and unlocks achievement 7 with the
		// service.
		run.Do("tap expert");
		Assert.Equal("Expert ON", run.Label("expert"));
		Assert.Equal(1, PlayerPrefs.GetInt("Expert"));
		Assert.True(PlayerPrefs.HasKey("grp.expert"));
		Assert.Contains(7, MNDirect.GetAchievementsProvider().unlocked);

		// Holding dive for 2 seconds in expert reads 50% power.
		run.Do("tap start", "press dive", "wait 2");
		Assert.Equal("Jump Power: 50%", run.Label("divePower"));
		run.Do("release dive", "tap pause", "tap quittomain_pause", "tap expert");
		Assert.Equal("Expert OFF", run.Label("expert"));
	}

	[Fact]
	public void PauseResumeAndQuitShowAndHideTheAdAndTheServiceButton()
	{
		// The ad shows only during a dive, and the service button only outside one. Back in the
		// menu, the camera orbit is enabled again.
		PlayerRun run = PlayerRun.English();
		run.Do("tap start");
		Assert.True(AdMobAndroidAdapter.shown);
		Assert.False(MNDirectButton.shown);
		run.Do("tap pause");
		Assert.Equal("Pause", run.Panel);
		Assert.False(AdMobAndroidAdapter.shown);
		Assert.True(MNDirectButton.shown);
		run.Do("tap resume");
		Assert.Equal("DiveAttempt", run.Panel);
		Assert.True(AdMobAndroidAdapter.shown);
		Assert.False(MNDirectButton.shown);
		run.Do("tap pause", "tap quittomain_pause");
		Assert.Equal("MainMenu", run.Panel);
		Assert.False(AdMobAndroidAdapter.shown);
		Assert.True(run.scene.gui.cameraOrbit.isEnabled);
	}

	[Fact]
	public void ScoresSupporterFacebookAndTwitterReachTheServiceAndTheLinks()
	{
		PlayerRun run = PlayerRun.English();
		// Scores opens the dashboard with a leaderboard command, and supporter saves its
		// achievement and logs a store search link. Each social button logs an OpenURL, and
		// twitter, tapped last, is the last message.
		run.Do("tap scores", "tap supporter", "tap facebook", "tap twitter");
		Assert.True(MNDirectUIHelper.dashboardShown);
		Assert.Equal("jumpToLeaderboard", MNDirect.appCommands[MNDirect.appCommands.Count - 1].Key);
		Assert.True(PlayerPrefs.HasKey("grp.supporter"));
		Assert.Contains("OpenURL: market://search?q=pub:\"Example Developer\"", Debug.messages);
		Assert.Equal("OpenURL: http://www.twitter.com/examplegamestudio", Debug.messages[Debug.messages.Count - 1]);
		Assert.Contains("OpenURL: http://www.facebook.com/examplegamestudio", Debug.messages);
	}

	[Fact]
	public void AchievementsUnlockOncePerDeviceAcrossRestarts()
	{
		PlayerRun run = PlayerRun.English();
		// The provider's unlocked list lasts across runs in this process, so id 9 is counted
		// first. Two taps and a restart on the same file still add it only once.
		int before = MNDirect.GetAchievementsProvider().unlocked.FindAll(id => id == 9).Count;
		run.Do("tap supporter", "tap supporter");
		run.Do("quit");
		new PlayerRun(run.prefs).Do("tap supporter");
		Assert.Equal(before + 1, MNDirect.GetAchievementsProvider().unlocked.FindAll(id => id == 9).Count);
	}

	[Fact]
	public void SceneryOrbitsInTheMenuBirdsGlideFlapAndHideAndTheDiveCameraFollows()
	{
		PlayerRun run = PlayerRun.English();
		Vector3 camera = run.scene.camera.transform.position;
		Animation bird = run.scene.birds[0].animation;
		bool flapped = false;
		// Fourteen half-second waits give seven seconds of menu time, in which the first bird
		// flaps at least once. The orbiting camera moves but stays at height 15.
		for (int i = 0; i < 14; i++)
		{
			run.Do("wait 0.5");
			flapped |= bird["Flap"].enabled;
		}
		Assert.True(flapped);
		Assert.NotEqual(camera, run.scene.camera.transform.position);
		Assert.Equal(15f, run.scene.camera.transform.position.y, 3);

		// Birds hide during a game and come back in the menu. At 1.2 seconds into the dive, the
		// camera follows at x 12 and above height 3.
		run.Do("tap start");
		Assert.False(run.scene.birds[0].gameObject.activeSelf);
		run.Do("press dive", "release dive", "wait 1.2");
		Vector3 following = run.scene.camera.transform.position;
		Assert.Equal(12f, following.x, 3);
		Assert.True(following.y > 3f);
		run.Do("wait 6", "tap continue", "tap pause", "tap quittomain_pause");
		Assert.True(run.scene.birds[0].gameObject.activeSelf);
	}

	[Fact]
	public void SpaceTogglesTheCamerasReplacementShader()
	{
		PlayerRun run = PlayerRun.English();
		// Space puts the named replacement shader on the camera, and a second press clears it.
		run.Do("key space");
		Assert.Equal("Aubergine/Replacement/Amnesia", run.scene.camera.replacementShader.name);
		run.Do("key space");
		Assert.Null(run.scene.camera.replacementShader);
	}

	[Fact]
	public void ServiceStartsWithItsButtonAndPopupAndListenersGoWhenTheHelperStops()
	{
		// After quit, a GameStarted broadcast leaves the birds visible, so nothing left from that
		// run acts on it.
		PlayerRun run = PlayerRun.English();
		Assert.True(MNDirectButton.shown);
		Assert.True(MNDirectPopup.active);
		run.Do("quit");
		Messenger.Broadcast("GameStarted");
		Assert.True(run.scene.birds[0].gameObject.activeSelf);
	}
}
