/*
 * Drives the menus and game-flow buttons. On Start it restores the language, sound and expert
 * settings from PlayerPrefs. Choosing a language runs Localisation.SetLanguage, records the choice
 * and passes one font pair to SetLanguageAttributes, which relabels every text field. Button
 * callbacks switch panels, activate a diver and broadcast Messenger events. Each sound or expert
 * toggle flips its flag, then calls its Set method, which applies, persists and saves it;
 * startState remembers which diver the last game began with so RestartClicked can repeat that
 * start.
 */
using UnityEngine; 
using PlayPhone.MultiNet;


public class GUIInteraction : MonoBehaviour 
{
	public CameraOrbit cameraOrbit;
	public CameraTransistion cameraTransition;
	public Transform startingCameraLocation;	
	public DiveMananger diveManager;
	public UIPanelManager panelManager;
	public Transform diverMale;
	public Transform diverFemale;
	
	public enum GameStartState
	{
		None,
		Male,
		Female
	};
	/// <summary>
	/// Which diver the current game was started with; it stays None until a start button has been
	/// pressed, and RestartClicked does nothing while it is None.
	/// </summary>
	GameStartState startState;
	/// <summary>
	/// Expert mode flag, loaded from the "Expert" preference in Start and flipped by
	/// AdvancedModeClicked; SetAdvancedMode must run after any change to push it to the label,
	/// listeners and PlayerPrefs.
	/// </summary>
	bool advancedMode = false;
	
	/// <summary>
	/// Two toggle buttons mirror the same sound setting, one on the menu and one on the pause
	/// screen; SetSound sets both to state 0 for on and 1 for off.
	/// </summary>
	public UIStateToggleBtn soundButton;
	public UIStateToggleBtn pauseSoundButton;
	bool soundOn = true;
	
	public SpriteText soundText;
	
	public SpriteText advancedText;
	
	/// <summary>
	/// Set when Start was pressed before the tutorial had been viewed, so that finishing the
	/// tutorial goes straight into a dive instead of back to the main menu.
	/// </summary>
	bool tutorialStartedFromStartButton = false;

	public static string UserID;
	
	public static string AppID = "YOUR_APP_ID";
	public static string LeaderboardID = "2045";
	
	
	// Fonts
	public TextAsset chineseFont;
	/// <summary>
	/// Each font asset is paired with its material; the Choose methods pass one pair to
	/// SetLanguageAttributes, with both Chinese variants sharing the Chinese pair and English,
	/// French, German, Spanish and Italian sharing the standard pair.
	/// </summary>
	public Material chineseMaterial;
	public TextAsset standardFont;
	public Material standardMaterial;
	public TextAsset koreanFont;
	public Material koreanMaterial;
	public TextAsset japaneseFont;
	public Material japaneseMaterial;
	public TextAsset russianFont;
	public Material russianMaterial;
	public TextAsset arabicFont;
	public Material arabicMaterial;
	
	
	// START MENU
	public UIButton start;
	public UIButton tutorial;
	public UIButton scores;
	public UIButton about;
	public UIButton expert;
	
	// GAME COMPLETE
	public UIButton mainmenu_gamecomplete;
	public SpriteText title_gamecomplete;
	public SpriteText highscore_gamecomplete;
	public SpriteText score_gamecomplete;

	// PAUSE MENU
	public UIButton restart;
	public UIButton quittomain_pause;
	public UIButton resume;

	// TUTORIAL
	public UIButton tutorial1_next;
	public UIButton tutorial2_next;
	public UIButton tutorial3_next;
	public UIButton tutorial4_next;
	public UIButton tutorial5_next;
	public UIButton tutorial6_next;
	public UIButton tutorial7_next;
	
	public SpriteText tutorial1_title;
	public SpriteText tutorial2_title;
	public SpriteText tutorial3_title;
	public SpriteText tutorial4_title;	
	public SpriteText tutorial5_title;	
	public SpriteText tutorial6_title;	
	public SpriteText tutorial7_title;	
	
	public SpriteText tutorial1_text;
	public SpriteText tutorial2_text;
	public SpriteText tutorial3_text;
	public SpriteText tutorial4_text;
	public SpriteText tutorial5_text;
	public SpriteText tutorial6_text;
	public SpriteText tutorial7_text;
	
	// ABOUTS
	public UIButton mainmenu_about;
	public SpriteText about_title;
	public SpriteText about_text;
	public SpriteText about_text2;

	
	// In-Game
	public SpriteText accuracyDescription;
	public SpriteText entryDescription;
	public SpriteText jumpPower;
	public SpriteText jumpMeters;
	public SpriteText jumpScore;
	public SpriteText currentPoints;
	public SpriteText divePoints;

	public SpriteText diveLevel1;
	public SpriteText diveLevel2;
	public SpriteText diveLevel3;
	public SpriteText overall;
	public SpriteText diveGrade;
	
	public SpriteText diveAttempt;
	public SpriteText diveDescription;
	public SpriteText diveNumber;
	public SpriteText diveHeight;
	public SpriteText diveScore;
	public SpriteText diveHeadOrFeetFirst;
	
	void Start () 
	{
		// Localisation is initialised before any language is chosen, since every Choose method
		// below calls Localisation.SetLanguage.
		Localisation.Initialise();
		
		// Default Language depends on System Language
		
		string language = string.Empty;
		// A stored choice wins over the device language; Application.systemLanguage.ToString()
		// yields enum names such as "English" or "ChineseSimplified", which match the case labels
		// below.
		if (PlayerPrefs.HasKey("Language"))
			language = PlayerPrefs.GetString("Language");
		else
			language = Application.systemLanguage.ToString();
		
		switch (language)
		{
			// Any language without its own case, including Unknown, shows the full language picker
			// instead of choosing a default.
			default:
				panelManager.BringIn("ChooseLanguageAll");
				break;
			case "English":
				ChooseEnglish();				
				break;
			
			case "Spanish":		
				ChooseSpanish();
				break;
				
			case "German":
				ChooseGerman();
				break;
				
			case "Italian":
				ChooseItalian();
				break;
				
			case "Japanese":
				ChooseJapanese();
				break;
				
			case "Korean":
				ChooseKorean();
				break;
				
			case "Russian":
				ChooseRussian();
				break;
				
			case "Arabic":
				ChooseArabic();
				break;
				
			// Plain "Chinese" does not say which script, so the player is asked to pick
			// traditional or simplified.
			case "Chinese":
				panelManager.BringIn("ChooseLanguageChinese");
				break;
				
			case "ChineseTraditional":
				ChooseChineseTraditional();
				break;
				
			case "ChineseSimplified":
				ChooseChineseSimplified();
				break;
				
			case "French":
				ChooseFrench();
				break;
		}			
				
		// Sound and expert settings are read only if saved before; otherwise SoundPlayer.soundOn
		// and advancedMode keep their current values.
		if (PlayerPrefs.HasKey("Sound"))
		{
			SoundPlayer.soundOn = (PlayerPrefs.GetInt("Sound") == 1) ? true : false;
		}
		
		if (PlayerPrefs.HasKey("Expert"))
		{
			advancedMode = (PlayerPrefs.GetInt("Expert") == 1) ? true : false;
		}
		
		// Both calls apply the loaded settings to the UI and write them back, and their
		// PlayerPrefs.Save also flushes the "Language" key a Choose method wrote above;
		// SetAdvancedMode comes after the language block so its label uses that language's strings
		// when one was chosen.
		SetSound();
		SetAdvancedMode();
	}
	
	void MainMenuClicked()
	{
		MNDirectButton.Show();
	}
	
	/// <summary>
	/// UnlockAchievement records the unlock in PlayerPrefs, so repeat clicks only log that it is
	/// already unlocked before the store link opens.
	/// </summary>
	void GalaxyBowlClicked()
	{
		// Unlock supporter achievement
		OnlineFeatures.UnlockAchievement("grp.supporter", 9);
		
		Application.OpenURL("market://search?q=pub:\"Example Developer\"");
	}
	
	void FacebookClicked()
	{
		Application.OpenURL("http://www.facebook.com/examplegamestudio");
	}
	
	void TwitterClicked()
	{
		Application.OpenURL("http://www.twitter.com/examplegamestudio");
	}
	
	void ScoresClicked()
	{
		MNDirect.ExecAppCommand("jumpToLeaderboard", "1");
		MNDirectUIHelper.ShowDashboard();
	}
	
	void LaunchDashboard()
	{
	}
	
	void StartClicked()
	{
		// ViewedTutorial is written by TutorialCompleted, so the first Start on a device detours
		// through the tutorial; once the key exists, this goes straight to the dive.
		if (!PlayerPrefs.HasKey("ViewedTutorial"))
		{
			panelManager.BringIn("TutorialPage1");
			tutorialStartedFromStartButton = true;
		}
		else
		{
			// This branch always uses the male diver; the female diver is deactivated first so
			// only one diver is active when CharacterSet is sent.
			panelManager.BringIn("DiveAttempt");
			diverFemale.gameObject.SetActiveRecursively(false);
			diverMale.gameObject.SetActiveRecursively(true);
			// CharacterSet is broadcast before GameStarted so listeners already know the active
			// diver when the game begins.
			Messenger.Broadcast<Transform>("CharacterSet",diverMale);
			startState = GameStartState.Male;
			// The menu orbit camera is stopped and the dashboard button hidden for the dive.
			cameraOrbit.isEnabled = false;
			MNDirectButton.Hide();

			Messenger.Broadcast("GameStarted");
		}		
	}
	
	void TutorialCompleted()
	{	
		// Written once and saved at once so the tutorial detour is not repeated on later launches.
		if (!PlayerPrefs.HasKey("ViewedTutorial"))
		{
			PlayerPrefs.SetInt("ViewedTutorial",1);
			PlayerPrefs.Save();
		}
		
		// Trace: first Start sets the flag and shows TutorialPage1; on completion ViewedTutorial
		// now exists, the flag is cleared, and StartClicked takes its dive branch. Clearing it
		// before the call means a tutorial later opened from the menu returns to MainMenu.
		if (tutorialStartedFromStartButton)
		{
			tutorialStartedFromStartButton = false;			
			StartClicked();
		}
		else
		{
			panelManager.BringIn("MainMenu");
		}		
	}
	
	/// <summary>
	/// Female start mirrors the character part of StartClicked with the female diver, but changes
	/// no panel and leaves the dashboard button as it is.
	/// </summary>
	void StartFemaleClicked()
	{
		diverMale.gameObject.SetActiveRecursively(false);
		diverFemale.gameObject.SetActiveRecursively(true);
		Messenger.Broadcast<Transform>("CharacterSet",diverFemale);
		startState = GameStartState.Female;
		cameraOrbit.isEnabled = false;
		Messenger.Broadcast("GameStarted");
	}
	
	void QuitToMainClicked()
	{
		Messenger.Broadcast("GameCompleted");
	}
	
	/// <summary>
	/// Resume and pause swap visibility between the ad banner and the dashboard button: banner
	/// during play, dashboard button while paused.
	/// </summary>
	void ResumeClicked()
	{
		AdMobAndroidAdapter.Show();
		
		MNDirectButton.Hide();
	}
	
	void PauseClicked()
	{
		AdMobAndroidAdapter.Hide();
		
		MNDirectButton.Show();
	}
	
	/// <summary>
	/// Pushes SoundPlayer.soundOn to the sound player, sets both toggles to match (1 when muted, 0
	/// when on) and stores "Sound" as 0 or 1, the same encoding Start reads back.
	/// </summary>
	void SetSound()
	{
		SoundPlayer.PlaySounds(SoundPlayer.soundOn);
		if (SoundPlayer.soundOn == false)
		{
			soundButton.SetToggleState(1);
			pauseSoundButton.SetToggleState(1);
			PlayerPrefs.SetInt("Sound",0);
		}
		else
		{
			soundButton.SetToggleState(0);
			pauseSoundButton.SetToggleState(0);
			PlayerPrefs.SetInt("Sound",1);
		}
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// The shared static flag is flipped first; SetSound then applies and saves the new value.
	/// </summary>
	void SoundClicked()
	{	
		SoundPlayer.soundOn = !SoundPlayer.soundOn;
		SetSound();
	}
	
	void AdvancedModeClicked()
	{
		advancedMode = !advancedMode;	
		SetAdvancedMode();
	}
	
	void SetAdvancedMode()
	{		
		// Turning expert mode on requests the expert achievement every time, including from Start
		// when the saved value is on; UnlockAchievement ignores repeats through its PlayerPrefs
		// key.
		if (advancedMode == true)
		{
			// Unlock expert achievement
			OnlineFeatures.UnlockAchievement("grp.expert", 7);
			
			// The expert button's label is built here as the MENU_EXPERT string plus ON or OFF,
			// because SetLanguageAttributes sets its font but not its text.
			advancedText.Text = Localisation.GetString("MENU_EXPERT") + " " + Localisation.GetString("OPTION_ON");
			PlayerPrefs.SetInt("Expert",1);
		}
		else
		{
			advancedText.Text = Localisation.GetString("MENU_EXPERT") + " " + Localisation.GetString("OPTION_OFF");
			PlayerPrefs.SetInt("Expert",0);
		}
		
		// Listeners get the mode on every call, including the one made from Start.
		Messenger.Broadcast<bool>("AdvancedModeSet",advancedMode);
		
		PlayerPrefs.Save();
	}
	
	void RestartClicked()
	{
		// Repeats whichever start the last game used; with Male, StartClicked takes its dive
		// branch because startState only becomes Male once ViewedTutorial exists. None matches no
		// case, so nothing happens.
		switch (startState)
		{
			case (GameStartState.Male):
				StartClicked();
				break;
			case (GameStartState.Female):
				StartFemaleClicked();
				break;
		}
	}
	
	void Update () 
	{
	}
	
	
	/// <summary>
	/// Applies one font and material to every menu, pause, tutorial, about and in-game label and
	/// sets the localized text of fixed labels; labels given only a font, such as score and jump
	/// values, get no text here. Must follow Localisation.SetLanguage so GetString returns the new
	/// language.
	/// </summary>
	void SetLanguageAttributes(TextAsset font, Material fontMaterial)
	{
				
		start.spriteText.SetFont(font, fontMaterial);
		start.Text = Localisation.GetString("MENU_START");

		tutorial.spriteText.SetFont(font, fontMaterial);
		tutorial.Text = Localisation.GetString("MENU_TUTORIAL");

		scores.spriteText.SetFont(font, fontMaterial);
		scores.Text = Localisation.GetString("MENU_SCORES");
		
		expert.spriteText.SetFont(font, fontMaterial);
		// Expert text goes ON/OFF"

		about.spriteText.SetFont(font, fontMaterial);
		about.Text = Localisation.GetString("MENU_ABOUT");

		
		/// COMPLETE GAME
		mainmenu_gamecomplete.spriteText.SetFont(font, fontMaterial);	
		mainmenu_gamecomplete.Text = Localisation.GetString("MENU_MAIN");
		
		highscore_gamecomplete.SetFont(font, fontMaterial);

		score_gamecomplete.SetFont(font, fontMaterial);

		title_gamecomplete.SetFont(font, fontMaterial);
		title_gamecomplete.Text = Localisation.GetString("UI_GAME_COMPLETE");

		
		// DURING GAME (PAUSED)
		restart.spriteText.SetFont(font, fontMaterial);
		restart.Text = Localisation.GetString("MENU_RESTART");

		quittomain_pause.spriteText.SetFont(font, fontMaterial);
		quittomain_pause.Text = Localisation.GetString("MENU_QUIT");

		resume.spriteText.SetFont(font, fontMaterial);
		resume.Text = Localisation.GetString("MENU_RESUME");

		
		// TUTORIAL
		tutorial1_next.spriteText.SetFont(font, fontMaterial);
		tutorial1_next.Text = Localisation.GetString("MENU_NEXT");

		tutorial2_next.spriteText.SetFont(font, fontMaterial);
		tutorial2_next.Text = Localisation.GetString("MENU_NEXT");

		tutorial3_next.spriteText.SetFont(font, fontMaterial);
		tutorial3_next.Text = Localisation.GetString("MENU_NEXT");

		tutorial4_next.spriteText.SetFont(font, fontMaterial);
		tutorial4_next.Text = Localisation.GetString("MENU_NEXT");

		tutorial5_next.spriteText.SetFont(font, fontMaterial);
		tutorial5_next.Text = Localisation.GetString("MENU_NEXT");

		tutorial6_next.spriteText.SetFont(font, fontMaterial);
		tutorial6_next.Text = Localisation.GetString("MENU_NEXT");

		tutorial7_next.spriteText.SetFont(font, fontMaterial);
		// The last tutorial page's button reads as main menu rather than next, since finishing the
		// tutorial leaves it.
		tutorial7_next.Text = Localisation.GetString("MENU_MAIN");
		
		
		tutorial1_title.SetFont(font, fontMaterial);
		tutorial1_title.Text = Localisation.GetString("TUTORIAL_TITLE_1");

		tutorial2_title.SetFont(font, fontMaterial);
		tutorial2_title.Text = Localisation.GetString("TUTORIAL_TITLE_2");

		tutorial3_title.SetFont(font, fontMaterial);
		tutorial3_title.Text = Localisation.GetString("TUTORIAL_TITLE_3");

		tutorial4_title.SetFont(font, fontMaterial);
		tutorial4_title.Text = Localisation.GetString("TUTORIAL_TITLE_4");

		tutorial5_title.SetFont(font, fontMaterial);
		tutorial5_title.Text = Localisation.GetString("TUTORIAL_TITLE_5");

		tutorial6_title.SetFont(font, fontMaterial);
		tutorial6_title.Text = Localisation.GetString("TUTORIAL_TITLE_6");

		tutorial7_title.SetFont(font, fontMaterial);
		tutorial7_title.Text = Localisation.GetString("TUTORIAL_TITLE_7");


		tutorial1_text.SetFont(font, fontMaterial);
		tutorial1_text.Text = Localisation.GetString("TUTORIAL_PAGE_1");

		tutorial2_text.SetFont(font, fontMaterial);
		tutorial2_text.Text = Localisation.GetString("TUTORIAL_PAGE_2");

		tutorial3_text.SetFont(font, fontMaterial);
		tutorial3_text.Text = Localisation.GetString("TUTORIAL_PAGE_3");

		tutorial4_text.SetFont(font, fontMaterial);
		tutorial4_text.Text = Localisation.GetString("TUTORIAL_PAGE_4");

		tutorial5_text.SetFont(font, fontMaterial);
		tutorial5_text.Text = Localisation.GetString("TUTORIAL_PAGE_5");

		tutorial6_text.SetFont(font, fontMaterial);
		tutorial6_text.Text = Localisation.GetString("TUTORIAL_PAGE_6");

		tutorial7_text.SetFont(font, fontMaterial);
		tutorial7_text.Text = Localisation.GetString("TUTORIAL_PAGE_7");


		// ABOUT
		about_title.SetFont(font, fontMaterial);
		about_title.Text = Localisation.GetString("UI_ABOUT_TITLE");
		
		about_text.SetFont(font, fontMaterial);
		about_text.Text = Localisation.GetString("UI_ABOUT_TEXT");
		
		mainmenu_about.spriteText.SetFont(font, fontMaterial);	
		mainmenu_about.Text = Localisation.GetString("MENU_MAIN");
		
		// IN GAME

		accuracyDescription.SetFont(font, fontMaterial);
		accuracyDescription.Text = Localisation.GetString("UI_DIVE");
		
		entryDescription.SetFont(font, fontMaterial);
		entryDescription.Text = Localisation.GetString("UI_ENTRY");
		
		jumpPower.SetFont(font, fontMaterial);
		
		jumpMeters.SetFont(font, fontMaterial);
	
		jumpScore.SetFont(font, fontMaterial);
		
		currentPoints.SetFont(font, fontMaterial);	
		
		divePoints.SetFont(font, fontMaterial);
		
		diveLevel1.SetFont(font, fontMaterial);
		
		diveLevel2.SetFont(font, fontMaterial);
		
		diveLevel3.SetFont(font, fontMaterial);
		
		overall.SetFont(font, fontMaterial);
		
		diveGrade.SetFont(font, fontMaterial);
		
		diveAttempt.SetFont(font, fontMaterial);
		
		diveDescription.SetFont(font, fontMaterial);
		
		diveNumber.SetFont(font, fontMaterial);
		
		diveHeight.SetFont(font, fontMaterial);	
		
		diveScore.SetFont(font, fontMaterial);	
		
		diveHeadOrFeetFirst.SetFont(font, fontMaterial);
	}
	
	/// <summary>
	/// Each Choose method sets the Localisation language, records it under "Language" for the next
	/// Start, and reapplies fonts and texts; the PlayerPrefs write reaches disk on the next
	/// PlayerPrefs.Save, such as the one in SetSound.
	/// </summary>
	void ChooseChineseTraditional()
	{
		Localisation.SetLanguage("ChineseTraditional");
		PlayerPrefs.SetString("Language","ChineseTraditional");
		// Both Chinese variants share one font and material pair.
		SetLanguageAttributes(chineseFont,chineseMaterial);
	}
	
	void ChooseChineseSimplified()
	{
		Localisation.SetLanguage("ChineseSimplified");
		PlayerPrefs.SetString("Language","ChineseSimplified");
		SetLanguageAttributes(chineseFont,chineseMaterial);
	}
	
	void ChooseFrench()
	{
		Localisation.SetLanguage("French");
		PlayerPrefs.SetString("Language","French");
		SetLanguageAttributes(standardFont,standardMaterial);
	}
	
	void ChooseGerman()
	{
		Localisation.SetLanguage("German");
		
		PlayerPrefs.SetString("Language","German");
		SetLanguageAttributes(standardFont,standardMaterial);
	}
	
	void ChooseEnglish()
	{
		Localisation.SetLanguage("English");
		PlayerPrefs.SetString("Language","English");
		SetLanguageAttributes(standardFont,standardMaterial);
	}
	
	void ChooseSpanish()
	{
		Localisation.SetLanguage("Spanish");
		PlayerPrefs.SetString("Language","Spanish");
		SetLanguageAttributes(standardFont,standardMaterial);
	}
	
	void ChooseItalian()
	{
		Localisation.SetLanguage("Italian");
		PlayerPrefs.SetString("Language","Italian");
		SetLanguageAttributes(standardFont,standardMaterial);
	}

	void ChooseJapanese()
	{
		Localisation.SetLanguage("Japanese");
		PlayerPrefs.SetString("Language","Japanese");
		SetLanguageAttributes(japaneseFont,japaneseMaterial);
	}
	
	void ChooseRussian()
	{
		Localisation.SetLanguage("Russian");
		PlayerPrefs.SetString("Language","Russian");
		SetLanguageAttributes(russianFont,russianMaterial);
	}
		
	void ChooseKorean()
	{
		Localisation.SetLanguage("Korean");
		PlayerPrefs.SetString("Language","Korean");
		SetLanguageAttributes(koreanFont,koreanMaterial);
	}
	
	void ChooseArabic()
	{
		Localisation.SetLanguage("Arabic");
		PlayerPrefs.SetString("Language","Arabic");
		SetLanguageAttributes(arabicFont,arabicMaterial);
	}

}
