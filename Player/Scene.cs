// Stands in for the engine's player: it builds the game's one scene in code (the engine's
// scene file is not part of the project, and the art is blank placeholders). See README.md.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Every component of the game, joined as its fields say: the menus and their buttons and labels,
/// the dive manager with its 26 dives (the last from an airplane), both divers, water, platform and
/// rocks, the camera, birds, sounds and the online parts.
/// </summary>
public class Scene
{
	/// <summary>
	/// The count Dives builds; index DiveCount - 1 is the airplane dive, and every lower index is a
	/// platform.
	/// </summary>
	public const int DiveCount = 26;

	/// <summary>The placeholder clips of the divers' animation library, with their lengths.</summary>
	static readonly object[] diverClips = { "Default", 0.5f, "Idle", 2f, "Jump", 1f, "Dive", 1f, "DiveTuck", 1f, "DivePike", 1f,
		"DiveHeadFirst", 1f, "DiveFeetFirst", 1f, "FrontHandStand", 1f };

	/// <summary>Each button: its name, the panel it is on, the method it calls (on the dive manager for
	/// ResultsClicked, else on GUIInteraction) and the panel it then brings in.</summary>
	static readonly string[][] buttons =
	{
		new[] { "start", "MainMenu", "StartClicked", "" },
		new[] { "startFemale", "MainMenu", "StartFemaleClicked", "DiveAttempt" },
		new[] { "tutorial", "MainMenu", "", "TutorialPage1" },
		new[] { "scores", "MainMenu", "ScoresClicked", "" },
		new[] { "about", "MainMenu", "", "About" },
		new[] { "expert", "MainMenu", "AdvancedModeClicked", "" },
		new[] { "sound", "MainMenu", "SoundClicked", "" },
		new[] { "language", "MainMenu", "", "ChooseLanguageAll" },
		new[] { "supporter", "MainMenu", "GalaxyBowlClicked", "" },
		new[] { "facebook", "MainMenu", "FacebookClicked", "" },
		new[] { "twitter", "MainMenu", "TwitterClicked", "" },
		new[] { "mainmenu_about", "About", "MainMenuClicked", "MainMenu" },
		new[] { "tutorial1_next", "TutorialPage1", "", "TutorialPage2" },
		new[] { "tutorial2_next", "TutorialPage2", "", "TutorialPage3" },
		new[] { "tutorial3_next", "TutorialPage3", "", "TutorialPage4" },
		new[] { "tutorial4_next", "TutorialPage4", "", "TutorialPage5" },
		new[] { "tutorial5_next", "TutorialPage5", "", "TutorialPage6" },
		new[] { "tutorial6_next", "TutorialPage6", "", "TutorialPage7" },
		new[] { "tutorial7_next", "TutorialPage7", "TutorialCompleted", "" },
		new[] { "dive", "DiveAttempt", "", "" },
		new[] { "tuck", "DiveAttempt", "", "" },
		new[] { "pike", "DiveAttempt", "", "" },
		new[] { "pause", "DiveAttempt", "PauseClicked", "Pause" },
		new[] { "resume", "Pause", "ResumeClicked", "DiveAttempt" },
		new[] { "restart", "Pause", "RestartClicked", "DiveAttempt" },
		new[] { "quittomain_pause", "Pause", "QuitToMainClicked", "MainMenu" },
		new[] { "pauseSound", "Pause", "SoundClicked", "" },
		new[] { "continue", "Results", "ResultsClicked", "" },
		new[] { "mainmenu_gamecomplete", "GameComplete", "MainMenuClicked", "MainMenu" },
		new[] { "english", "ChooseLanguageAll", "ChooseEnglish", "MainMenu" },
		new[] { "french", "ChooseLanguageAll", "ChooseFrench", "MainMenu" },
		new[] { "german", "ChooseLanguageAll", "ChooseGerman", "MainMenu" },
		new[] { "spanish", "ChooseLanguageAll", "ChooseSpanish", "MainMenu" },
		new[] { "italian", "ChooseLanguageAll", "ChooseItalian", "MainMenu" },
		new[] { "japanese", "ChooseLanguageAll", "ChooseJapanese", "MainMenu" },
		new[] { "korean", "ChooseLanguageAll", "ChooseKorean", "MainMenu" },
		new[] { "russian", "ChooseLanguageAll", "ChooseRussian", "MainMenu" },
		new[] { "arabic", "ChooseLanguageAll", "ChooseArabic", "MainMenu" },
		new[] { "chinese", "ChooseLanguageAll", "", "ChooseLanguageChinese" },
		new[] { "chineseTraditional", "ChooseLanguageChinese", "ChooseChineseTraditional", "MainMenu" },
		new[] { "chineseSimplified", "ChooseLanguageChinese", "ChooseChineseSimplified", "MainMenu" },
	};

	/// <summary>Labels that two scripts share under different names.</summary>
	static readonly Dictionary<string, string> sameLabel = new Dictionary<string, string>
	{
		{ "advancedText", "expert" }, { "jumpPower", "divePower" }, { "jumpMeters", "altitude" }, { "diveHeadOrFeetFirst", "headOrFeetFirst" },
		{ "diveScore", "scoreTextDiveAttempt" }, { "score_gamecomplete", "finalScoreText" }, { "highscore_gamecomplete", "highScoreText" },
	};

	/// <summary>The panel of each label that is not a button's or a tutorial page's.</summary>
	static readonly string[][] labelPanels =
	{
		new[] { "MainMenu", "soundText" },
		new[] { "DiveAttempt", "divePower", "altitude", "diveAttempt", "diveDescription", "diveNumber", "diveHeight", "headOrFeetFirst", "scoreTextDiveAttempt" },
		new[] { "Results", "accuracyDescription", "entryDescription", "overall", "diveGrade", "diveLevel1", "diveLevel2", "diveLevel3", "currentPoints",
			"divePoints", "jumpScore", "diveResult", "diveEntryGrade", "diveAccuracyGrade", "diveAccuracyPercent", "diveEntryAngle", "scoreText",
			"resultsScoreBase", "resultsScoreDiveScore", "resultsScoreBonus1", "resultsScoreBonus2", "resultsScoreFinal" },
		new[] { "GameComplete", "title_gamecomplete", "finalScoreText", "highScoreText" },
		new[] { "About", "about_title", "about_text", "about_text2" },
	};

	/// <summary>
	/// Public and read-only, so that Program can read the panel in view, the dive manager's diver,
	/// the camera and the sound effects.
	/// </summary>
	public readonly UIPanelManager panels;
	public readonly GUIInteraction gui;
	public readonly DiveMananger diveManager;
	public readonly Diver male;
	public readonly Diver female;
	public readonly Camera camera;
	public readonly AudioSource soundEffects;
	/// <summary>
	/// Kept so that Program can count the active birds.
	/// </summary>
	public readonly List<Bird> birds = new List<Bird>();
	/// <summary>
	/// Includes each UIButton's own label; a name listed in sameLabel is stored only under the name
	/// it maps to.
	/// </summary>
	public readonly Dictionary<string, SpriteText> labels = new Dictionary<string, SpriteText>();
	/// <summary>
	/// The panel of every control and label by name; a label that no rule places gets the empty
	/// string.
	/// </summary>
	public readonly Dictionary<string, string> panelOf = new Dictionary<string, string>();
	/// <summary>
	/// Every button and sound toggle from buttons, by name.
	/// </summary>
	public readonly Dictionary<string, TouchControl> controls = new Dictionary<string, TouchControl>();

	public Scene()
	{
		// Both are cleared before any object is created, so nothing this constructor goes on to
		// add is cleared.
		PlayerLoop.Clear();
		Messenger.Cleanup();

		new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
		new GameObject("OnlineFeatures").AddComponent<OnlineFeatures>();
		new GameObject("MyPlayPhone").AddComponent<MyPlayPhone>();
		// The shared source the sound effects play on, kept so that Program can list what was
		// played.
		soundEffects = Sounds();

		panels = new GameObject("Panels").AddComponent<UIPanelManager>();
		// Brought in before any button exists, so the main menu is the panel in view at the start.
		panels.BringIn("MainMenu");
		// These objects get their scripts only at the end, once every button, label, diver and the
		// camera exist to be joined to them.
		GameObject guiObject = new GameObject("GUI");
		GameObject managerObject = new GameObject("DiveManager");
		// All the buttons come before any Join, since Join and the diver's button fields look
		// controls up by name.
		foreach (string[] b in buttons)
			Control(b[0], b[1], b[2], b[3]);

		Transform water = new GameObject("Water").transform;
		// A 2000 m cube centred 1000 m below the origin, so its top face is at height 0; as a
		// trigger it is entered rather than landed on.
		Box(water, new Vector3(0f, -1000f, 0f), new Vector3(2000f, 2000f, 2000f)).isTrigger = true;
		ParticleSystem splash = new GameObject("Splash").AddComponent<ParticleSystem>();
		Transform platform = new GameObject("Platform").transform;
		MeshRenderer platformRenderer = platform.gameObject.AddComponent<MeshRenderer>();
		// With centre (0, -0.5, -1.5) and size (2, 1, 4), the platform's top is at 0 and it spans
		// z from -3.5 to 0.5.
		Box(platform, new Vector3(0f, -0.5f, -1.5f), new Vector3(2f, 1f, 4f));
		// With centre (0, 0, -1) and size (6, 1, 5), the rocks reach 0.5 m up and span x from -3
		// to 3 and z from -3.5 to 1.5.
		Box(new GameObject("Rocks").transform, new Vector3(0f, 0f, -1f), new Vector3(6f, 1f, 5f));
		Transform airplane = new GameObject("Airplane").transform;
		// Two metres above the 300 m spawn of the airplane dive.
		airplane.position = new Vector3(0f, 302f, -3f);
		GameObject ragdoll = new GameObject("Ragdoll");
		ragdoll.AddComponent<Rigidbody>();
		new GameObject("Bip001").transform.parent = ragdoll.transform;
		// One ragdoll, with its Bip001 child, is shared by both divers and starts inactive
		// together with its children.
		ragdoll.SetActiveRecursively(false);

		Resources.Load("SageLibraryFemale");
		// Both divers share the water, splash, platform and ragdoll.
		male = Character("DiverMale", water, splash, platform, ragdoll.transform);
		female = Character("DiverFemale", water, splash, platform, ragdoll.transform);

		GameObject cameraObject = new GameObject("Camera");
		camera = cameraObject.AddComponent<Camera>();
		CameraOrbit orbit = cameraObject.AddComponent<CameraOrbit>();
		orbit.xSpeed = 10f;
		orbit.distance = 40f;
		orbit.height = 15f;
		CameraTransistion transition = cameraObject.AddComponent<CameraTransistion>();
		transition.speed = 2f;
		cameraObject.AddComponent<DiveCamera>();
		cameraObject.AddComponent<Amnesia>();

		// Three birds at x = -20, 0 and 20, at heights 30, 35 and 40 m, all at z = 30.
		for (int i = 0; i < 3; i++)
			birds.Add(Bird(new Vector3(-20f + 20f * i, 30f + 5f * i, 30f)));

		diveManager = managerObject.AddComponent<DiveMananger>();
		Transform cameraLocation = new GameObject("CameraLocation").transform;
		cameraLocation.position = new Vector3(12f, 3f, 6f);
		// From (12, 3, 6) the spot looks level along (-12, 0, -4), toward (0, 3, 2); the dive
		// manager and the GUI share it.
		cameraLocation.rotation = Quaternion.LookRotation(new Vector3(-12f, 0f, -4f), Vector3.up);
		diveManager.dives = Dives();
		diveManager.platform = platform;
		diveManager.platformRenderer = platformRenderer;
		diveManager.cameraLocation = cameraLocation;
		// The male is the starting diver; Program tells the divers apart by comparing this
		// transform.
		diveManager.diver = male.transform;
		diveManager.myDiver = male;
		diveManager.diveCamera = cameraObject.transform;
		diveManager.cameraTransition = transition;
		diveManager.panelManager = panels;
		diveManager.airplane = airplane;
		// Joined before the GUI, so labels that both scripts name through sameLabel are created
		// here and reused there.
		Join(diveManager);

		gui = guiObject.AddComponent<GUIInteraction>();
		gui.cameraOrbit = orbit;
		gui.cameraTransition = transition;
		gui.startingCameraLocation = cameraLocation;
		gui.diveManager = diveManager;
		gui.panelManager = panels;
		gui.diverMale = male.transform;
		gui.diverFemale = female.transform;
		// Each public TextAsset field gets an asset named after the field, and each Material field
		// a new material, so none of these fields of GUIInteraction is left null.
		foreach (FieldInfo field in typeof(GUIInteraction).GetFields())
		{
			if (field.FieldType == typeof(TextAsset))
				field.SetValue(gui, new TextAsset(field.Name));
			else if (field.FieldType == typeof(Material))
				field.SetValue(gui, new Material());
		}
		Join(gui);
		// Set by hand because Join fills only UIButton fields, and these controls are
		// UIStateToggleBtn.
		gui.soundButton = (UIStateToggleBtn)controls["sound"];
		gui.pauseSoundButton = (UIStateToggleBtn)controls["pauseSound"];
		// Targets are set last, when both scripts exist: ResultsClicked goes to the dive manager,
		// and every other method, including the empty one, goes to the GUI.
		foreach (TouchControl control in controls.Values)
			control.target = control.methodName == "ResultsClicked" ? (MonoBehaviour)diveManager : gui;
	}

	/// <summary>A button, or a toggle for sound, with its label; it calls its method and then brings
	/// in its panel.</summary>
	void Control(string name, string panel, string method, string bringIn)
	{
		GameObject go = new GameObject(name);
		TouchControl control;
		// Sound buttons become toggles with no label, so sound and pauseSound have no entry in
		// labels.
		if (method == "SoundClicked")
		{
			control = go.AddComponent<UIStateToggleBtn>();
		}
		else
		{
			UIButton button = go.AddComponent<UIButton>();
			button.spriteText = go.AddComponent<SpriteText>();
			// Stored under the button's name, so a script's SpriteText field of that name joins to
			// the button's own label.
			labels[name] = button.spriteText;
			control = button;
		}
		control.methodName = method;
		control.panelManager = panels;
		// The panel to bring in after the method; the empty string is passed on for buttons that
		// bring in none.
		control.panel = bringIn;
		controls[name] = control;
		panelOf[name] = panel;
	}

	/// <summary>The label of that name, made on its panel the first time.</summary>
	SpriteText Label(string name)
	{
		// Aliases are resolved first, so that jumpPower and divePower, for example, end up as one
		// SpriteText.
		if (sameLabel.ContainsKey(name))
			name = sameLabel[name];
		SpriteText label;
		if (!labels.TryGetValue(name, out label))
		{
			label = new GameObject(name).AddComponent<SpriteText>();
			labels[name] = label;
			// A tutorial label is placed by the character after "tutorial", so a name such as
			// tutorial3_text goes on TutorialPage3; any other name starts with no panel.
			panelOf[name] = name.StartsWith("tutorial") ? "TutorialPage" + name[8] : "";
			foreach (string[] panel in labelPanels)
				if (System.Array.IndexOf(panel, name, 1) > 0)
					panelOf[name] = panel[0];
		}
		return label;
	}

	/// <summary>Every label and button field of the script gets the scene's one of that name.</summary>
	void Join(MonoBehaviour script)
	{
		foreach (FieldInfo field in script.GetType().GetFields())
		{
			if (field.FieldType == typeof(SpriteText))
				field.SetValue(script, Label(field.Name));
			else if (field.FieldType == typeof(UIButton) && controls.ContainsKey(field.Name))
				field.SetValue(script, controls[field.Name]);
		}
	}

	static BoxCollider Box(Transform at, Vector3 center, Vector3 size)
	{
		BoxCollider box = at.gameObject.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		return box;
	}

	/// <summary>A diver: the body that dives, with its animation library and ragdoll, and a model
	/// whose first child is the bone the dive camera follows.</summary>
	Diver Character(string name, Transform water, ParticleSystem splash, Transform platform, Transform ragdoll)
	{
		GameObject go = new GameObject(name);
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.inertiaTensor = new Vector3(0.3f, 0.3f, 0.3f);
		Animation animation = go.AddComponent<Animation>();
		// diverClips alternates names and lengths, so the loop steps by two: Idle with 2 seconds
		// is added under the name Idle.
		for (int i = 0; i < diverClips.Length; i += 2)
			animation.AddClip(new AnimationClip((string)diverClips[i], (float)diverClips[i + 1]), (string)diverClips[i]);
		Transform model = new GameObject("Model").transform;
		model.parent = go.transform;
		Transform bone = new GameObject("Bip001").transform;
		bone.parent = model;
		// The model's first child, one metre above the diver's origin.
		bone.localPosition = new Vector3(0f, 1f, 0f);

		Diver diver = go.AddComponent<Diver>();
		diver.waterPlane = water;
		diver.splash = splash;
		diver.platform = platform;
		diver.rd = go.AddComponent<clsragdollify>();
		diver.rd.ragdoll = ragdoll;
		Join(diver);
		// Set after Join because these field names differ from the control names tuck, pike and
		// dive.
		diver.tuckButton = (UIButton)controls["tuck"];
		diver.pikeButton = (UIButton)controls["pike"];
		diver.startDiveButton = (UIButton)controls["dive"];
		go.AddComponent<SageLibraryFemale_GameController>().Reset();
		// 3.05 m up, 0.05 m above the first platform's 3 m spawn, the same offset Dives gives each
		// DiverSpot.
		go.transform.position = new Vector3(0f, 3.05f, 0f);
		return diver;
	}

	/// <summary>The ten sounds: theme and ambience on their own sources, then three splashes, three
	/// hits and two hard hits on the shared one.</summary>
	static AudioSource Sounds()
	{
		GameObject go = new GameObject("SoundPlayer");
		AudioSource shared = go.AddComponent<AudioSource>();
		SoundPlayer player = go.AddComponent<SoundPlayer>();
		string[] names = { "Theme", "Ambience", "Splash1", "Splash2", "Splash3", "Hit1", "Hit2", "Hit3", "HardHit1", "HardHit2" };
		for (int i = 0; i < names.Length; i++)
		{
			SoundPlayer.Sound sound = new SoundPlayer.Sound();
			sound.clip = new AudioClip();
			sound.clip.name = names[i];
			// Theme and ambience get ranges of (1, 1) for volume and pitch; the effects get (0.8,
			// 1) for volume and (0.9, 1.1) for pitch.
			sound.volumeRange = i < 2 ? new Vector2(1f, 1f) : new Vector2(0.8f, 1f);
			sound.pitchRange = i < 2 ? new Vector2(1f, 1f) : new Vector2(0.9f, 1.1f);
			// Only theme and ambience get a source of their own here; the source returned is the
			// one on the SoundPlayer object.
			if (i < 2)
			{
				sound.audioSource = new GameObject(names[i]).AddComponent<AudioSource>();
				sound.audioSource.clip = sound.clip;
			}
			player.sounds.Add(sound);
		}
		return shared;
	}

	static Bird Bird(Vector3 position)
	{
		GameObject go = new GameObject("Bird");
		go.transform.position = position;
		Animation animation = go.AddComponent<Animation>();
		foreach (string clip in new[] { "Glide", "Flap" })
		{
			AnimationClip placeholder = new AnimationClip(clip, 1f);
			// Both clips loop, so a bird's current animation repeats until it is switched.
			placeholder.wrapMode = WrapMode.Loop;
			animation.AddClip(placeholder, clip);
		}
		// Glide is the default clip each bird starts with.
		animation.clip = animation.GetClip("Glide");
		Bird bird = go.AddComponent<Bird>();
		bird.switchTimeMinimum = 2f;
		bird.switchTimeMaximum = 6f;
		return bird;
	}

	/// <summary>25 platforms from 3 to 39 metres, harder and worth more as they rise, and the
	/// airplane at 300 metres.</summary>
	static List<DiveMananger.Dive> Dives()
	{
		List<DiveMananger.Dive> dives = new List<DiveMananger.Dive>();
		for (int i = 0; i < DiveCount; i++)
		{
			// The platforms stand at 3 + 1.5·i m for i from 0 to 24, that is 3, 4.5 and on up to
			// 39 m, and i = 25 is the airplane at 300 m.
			float height = i < DiveCount - 1 ? 3f + 1.5f * i : 300f;
			DiveMananger.Dive dive = new DiveMananger.Dive();
			dive.spawnLocation = new GameObject("Spawn" + i).transform;
			dive.spawnLocation.position = new Vector3(0f, height, 0f);
			dive.diverLocation = new GameObject("DiverSpot" + i).transform;
			// The diver's spot is 0.05 m above the spawn, matching the start height Character
			// gives each diver.
			dive.diverLocation.position = new Vector3(0f, height + 0.05f, 0f);
			// The offset is 3 m less than the height: 0 for the first platform and 297 for the
			// airplane.
			dive.cameraPositionOffset = new Vector3(0f, height - 3f, 0f);
			// Integer division groups the dives in fives: i from 0 to 4 gives 1, 5 to 9 gives 2,
			// and so on up to 6 for the airplane at i = 25; the score multiplier follows the same
			// steps.
			dive.difficulty = 1 + i / 5;
			dive.divePower = 100f;
			dive.scoreMultiplier = 1 + i / 5;
			// Platforms are numbered from 1, so they are named Platform 1 to Platform 25.
			dive.diveName = i < DiveCount - 1 ? "Platform " + (i + 1) : "Airplane";
			dives.Add(dive);
		}
		return dives;
	}
}
