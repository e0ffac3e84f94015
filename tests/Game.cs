using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the player on a fresh prefs file and sends it commands, as a user would type them.
public class Game : IDisposable
{
	public readonly List<string> Output = new List<string>();
	public readonly string Prefs = Path.GetTempFileName();

	public Game(string scene = null, string prefs = "")
	{
		File.WriteAllText(Prefs, prefs);
		Start(scene);
	}

	public Game Start(string scene)
	{
		// Hooked before Setup, so messages logged while loading land in this game's list.
		Engine.Output = Output.Add;
		Player.Setup(Prefs);
		// Static, so it would otherwise carry over from the previous game.
		HintHelper.IsHintsInGame = false;
		if (scene != null) Engine.LoadScene(scene);
		return this;
	}

	// Opens a game's level the way the level select does.
	public static Game Level(string game, int level, string prefs = "")
	{
		LevelSelectController.gameToLoad = game;
		LevelSelectController.levelToLoad = level;
		// Runs 3 seconds of frames before returning.
		return new Game(game, prefs).Run("wait 3");
	}

	public Game Run(params string[] commands)
	{
		// Player.Run's result is ignored, so commands after a quit still run frames.
		foreach (string c in commands) Player.Run(c);
		return this;
	}

	// The player's commands at world points, written as a user types them.
	public static string Click(Vector2 p) { return string.Format(CultureInfo.InvariantCulture, "click {0} {1}", p.x, p.y); }
	public static string Drag(Vector2 from, Vector2 to)
	{
		return string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", from.x, from.y, to.x, to.y);
	}

	public bool Said(string text) { return Output.Any(l => l.Contains(text)); }
	public string Scene { get { return Application.loadedLevelName; } }
	public string Pref(string key)
	{
		// Null when the key is absent. Only the first match counts.
		return File.ReadAllLines(Prefs).Where(l => l.StartsWith(key + "\t")).Select(l => l.Split('\t')[1]).FirstOrDefault();
	}
	public static GameObject Find(string name) { return GameObject.Find(name); }
	public static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }

	public void Dispose()
	{
		File.Delete(Prefs);
		// Any "exception:" line logged during the game fails the test here.
		Assert.DoesNotContain(Output, l => l.StartsWith("exception:"));
	}
}
