// Stand-in for the Unity engine (UnityEngine): player preferences kept in a file, and assets loaded
// from the game's Assets folder beside the program. Not the engine; see README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	/// <summary>Kept in a JSON file, read on first use and written by Save, so a saved choice survives
	/// a restart.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "HighDiving", "PlayerPrefs.json");

		/// <summary>Stand-in: the file the preferences live in; setting it reads that file next.</summary>
		public static string path
		{
			get { return file; }
			set
			{
				file = value;
				values = null;
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(file))
						foreach (KeyValuePair<string, JToken> pair in JObject.Parse(File.ReadAllText(file)))
							values[pair.Key] = pair.Value.Type == JTokenType.Integer ? (object)(int)pair.Value : (string)pair.Value;
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllText(file, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}
	}

	/// <summary>
	/// Loads from the Assets folder beside the program. A file named NAME.asset is a ScriptableObject:
	/// JSON naming its class in "m_Script" (as "Class, Assembly") and holding its serialized fields
	/// (public ones and those marked SerializeField). Any other file is a TextAsset. An asset loads
	/// once and is then among the loaded assets.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object asset;
			if (loaded.TryGetValue(path, out asset))
				return asset;
			string folder = Path.Combine(AppContext.BaseDirectory, "Assets", Path.GetDirectoryName(path));
			string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
			if (files.Length == 0)
				return null;
			string text = File.ReadAllText(files[0]);
			if (files[0].EndsWith(".asset"))
			{
				JObject json = JObject.Parse(text);
				asset = (Object)Activator.CreateInstance(Type.GetType((string)json["m_Script"], true));
				JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new SerializedFields() })
					.Populate(json.CreateReader(), asset);
			}
			else
			{
				asset = new TextAsset(text);
			}
			asset.name = Path.GetFileName(path);
			loaded[path] = asset;
			Object.AddAsset(asset);
			return asset;
		}

		/// <summary>The fields the engine serializes: public ones and those marked SerializeField,
		/// never properties.</summary>
		sealed class SerializedFields : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly)
							members.Add(f);
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				return property;
			}
		}
	}
}
