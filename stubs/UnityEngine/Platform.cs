// Stand-in for Unity's input, application, resources and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None, Escape }
	public enum SystemLanguage { English, Polish, Spanish, French, German, Korean, Japanese }

	public static class Input
	{
		static bool held, pressed, released;
		static GameObject target;
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		/// <summary>
		/// Only the left button (0) is ever reported, while Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		// Stand-in only: the host moves the pointer to a world point, presses, releases and presses keys.
		public static void MoveMouse(Vector2 world) { mousePosition = Camera.main.WorldToScreenPoint(world); }
		public static void PressMouse(Vector2 world) { MoveMouse(world); held = pressed = true; }
		public static void ReleaseMouse() { held = false; released = true; }
		public static void PressKey(KeyCode key) { down.Add(key); }

		internal static void Reset() { held = pressed = released = false; target = null; down.Clear(); }
		internal static void Dispatch()
		{
			if (pressed)
			{
				Vector2 p = Camera.main.ScreenToWorldPoint(mousePosition);
				Component c = Physics2D.MousePick(p);
				Rigidbody2D r = c is Collider2D ? ((Collider2D)c).attachedRigidbody : null;
				target = c ? (r ? r.gameObject : c.gameObject) : null;
				if (target) Engine.Send(target, "OnMouseDown", null);
			}
			else if (held && target) Engine.Send(target, "OnMouseDrag", null);
			if (released && target) { Engine.Send(target, "OnMouseUp", null); target = null; }
			pressed = released = false;
		}
		internal static void EndFrame() { down.Clear(); }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// Always English, whatever the machine's language, while Unity reports the system's
		/// language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static void LoadLevel(string name) { Engine.pendingScene = name; Engine.pendingAdditive = false; }
		public static void LoadLevelAdditive(string name) { Engine.pendingScene = name; Engine.pendingAdditive = true; }
		public static void Quit() { PlayerPrefs.Save(); Engine.Quit = true; Engine.Log("quit"); }
		/// <summary>
		/// Only logs the address, while Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Engine.Log("url: " + url); }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(Sprite)) return new Sprite(path) as T;
			if (typeof(T) == typeof(Texture)) return new Texture { name = path } as T;
			if (typeof(T) == typeof(TextAsset))
			{
				string dir = Path.Combine(Engine.ResourcesPath, Path.GetDirectoryName(path));
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
				return file == null ? null : new TextAsset(path, File.ReadAllText(file)) as T;
			}
			return null;
		}
	}

	// Kept in a file (PlayerPrefs.Path), one "key<TAB>value" a line.
	public static class PlayerPrefs
	{
		public static string Path = "playerprefs.txt";
		static Dictionary<string, string> values;
		static Dictionary<string, string> Values { get { if (values == null) Load(); return values; } }

		internal static void Load()
		{
			values = new Dictionary<string, string>();
			if (File.Exists(Path))
				foreach (string line in File.ReadAllLines(Path).Where(l => l.Contains('\t')))
					values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
		}
		public static void Save() { File.WriteAllLines(Path, Values.Select(p => p.Key + "\t" + p.Value)); }
		public static int GetInt(string key, int defaultValue = 0) { string v; return Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static float GetFloat(string key, float defaultValue = 0)
		{
			string v; return Values.TryGetValue(key, out v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
	}
}
