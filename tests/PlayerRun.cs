using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The Player started in this process on a preferences file of its own, and driven by its line
/// commands, as a user would type them.
/// </summary>
class PlayerRun
{
	public readonly Scene scene;
	public readonly string prefs;
	readonly int firstMessage = Debug.messages.Count;

	/// <summary>Starts on the file, or on a new one holding the settings given in pairs.</summary>
	public PlayerRun(string file = null, params object[] saved)
	{
		prefs = file ?? Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		PlayerPrefs.path = prefs;
		for (int i = 0; i < saved.Length; i += 2)
		{
			if (saved[i + 1] is int)
				PlayerPrefs.SetInt((string)saved[i], (int)saved[i + 1]);
			else
				PlayerPrefs.SetString((string)saved[i], (string)saved[i + 1]);
		}
		PlayerPrefs.Save();
		// A new process starts with the sound on and its own random numbers.
		SoundPlayer.soundOn = true;
		Random.InitState(1);
		scene = Program.Start(prefs);
	}

	/// <summary>A run past the tutorial, in English.</summary>
	public static PlayerRun English()
	{
		return new PlayerRun(null, "Language", "English", "ViewedTutorial", 1);
	}

	public string Do(params string[] lines)
	{
		string said = string.Empty;
		foreach (string line in lines)
			said += Program.Execute(scene, line) + "\n";
		return said;
	}

	public string Panel { get { return scene.panels.panelIn; } }

	public string Label(string name) { return scene.labels[name].Text; }

	/// <summary>A dive from the platform with a tuck held for the time given.</summary>
	public void Dive(float tuck)
	{
		Do("press dive", "release dive", "wait 0.8", "press tuck", "wait " + tuck, "release tuck", "wait 6");
	}

	/// <summary>Exceptions logged since the start, but for the achievement list being filled again,
	/// which the game allows once per process.</summary>
	public List<string> Exceptions()
	{
		return Debug.messages.GetRange(firstMessage, Debug.messages.Count - firstMessage)
			.FindAll(m => m.StartsWith("Exception") && !m.Contains("same key"));
	}
}
