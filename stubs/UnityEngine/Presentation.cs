// Stand-in for the engine's audio, animation, rendering, camera, GUI and text components: they keep
// the state the scripts set and read (isPlaying after Play, enabled, colours, textures, what GUI
// drew), with no sound or pixels.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop, playOnAwake;
		public AudioRolloffMode rolloffMode;
		bool playing;
		float startedAt;
		/// <summary>A clip of known length stops playing once that time has passed.</summary>
		public bool isPlaying { get { return playing && (loop || clip == null || clip.length <= 0 || Time.time < startedAt + clip.length); } }
		public void Play() { playing = true; startedAt = Time.time; }
		public void Stop() { playing = false; }
	}

	public class AudioListener : Behaviour { public static float volume = 1; }

	public class Animation : Behaviour
	{
		public string clip = "default";
		public string playing;
		public bool isPlaying { get { return playing != null; } }
		public bool Play() { playing = clip; return true; }
		public bool Play(string name) { playing = name; return true; }
	}

	public class Material
	{
		public readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetTexture(string property, Texture t) { textures[property] = t; }
		public void SetColor(string property, Color c) { colors[property] = c; }
		public Texture mainTexture { get { return textures.TryGetValue("_MainTex", out var t) ? t : null; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); } }
	}

	public class Flare : Object { }

	public class TextMesh : Component { public string text; }

	public class GUIStyle { }

	public static class GUI
	{
		/// <summary>What OnGUI drew this frame.</summary>
		public static readonly List<string> drawn = new List<string>();
		public static void Label(Rect r, string text, GUIStyle style) { drawn.Add(text); }
	}

	public static class Gizmos { public static void DrawSphere(Vector3 center, float radius) { } }
}
