/*
 * Plays Antwerp levels through player commands, deriving the moves from the level files. hinted
 * maps a block type plus rotation to the cell offsets it covers. Place turns one hint into a drag
 * from that type's spawner, with rotation clicks first when needed, and Solve chains Place over a
 * board's hints in file order. The tests check winning, the locked spawner in hint mode, blocks
 * dropped off the board, wrong boards and achievements.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class AntwerpTests
{
	// The cells a hint covers, from the hint's cell, as ShowHint's offsets place it.
	static readonly Dictionary<string, int[]> hinted = new Dictionary<string, int[]>
	{
		{ "a0", new[] { 0, 0, 0, 1, 1, 1 } }, { "a90", new[] { -1, 1, 0, 1, 0, 0 } }, { "a180", new[] { 1, 1, 1, 0, 0, 0 } }, { "a270", new[] { 1, 0, 0, 0, 0, 1 } },
		{ "b0", new[] { 0, 0, 1, 0, 2, 0 } }, { "b90", new[] { 0, 0, 0, 1, 0, 2 } }, { "c0", new[] { 0, 0, 1, 0 } }, { "c90", new[] { 0, 0, 0, 1 } },
	};
	static readonly Dictionary<string, float> spawnerY = new Dictionary<string, float> { { "a", 2.4f }, { "b", 0 }, { "c", -2.4f } };

	/// <summary>
	/// Maps cell coordinates to world points with 1.2 units per cell, x growing right from -4 and y
	/// growing down from 2.4. For example, Corner(2.5, 0.5) = (-1, 1.8), the centre of cell (2, 0).
	/// </summary>
	static Vector2 Corner(float i, float j) { return new Vector2(-4 + 1.2f * i, 2.4f - 1.2f * j); }

	// Takes a block of TYPE, turns it ROT degrees and puts it on the cells that hint (x, y, type, rot) shows.
	static string[] Place(int x, int y, string type, int rot)
	{
		int[] c = hinted[type + rot];
		// Adds the smallest x and y offsets to the hint cell, giving the top-left of the covered
		// cells. For a90 at (2, 1) the x offsets are {-1, 0, 0} and the y offsets {1, 1, 0}, so
		// minX = 1 and minY = 1.
		int minX = x + Enumerable.Range(0, c.Length / 2).Min(k => c[2 * k]), minY = y + Enumerable.Range(0, c.Length / 2).Min(k => c[2 * k + 1]);
		Vector2 spawner = new Vector2(3, spawnerY[type]);
		// An unrotated block is dragged straight from the spawner onto the top-left corner of its
		// area.
		if (rot == 0) return new[] { Game.Drag(spawner, Corner(minX, minY)), "wait 0.5" };
		// A rotated block is first dropped at cell (0, 0), then clicked once per 90 degrees, and
		// finally dragged to its target.
		List<string> commands = new List<string> { Game.Drag(spawner, Corner(0, 0)), "wait 0.2" };
		string[] firstCells = { "0.5 0.5", "0.5 1.5", "1.5 1.5", "1.5 0.5" };
		for (int k = 0; k < rot / 90; k++)
		{
			// For type a each turn clicks the next entry of firstCells in order; other types
			// always click (0.5, 0.5).
			float[] f = firstCells[type == "a" ? k : 0].Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			commands.Add(Game.Click(Corner(f[0], f[1])));
		}
		float[] last = firstCells[type == "a" ? rot / 90 : 0].Split(' ').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
		// The last drag grabs the block at a cell of its own and releases at the same offset from
		// the target's top-left, so the block shifts by (minX, minY) cells.
		commands.Add(Game.Drag(Corner(last[0], last[1]), Corner(minX + last[0], minY + last[1])));
		commands.Add("wait 0.5");
		return commands.ToArray();
	}

	static AntwerpBoard Board(int level)
	{
		return AntwerpBoard.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(Scenes.Assets, "Antwerp", "Levels", level + ".xml")));
	}
	static string[] Solve(int level) { return Board(level).hints.SelectMany(h => Place(h.x, h.y, h.type, h.rot)).ToArray(); }

	[Fact]
	public void PuttingTheBlocksOnTheBoardWinsTheLevel()
	{
		using (Game game = Game.Level("Antwerp", 0))
		{
			// The commands for every hint are run back to back before any extra wait.
			game.Run(Solve(0));
			game.Run("wait 3");
			Assert.Equal("LevelSelect", game.Scene);
			// The pref holds a count of completed levels, so finishing level 0 stores 1.
			Assert.Equal("1", game.Pref("progress_Antwerp"));
		}
	}

	[Fact]
	public void FollowingTheHintsSolvesTheLevelAndOtherSpawnersStayLocked()
	{
		using (Game game = Game.Level("Antwerp", 11))
		{
			// The click at (5.5, 4.5) turns hints on, as the assertion after it checks.
			game.Run("click 5.5 4.5", "wait 3");
			Assert.True(HintHelper.IsHintsInGame);
			int blocks = Game.All<AntwerpBlock>().Length;
			// Drags from the middle spawner at (3, 0) while hints are on. The block count must
			// stay the same, meaning no block was spawned.
			game.Run(Game.Drag(new Vector2(3, 0), Corner(0, 0)), "wait 0.5");
			Assert.Equal(blocks, Game.All<AntwerpBlock>().Length);
			game.Run(Solve(11));
			game.Run("wait 3");
			Assert.Equal("LevelSelect", game.Scene);
			Assert.False(HintHelper.IsHintsInGame);
		}
	}

	[Fact]
	public void ABlockDroppedOffTheBoardFliesBackAndWrongBoardsDoNotWin()
	{
		using (Game game = Game.Level("Antwerp", 1))
		{
			Counter counter = Game.Find("counter_c").GetComponent<Counter>();
			// Drops a block from the lower spawner below the board; counter_c must stay at 7 and
			// no block may remain.
			game.Run(Game.Drag(new Vector2(3, -2.4f), new Vector2(2, -4)), "wait 1");
			Assert.Equal(7, counter.Number);
			Assert.Empty(Game.All<AntwerpBlock>());
			// Seven blocks onto the same corner use up all of counter_c, yet the scene stays on
			// Antwerp.
			for (int i = 0; i < 7; i++) game.Run(Game.Drag(new Vector2(3, -2.4f), Corner(0, 0)), "wait 0.3");
			game.Run("wait 3");
			Assert.Equal(0, counter.Number);
			Assert.Equal("Antwerp", game.Scene);
		}
		// The heart gem's collider only takes clicks: hearts left showing beside '1' gems do not win.
		using (Game game = Game.Level("Antwerp", 6, "progress_Antwerp\t16\nachievments_Antwerp_finish\t1\n"))
		{
			// Each Place runs twice: two a blocks at (2, 1) and two b blocks at (0, 2).
			game.Run(new[] { Place(2, 1, "a", 0), Place(2, 1, "a", 0), Place(0, 2, "b", 0), Place(0, 2, "b", 0) }.SelectMany(c => c).ToArray());
			game.Run("wait 3");
			Assert.Equal("Antwerp", game.Scene);
		}
		// A covered '2' before the '2' gems left showing does not win either.
		using (Game game = Game.Level("Antwerp", 8, "progress_Antwerp\t8\n"))
		{
			game.Run(new[] { Place(0, 0, "b", 90), Place(2, 2, "c", 0), Place(2, 3, "c", 0), Place(3, 0, "c", 90), Place(0, 0, "a", 0), Place(1, 0, "a", 0) }
				.SelectMany(c => c).ToArray());
			game.Run("wait 3");
			Assert.Equal("Antwerp", game.Scene);
			// The level-8 gem pref stays unset because the board did not win.
			Assert.Null(game.Pref("settings_Antwerp_cut_8_antwerp_gem_2"));
		}
	}

	[Fact]
	public void SolvingALevelBothWaysEarnsTheCut()
	{
		using (Game game = Game.Level("Antwerp", 1))
		{
			game.Run(Solve(1));
			// The achievement needs a second, different solution, so it is still unset after the
			// first solve.
			Assert.Null(game.Pref("achievments_Antwerp_cut"));
			game.Run("wait 3");
			// Setting levelToLoad before Start reloads level 1 rather than the next level.
			LevelSelectController.levelToLoad = 1;
			game.Start("Antwerp").Run("wait 3");
			// The second solve uses every hint but the first, plus a c block at (0, 0).
			game.Run(Board(1).hints.Skip(1).SelectMany(h => Place(h.x, h.y, h.type, h.rot)).Concat(Place(0, 0, "c", 0)).ToArray());
			Assert.Equal("1", game.Pref("achievments_Antwerp_cut"));
		}
	}

	[Fact]
	public void AfterTheFinishTheHardLevelHidesAHeartGem()
	{
		using (Game game = Game.Level("Antwerp", 6, "achievments_Antwerp_finish\t1\n"))
		{
			// With finish already earned, a click on the centre of cell (2, 0) earns the heart.
			game.Run(Game.Click(Corner(2.5f, 0.5f)));
			Assert.Equal("1", game.Pref("achievments_Antwerp_heart"));
		}
	}

	[Fact]
	public void TheLastLevelEarnsTheFinishAndLeadsToTheBrain()
	{
		using (Game game = Game.Level("Antwerp", 15))
		{
			game.Run(Solve(15));
			game.Run("wait 4");
			Assert.Equal("Brain", game.Scene);
			Assert.Equal("1", game.Pref("achievments_Antwerp_finish"));
		}
	}
}
