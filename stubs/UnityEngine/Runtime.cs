// Stand-in for the Unity engine's runtime (not the engine): only what PlaneScript calls. The player
// sets Input and the platform for each frame, prints what GUI drew, and acts on LoadLevel and Quit.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 800, height = 480;
	}

	public static class Time
	{
		static readonly System.DateTime start = System.Diagnostics.Process.GetCurrentProcess().StartTime;
		public static float time => (float)(System.DateTime.Now - start).TotalSeconds;
	}

	public static class GUI
	{
		public static Color contentColor = Color.white;
		public static readonly List<string> drawn = new List<string>();
		// True for the button that this frame's click names; the click is then used up.
		public static bool Button(Rect position, string text)
		{
			drawn.Add("[" + text + "]");
			if (Input.click != text)
			{
				return false;
			}
			Input.click = null;
			return true;
		}
		public static void Label(Rect position, string text) { drawn.Add(text); }
		public static void DrawTexture(Rect position, Texture2D image) { drawn.Add(image?.name); }
	}

	public enum KeyCode { Escape }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
	}

	public static class Input
	{
		public static string click;
		public static bool escape, mouseButton0;
		public static float mouseX, mouseY;
		public static Touch[] touches = new Touch[0];
		public static bool GetKey(KeyCode key) => key == KeyCode.Escape && escape;
		public static bool GetMouseButton(int button) => button == 0 && mouseButton0;
		public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0;
	}

	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, Android, IPhonePlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static int? levelToLoad;
		public static bool quitting;
		public static void LoadLevel(int index) { levelToLoad = index; }
		public static void Quit() { quitting = true; }
	}

	// Ints kept in PlayerPrefs.txt beside the program, a "key=value" a line: read at first use,
	// written by Save.
	public static class PlayerPrefs
	{
		static readonly string file = Path.Combine(System.AppContext.BaseDirectory, "PlayerPrefs.txt");
		static readonly Dictionary<string, int> values = File.Exists(file)
			? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
			: new Dictionary<string, int>();
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static int GetInt(string key) => values.GetValueOrDefault(key);
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void Save() { File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value)); }
	}
}
