/*
 * Reads commands from standard input one line at a time and plays them against the engine as
 * simulated mouse and key input. Every command advances the game with Engine.Step. Setup looks for
 * the assets folder by walking up from the binary's directory, points PlayerPrefs at the given
 * file, resets the engine and registers the scenes. Main runs Setup first, then loads the start
 * scene and passes each line to Run until Run returns false or input ends. Show writes the active
 * objects and the GUI labels through Engine.Log.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// Plays IQ Mission on the stand-in engine: dotnet run --project player -- [SCENE] [--prefs FILE]
public static class Player
{
	public static void Setup(string prefsPath)
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "src", "Assets"))) dir = Path.GetDirectoryName(dir);
		Scenes.Assets = Path.Combine(dir, "src", "Assets");
		Engine.ResourcesPath = Path.Combine(Scenes.Assets, "Resources");
		PlayerPrefs.Path = prefsPath;
		Engine.Reset();
		Scenes.Register();
	}

	/// <summary>
	/// Uses the invariant culture so "0.5" parses the same on any locale. Text that is not a number
	/// throws FormatException, which Main reports as a bad command.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// Runs one command; false once the game has quit or on "quit".
	public static bool Run(string line)
	{
		// Empty entries are dropped, so repeated spaces are harmless. A blank line steps nothing
		// and only reports whether the game is still running.
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return !Engine.Quit;
		switch (a[0])
		{
			case "click":
				// Press and release each get their own frame, so scripts see mouse-down and
				// mouse-up in separate Steps.
				Input.PressMouse(new Vector2(F(a[1]), F(a[2])));
				Engine.Step();
				Input.ReleaseMouse();
				Engine.Step();
				break;
			case "drag":
				Vector2 from = new Vector2(F(a[1]), F(a[2])), to = new Vector2(F(a[3]), F(a[4]));
				Input.PressMouse(from);
				Engine.Step();
				// Uses at least 10 moves, or one per 0.2 world units. A 5-unit drag gives ceil(25)
				// = 25 moves, while a 1-unit drag gives max(10, 5) = 10.
				int steps = Math.Max(10, (int)Math.Ceiling(Vector2.Distance(from, to) / 0.2f));
				for (int i = 1; i <= steps; i++)
				{
					// i runs from 1 to steps, so the last move lands exactly on 'to' before the
					// release.
					Input.MoveMouse(from + (to - from) * ((float)i / steps));
					Engine.Step();
				}
				Input.ReleaseMouse();
				Engine.Step();
				break;
			case "key":
				// Any argument is ignored; every key command presses Escape for one frame.
				Input.PressKey(KeyCode.Escape);
				Engine.Step();
				break;
			case "wait":
				// Converts seconds to whole frames, so "wait 1.5" steps Round(1.5 / FrameTime)
				// times. It stops early once the game quits, and a missing argument throws
				// IndexOutOfRangeException, which Main catches.
				for (int i = (int)Math.Round(F(a[1]) / Engine.FrameTime); i > 0 && !Engine.Quit; i--) Engine.Step();
				break;
			case "load":
				Engine.LoadScene(a[1]);
				break;
			case "show":
				Show();
				break;
			case "quit":
				// Returns false whatever Engine.Quit says, which ends Main's read loop.
				return false;
			default:
				Engine.Log("unknown command: " + line);
				break;
		}
		return !Engine.Quit;
	}

	static void Show()
	{
		// Writes one line per active object with x and y to at most two decimals. Each optional
		// part is added only when that component is present.
		foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy))
		{
			Vector3 p = g.transform.position;
			string line = string.Format(CultureInfo.InvariantCulture, "  {0} ({1:0.##}, {2:0.##})", g.name, p.x, p.y);
			SpriteRenderer r = g.GetComponent<SpriteRenderer>();
			if (r != null && r.sprite != null) line += " sprite=" + r.sprite.name;
			if (r != null) line += string.Format(CultureInfo.InvariantCulture, " alpha={0:0.##}", r.color.a);
			Animator an = g.GetComponent<Animator>();
			// An Animator is listed only when its string form is non-empty.
			if (an != null && an.ToString() != "") line += " anim=" + an;
			Button b = g.GetComponent<Button>();
			if (b != null && b.disabled) line += " disabled";
			ToggleButton t = g.GetComponent<ToggleButton>();
			if (t != null) line += " toggled=" + t.Toggled;
			Counter c = g.GetComponent<Counter>();
			if (c != null) line += " number=" + c.Number;
			Engine.Log(line);
		}
		foreach (string label in GUI.Labels) Engine.Log("  label: " + label);
	}

	public static void Main(string[] args)
	{
		string scene = "Intro", prefs = "playerprefs.txt";
		for (int i = 0; i < args.Length; i++)
		{
			// "--prefs" consumes the next argument; every other argument becomes the scene, and
			// the last one wins. A trailing "--prefs" throws IndexOutOfRangeException outside the
			// catch.
			if (args[i] == "--prefs") prefs = args[++i];
			else scene = args[i];
		}
		Setup(prefs);
		Engine.LoadScene(scene);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Only index and format errors from malformed commands are logged and skipped; any
			// other exception leaves Main.
			try { if (!Run(line)) break; }
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException) { Engine.Log("bad command: " + line); }
		}
	}
}
