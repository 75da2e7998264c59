// Stand-in for the engine's runtime services: Debug, Input, PlayerPrefs (a file in the persistent
// data path), Resources and AssetBundle (what the scene registers), Application, Screen, Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Debug
	{
		public static Action<string> output = Console.WriteLine;
		public static void Log(object message) { output(message?.ToString()); }
		public static void LogWarning(object message) { output("Warning: " + message); }
		public static void LogError(object message) { output("Error: " + message); }
		internal static void LogException(Exception ex) { output("Exception: " + ex); }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		static readonly HashSet<string> down = new HashSet<string>();
		/// <summary>Stand-in helper: the host presses a key; GetKeyDown answers it until the frame ends.</summary>
		public static void PressKey(string key) { down.Add(key.ToLowerInvariant()); }
		internal static void EndFrame() { down.Clear(); }
		public static bool GetKeyDown(string key) { return down.Contains(key.ToLowerInvariant()); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Values()
		{
			if (values == null || loadedFrom != FilePath)
			{
				loadedFrom = FilePath;
				values = File.Exists(FilePath)
					? File.ReadAllLines(FilePath).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
					: new Dictionary<string, string>();
			}
			return values;
		}
		static void Set(string key, string value)
		{
			// Every set rewrites the whole file at once, whereas Unity writes PlayerPrefs to disk
			// only on Save or when the application quits.
			Values()[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
		}
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static int GetInt(string key, int defaultValue = 0) { return Values().TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue; }
		public static void SetString(string key, string value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "") { return Values().TryGetValue(key, out var v) ? v : defaultValue; }
	}

	public class Texture : Object { }
	/// <summary>A blank placeholder named after its path; a downloaded one keeps the bytes.</summary>
	public class Texture2D : Texture
	{
		public byte[] bytes;
		public Texture2D(string name) { this.name = name; }
	}
	public class Sprite : Object { public Sprite(string name) { this.name = name; } }
	public class AudioClip : Object { public float length; public AudioClip(string name, float length = 0) { this.name = name; this.length = length; } }

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, List<Sprite>> sprites = new Dictionary<string, List<Sprite>>();
		/// <summary>Stand-in helper: the scene registers a prefab under its path.</summary>
		public static void Register(string path, Object asset) { assets[path] = asset; }
		/// <summary>Stand-in helper: the scene registers the blank sprites of a folder.</summary>
		public static void RegisterSprites(string folder, int count)
		{
			sprites[folder] = Enumerable.Range(0, count).Select(i => new Sprite(folder + "_" + i)).ToList();
		}
		public static Object Load(string path, Type type = null)
		{
			if (assets.TryGetValue(path, out var a)) return a;
			// A path no one registered gives a blank Texture2D named after it when the type is
			// absent or is a texture type, unlike Unity, which returns null for an asset it cannot
			// find.
			return type == null || type == typeof(Texture2D) || type == typeof(Texture) ? new Texture2D(path) : null;
		}
		public static T[] LoadAll<T>(string folder) where T : Object
		{
			return sprites.TryGetValue(folder, out var l) ? l.OfType<T>().ToArray() : new T[0];
		}
		public static void UnloadUnusedAssets() { }
	}

	public class AssetBundle : Object
	{
		readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		/// <summary>Stand-in helper: the scene puts a prefab in the bundle under its path.</summary>
		public void Add(string path, Object asset) { assets[path] = asset; }
		public Object Load(string path, Type type) { return assets.TryGetValue(path, out var a) ? a : null; }
		/// <summary>
		/// The body is empty, so nothing is released, whereas Unity frees the bundle's data here.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public static class Caching { public static bool ready { get { return true; } } }

	public static class Application
	{
		static string dataPath;
		/// <summary>A setting: GAME_DATA_PATH, else the folder gamedata under the working folder.</summary>
		public static string persistentDataPath
		{
			get { return dataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.GetFullPath("gamedata"); }
			set { dataPath = value; }
		}
		public static string loadedLevelName { get; internal set; }
		public static int targetFrameRate;
		public static Action<string> urlOpened = url => Debug.output("Opened URL: " + url);
		public static void LoadLevel(string name) { Engine.QueueLoad(name); }
		/// <summary>
		/// The URL only goes to urlOpened, which by default logs it, whereas Unity opens it in the
		/// browser.
		/// </summary>
		public static void OpenURL(string url) { urlOpened(url); }
	}

	public enum SleepTimeout { NeverSleep = -1 }

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout;
		public static bool showCursor;
	}
}
