// Stand-in for the Unity engine (UnityEngine): the player loop that the Player program and the tests
// drive, with Time, Input, Application and Debug. Not the engine; see README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the scene's scripts as the engine's player does. Each frame: Awake for scripts whose
	/// object is active for the first time, Start before a script's first update, FixedUpdate and
	/// physics in fixed steps, Update, the animation step, LateUpdate. Scripts whose object is
	/// switched off get none of these. Methods are found by name, whatever their access, and an
	/// exception in one is logged and the frame goes on.
	/// </summary>
	public static class PlayerLoop
	{
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static float fixedTimeLeft;

		public static void Step(float deltaTime)
		{
			Application.isPlaying = true;
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.awoken && b.gameObject.activeInHierarchy)
				{
					b.awoken = true;
					Send(b, "Awake", null);
				}
			}
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.started && Live(b))
				{
					b.started = true;
					Send(b, "Start", null);
				}
			}

			fixedTimeLeft += deltaTime;
			while (fixedTimeLeft >= Time.fixedDeltaTime - 1e-5f)
			{
				fixedTimeLeft -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Message("FixedUpdate");
				Rigidbody.Simulate(Time.fixedDeltaTime);
			}

			Time.deltaTime = deltaTime;
			Message("Update");
			foreach (GameObject go in GameObject.scene.ToArray())
			{
				Animation a = go.GetComponent<Animation>();
				if (a != null && a.enabled && go.activeInHierarchy)
					a.Advance(deltaTime);
			}
			Message("LateUpdate");
			Input.EndFrame();
		}

		/// <summary>Runs frames of a sixtieth of a second until the time has passed.</summary>
		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds * 60f); i++)
				Step(1f / 60f);
		}

		/// <summary>Ends the run as quitting the program does: OnDisable for every running script,
		/// and the player preferences written to their file.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.awoken && Live(b))
					Send(b, "OnDisable", null);
			PlayerPrefs.Save();
			Application.isPlaying = false;
		}

		/// <summary>Empties the scene, as a new start of the program would, so that a test can build
		/// its own.</summary>
		public static void Clear()
		{
			foreach (GameObject go in GameObject.scene.ToArray())
				go.MarkDestroyed();
			fixedTimeLeft = 0f;
			Input.EndFrame();
			Application.isPlaying = false;
		}

		internal static bool Live(MonoBehaviour b)
		{
			return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.scene.ToArray())
				foreach (Component c in go.components)
					if (c is MonoBehaviour)
						all.Add((MonoBehaviour)c);
			return all;
		}

		static void Message(string name)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && Live(b))
					Send(b, name, null);
		}

		/// <summary>Switching objects off (or destroying them) calls OnDisable on the scripts that
		/// were running and no longer are.</summary>
		internal static void Deactivate(GameObject root, Action change)
		{
			List<MonoBehaviour> before = new List<MonoBehaviour>();
			Collect(root, before);
			before.RemoveAll(b => !b.awoken || !Live(b));
			change();
			foreach (MonoBehaviour b in before)
				if (!Live(b))
					Send(b, "OnDisable", null);
		}

		static void Collect(GameObject go, List<MonoBehaviour> into)
		{
			foreach (Component c in go.components)
				if (c is MonoBehaviour)
					into.Add((MonoBehaviour)c);
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, into);
		}

		/// <summary>Calls the script's own method of that name, the one declared lowest in its class
		/// chain, taking the argument when one is given. Returns whether it has one.</summary>
		internal static bool Send(MonoBehaviour b, string name, object arg)
		{
			string key = b.GetType().FullName + "." + name + (arg == null ? "" : "/1");
			MethodInfo method;
			if (!methods.TryGetValue(key, out method))
			{
				for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length == (arg == null ? 0 : 1))
							method = m;
				methods[key] = method;
			}
			if (method == null)
				return false;
			try
			{
				method.Invoke(b, arg == null ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}
	}

	public static class Time
	{
		/// <summary>The frame's length; inside FixedUpdate, the fixed step.</summary>
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get { return 0.02f; } }
	}

	/// <summary>Keys, buttons and axes hold what the player's device reports; the stand-in's player
	/// sets them.</summary>
	public static class Input
	{
		static readonly HashSet<string> keysDown = new HashSet<string>();
		static readonly HashSet<string> buttonsHeld = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKeyDown(string name) { return keysDown.Contains(name); }
		public static bool GetButton(string buttonName) { return buttonsHeld.Contains(buttonName); }

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		/// <summary>Stand-in: the key goes down, and GetKeyDown reports it during the next frame.</summary>
		public static void PressKey(string name) { keysDown.Add(name); }

		/// <summary>Stand-in: a button is held until it is set released.</summary>
		public static void SetButton(string buttonName, bool held)
		{
			if (held)
				buttonsHeld.Add(buttonName);
			else
				buttonsHeld.Remove(buttonName);
		}

		/// <summary>Stand-in: the axis reads this value until it is set again.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void EndFrame() { keysDown.Clear(); }
	}

	public enum SystemLanguage
	{
		Arabic,
		Chinese,
		ChineseSimplified,
		ChineseTraditional,
		English,
		French,
		German,
		Italian,
		Japanese,
		Korean,
		Russian,
		Spanish,
		Unknown
	}

	public static class Application
	{
		/// <summary>True while the player loop runs.</summary>
		public static bool isPlaying { get; internal set; }

		/// <summary>The machine's language, from its culture; Unknown where none fits.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo culture = CultureInfo.CurrentUICulture;
				if (culture.TwoLetterISOLanguageName == "zh")
				{
					if (culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK"))
						return SystemLanguage.ChineseTraditional;
					return culture.Name.Contains("Hans") || culture.Name.EndsWith("CN") ? SystemLanguage.ChineseSimplified : SystemLanguage.Chinese;
				}
				foreach (SystemLanguage language in Enum.GetValues(typeof(SystemLanguage)))
					if (culture.EnglishName.StartsWith(language.ToString()))
						return language;
				return SystemLanguage.Unknown;
			}
		}

		/// <summary>There is no browser or store: the address is only reported in the log.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}

	public static class Debug
	{
		/// <summary>Stand-in: every line logged, in order, so a run can read them back.</summary>
		public static readonly List<string> messages = new List<string>();

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception exception) { Write("Exception: " + exception); }

		static void Write(string line)
		{
			messages.Add(line);
			Console.WriteLine("[log] " + line);
		}
	}
}
