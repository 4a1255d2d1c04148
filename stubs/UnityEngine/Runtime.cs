// A plain stand-in for the Unity engine: time, saved prefs, screen, input and the immediate-mode GUI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1;
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static int GetInt(string key) { int v; return ints.TryGetValue(key, out v) ? v : 0; }
		public static bool HasKey(string key) { return ints.ContainsKey(key); }
		public static void DeleteAll() { ints.Clear(); }
		/// <summary>
		/// Keeps int prefs only, in memory, and Save does nothing; Unity's Save writes the prefs to
		/// disk.
		/// </summary>
		public static void Save() { }
	}

	public static class Application
	{
		// Host side: set to a phone platform to take the touch branches.
		public static RuntimePlatform platform;
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// Only records the name and leaves the scene as it is, while Unity replaces the scene with
		/// the named one.
		/// </summary>
		public static void LoadLevel(string name) { loadedLevelName = name; }
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static ScreenOrientation orientation;
		/// <summary>
		/// Applies the size at once and ignores fullscreen; Unity switches the resolution only
		/// after the current frame.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random(1);
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position, deltaPosition;
	}

	// Down, up, key and touch input lasts the one frame the host set it for; the rest stays.
	public static class Input
	{
		internal static readonly HashSet<int> down = new HashSet<int>(), up = new HashSet<int>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static Vector3 acceleration;

		public static bool GetMouseButtonDown(int button) { return down.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(button); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static void SetMouseButtonDown(int button) { down.Add(button); }
		public static void SetMouseButtonUp(int button) { up.Add(button); }
		public static void SetKeyDown(KeyCode key) { keys.Add(key); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetTouches(params Touch[] frameTouches) { touches = frameTouches; }

		internal static void EndFrame() { down.Clear(); up.Clear(); keys.Clear(); touches = new Touch[0]; }
	}

	public class GUIContent
	{
		public string text;
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
		/// <summary>
		/// Gives a fixed 10 pixels per character by 20 high, whatever the font, while Unity
		/// measures the text with the style's font.
		/// </summary>
		public Vector2 CalcSize(GUIContent content) { return new Vector2(10 * content.text.Length, 20); }
	}

	// What OnGUI drew in the last frame: the kind, the rect on screen and the text or texture name.
	public struct GUIRecord
	{
		public string kind, text;
		public Rect rect;
	}

	public static class GUI
	{
		public static readonly List<GUIRecord> record = new List<GUIRecord>();
		public static Color color = new Color(1, 1, 1, 1);
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		static Vector2 offset { get { return groups.Count > 0 ? groups.Peek() : new Vector2(); } }

		static Rect Draw(string kind, Rect r, string text)
		{
			r.x += offset.x;
			r.y += offset.y;
			record.Add(new GUIRecord { kind = kind, rect = r, text = text });
			return r;
		}

		static string Name(Texture t) { return t ? t.name : null; }

		public static void Label(Rect r, string text) { Draw("Label", r, text); }
		public static void Label(Rect r, string text, GUIStyle style) { Draw("Label", r, text); }
		public static void Label(Rect r, Texture image) { Draw("Label", r, Name(image)); }
		public static void Label(Rect r, Texture image, GUIStyle style) { Draw("Label", r, Name(image)); }
		public static void Label(Rect r, GUIContent content, GUIStyle style) { Draw("Label", r, content.text); }
		public static void Box(Rect r, string text) { Draw("Box", r, text); }
		public static void DrawTexture(Rect r, Texture image) { Draw("DrawTexture", r, Name(image)); }

		// True in the frame in which the left button is released over the button.
		static bool Clicked(Rect r, string text)
		{
			r = Draw("Button", r, text);
			float mx = Input.mousePosition.x, my = Screen.height - Input.mousePosition.y;
			// Only the release is checked here; Unity's button also needs the press to have
			// started over it.
			return Input.GetMouseButtonUp(0) && mx >= r.x && mx < r.xMax && my >= r.y && my < r.yMax;
		}

		public static bool Button(Rect r, string text) { return Clicked(r, text); }
		public static bool Button(Rect r, string text, GUIStyle style) { return Clicked(r, text); }
		public static bool Button(Rect r, Texture image) { return Clicked(r, Name(image)); }
		public static bool Button(Rect r, Texture image, GUIStyle style) { return Clicked(r, Name(image)); }

		public static void BeginGroup(Rect r) { groups.Push(new Vector2(offset.x + r.x, offset.y + r.y)); }
		public static void EndGroup() { groups.Pop(); }

		internal static void Clear() { record.Clear(); groups.Clear(); color = new Color(1, 1, 1, 1); }
	}
}
