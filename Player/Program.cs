// Stands in for the engine's player: it runs the scene's frames and turns typed lines
// into what a touch screen and a keyboard would do, and shows the screen as text. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using PlayPhone.MultiNet;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Printed as it is for help; the frame counts it gives match Execute, where tap, press,
	/// release and key each call PlayerLoop.Step once with 1/60 s, wait passes its seconds to
	/// PlayerLoop.Run, and help, show and quit step no frame.
	/// </summary>
	const string help = @"commands:
  tap NAME          tap a button on the screen, by its name or the method it calls (tap StartClicked)
  press NAME        put a finger on the dive, tuck or pike button and keep it there
  release NAME      take it off again
  key NAME          press a key (key space)
  wait SECONDS      let time pass, in frames of a sixtieth of a second; tap, press, release
                    and key run one frame each, and the other lines none
  show              the screen: panel, labels, diver, and what the online service, ads and sound were told
  quit              end the game";

	/// <summary>Options: --prefs FILE keeps the saved settings in that file.</summary>
	public static void Main(string[] args)
	{
		// The index of the flag, or -1; the file name is the argument after it, so a --prefs given
		// as the last argument is ignored and Start gets null.
		int prefs = Array.IndexOf(args, "--prefs");
		Console.WriteLine("High diving. Type help for the commands.");
		Scene scene = Start(prefs >= 0 && prefs + 1 < args.Length ? args[prefs + 1] : null);
		// Printed after Start's first frame, so this is the panel in view once the scripts have
		// run once.
		Console.WriteLine("screen: " + scene.panels.panelIn);
		string line;
		do
		{
			// The end of input, where ReadLine returns null, is taken as quit, so a piped script
			// ends the loop.
			line = Console.ReadLine() ?? "quit";
			string answer = Execute(scene, line);
			// Commands with nothing to report return an empty string, and nothing is printed for
			// them.
			if (answer.Length > 0)
				Console.WriteLine(answer);
		}
		while (line.Trim() != "quit");
	}

	/// <summary>The scene built and its first frame run, with the saved settings in the file given
	/// (or the usual one).</summary>
	public static Scene Start(string prefsFile)
	{
		// Set before the Scene is built and before the first frame, so every later use of the
		// saved settings goes to this file.
		if (prefsFile != null)
			PlayerPrefs.path = prefsFile;
		Scene scene = new Scene();
		// One frame of 1/60 s lets the scripts run once, so the game is in its opening state
		// before the first command.
		PlayerLoop.Step(1f / 60f);
		return scene;
	}

	/// <summary>Carries out one line and says what came of it; a new screen is named.</summary>
	public static string Execute(Scene scene, string line)
	{
		// A null separator array splits on any whitespace, and RemoveEmptyEntries drops the gaps,
		// so "  tap   start " gives tap and start.
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return string.Empty;
		// Taken before the command and compared at the end to report a change of screen.
		string panel = scene.panels.panelIn;
		string answer = string.Empty;
		// The second word is the argument of every command that takes one; extra words are
		// ignored, and a missing one is the empty string, which float.TryParse rejects for wait.
		string name = words.Length > 1 ? words[1] : string.Empty;
		float seconds;
		switch (words[0])
		{
			case "help":
				return help;
			case "quit":
				PlayerLoop.Quit();
				return string.Empty;
			case "show":
				return Show(scene);
			case "wait":
				// Invariant culture makes "wait 0.5" parse the same under any locale; "wait 2"
				// passes 2 to PlayerLoop.Run.
				if (!float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					return "wait how many seconds?";
				PlayerLoop.Run(seconds);
				break;
			case "key":
				// The key is pressed before the frame, so the scripts see it during that Step.
				Input.PressKey(name);
				PlayerLoop.Step(1f / 60f);
				break;
			case "tap":
			case "press":
			case "release":
				// Only buttons on the current panel are searched, so a name that belongs to
				// another screen gets the list of those shown here.
				TouchControl control = Find(scene, name);
				if (control == null)
					return "no button " + name + " on this screen; there are: " + string.Join(" ", OnScreen(scene).Select(Describe));
				if (words[0] == "tap")
					control.Tap();
				else if (words[0] == "press")
					control.Press();
				else
					control.Release();
				// The control acts first, and this one frame lets the scripts react, which is when
				// a change of panel shows below.
				PlayerLoop.Step(1f / 60f);
				break;
			default:
				return "unknown command " + words[0] + "; type help";
		}
		// Only a change of panel is reported; a command that leaves the same screen answers with
		// an empty string.
		if (scene.panels.panelIn != panel)
			answer = "screen: " + scene.panels.panelIn;
		return answer;
	}

	static IEnumerable<KeyValuePair<string, TouchControl>> OnScreen(Scene scene)
	{
		// Scene.Control records every control in panelOf along with controls, so the indexer finds
		// an entry for each.
		return scene.controls.Where(c => scene.panelOf[c.Key] == scene.panels.panelIn);
	}

	static string Describe(KeyValuePair<string, TouchControl> control)
	{
		// A button with no method, such as tutorial1_next, shows its name alone; others show
		// name(method), as in start(StartClicked), so either word can be given to tap.
		return control.Value.methodName == string.Empty ? control.Key : control.Key + "(" + control.Value.methodName + ")";
	}

	/// <summary>A button on the screen, by its name or by the method it calls.</summary>
	static TouchControl Find(Scene scene, string name)
	{
		// Name and method are matched in one pass, so the first control that fits either is
		// returned.
		foreach (KeyValuePair<string, TouchControl> control in OnScreen(scene))
			if (control.Key == name || control.Value.methodName == name)
				return control.Value;
		return null;
	}

	static Transform Root(Transform t)
	{
		// Follows parent links to the object with no parent; for the dive bone this gives
		// DiverMale/Bip001.
		return t.parent == null ? t : Root(t.parent);
	}

	static string Show(Scene scene)
	{
		StringBuilder screen = new StringBuilder();
		screen.AppendLine("screen: " + scene.panels.panelIn);
		// Only labels of the current panel with non-empty text are listed.
		foreach (KeyValuePair<string, SpriteText> label in scene.labels)
			if (scene.panelOf[label.Key] == scene.panels.panelIn && label.Value.Text != string.Empty)
				screen.AppendLine("  " + label.Key + ": " + label.Value.Text);
		screen.AppendLine("buttons: " + string.Join(" ", OnScreen(scene).Select(Describe)));
		Transform diver = scene.diveManager.diver;
		// The diver is called male only when the dive manager's diver is the male diver's
		// transform; any other diver is reported as female.
		screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "diver: {0}, height {1:F1} m, {2}", diver == scene.male.transform ? "male" : "female",
			diver.position.y, scene.diveManager.myDiver.state));
		// A null replacement shader means normal rendering; the target is named only when
		// DiveCamera has one.
		Shader shader = scene.camera.replacementShader;
		Transform target = scene.camera.GetComponent<DiveCamera>().target;
		screen.AppendLine("camera: " + (shader == null ? "normal rendering" : "replacement shader " + shader.name) +
			(target == null ? string.Empty : ", on " + Root(target).name + "/" + target.name));
		// The cast holds because Scene.Control makes a UIStateToggleBtn for every button whose
		// method is SoundClicked, as sound and pauseSound are.
		UIStateToggleBtn sound = (UIStateToggleBtn)scene.controls["sound"];
		// The volume is that of the first entry of SoundPlayer.mySounds; Skip keeps at most the
		// last three names played, and Math.Max keeps the skip at 0 for shorter lists.
		screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "sound: {0} (toggles {1} and {2}), theme volume {3:F2}, last played: {4}",
			SoundPlayer.soundOn ? "on" : "off", sound.toggleState, ((UIStateToggleBtn)scene.controls["pauseSound"]).toggleState,
			SoundPlayer.mySounds[0].audioSource.volume, string.Join(" ", scene.soundEffects.played.Skip(Math.Max(0, scene.soundEffects.played.Count - 3)))));
		screen.AppendLine("ads: banner " + (AdMobAndroidAdapter.shown ? "shown" : "hidden") + "; interstitials cached: " +
			string.Join(" ", ChartBoostAndroid.cached) + "; shown: " + string.Join(" ", ChartBoostAndroid.shown));
		screen.AppendLine("MultiNet: button " + (MNDirectButton.shown ? "shown" : "hidden") + "; popup " + (MNDirectPopup.active ? "on" : "off") +
			"; dashboard " + (MNDirectUIHelper.dashboardShown ? "shown" : "not shown") + "; scores posted: " +
			string.Join(", ", MNDirect.postedScores.Select(s => "set " + s.Key + ": " + string.Join(" ", s.Value))) +
			"; achievements: " + string.Join(" ", MNDirect.GetAchievementsProvider().unlocked));
		// Links come from the Debug message log: each message starting with "OpenURL: " has those
		// 9 characters cut off.
		screen.AppendLine("links opened: " + string.Join(" ", UnityEngine.Debug.messages.Where(m => m.StartsWith("OpenURL: ")).Select(m => m.Substring(9))));
		// Counts the birds whose objects are active, out of all those the Scene made.
		screen.Append("birds: " + scene.birds.Count(b => b.gameObject.activeSelf) + " of " + scene.birds.Count + " shown");
		return screen.ToString();
	}
}
