/*
 * Plays Luxor sliding-block levels by dragging blocks chosen by their top-left cell. Move finds
 * the block at that cell and drags from its sprite centre by step cells of 0.78 units: right for
 * horizontal blocks, down for vertical ones. Move reads live objects when its argument is built.
 * The tests cover a win, the hint-mode lock, stopping and snapping, the osiris achievement, and
 * scarabs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LuxorTests
{
	// Drags the block whose top-left cell is (x, y) by STEP cells along its axis.
	static string Move(int x, int y, int step)
	{
		// Single throws when no block, or more than one, has that top-left cell.
		LuxorBlock block = Game.All<LuxorBlock>().Single(b => b.x == x && b.y == y);
		Bounds b2 = block.GetComponentInChildren<SpriteRenderer>().bounds;
		// A positive step moves right or down; y is negated because world y grows upward.
		Vector3 to = b2.center + (block.rotation == LuxorBlock.Rotation.Horizontal ? new Vector3(step * 0.78f, 0) : new Vector3(0, -step * 0.78f));
		return Game.Drag(b2.center, to);
	}

	[Fact]
	public void DraggingTheMummyOutWinsTheLevel()
	{
		using (Game game = Game.Level("Luxor", 0))
		{
			game.Run(Move(2, 2, 4), "wait 3");
			Assert.Equal("LevelSelect", game.Scene);
			Assert.Equal("1", game.Pref("progress_Luxor"));
		}
	}

	[Fact]
	public void FollowingTheHintsSolvesTheLastLevelAndOnlyTheHintedBlockMoves()
	{
		using (Game game = Game.Level("Luxor", 15))
		{
			game.Run("click 5.5 4.5", "wait 3.5");
			LuxorBoard board = LuxorBoard.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(Scenes.Assets, "Luxor", "Levels", "15.xml")));
			// Picks any block whose cell differs from the first hint's cell.
			LuxorBlock other = Game.All<LuxorBlock>().First(b => b.x != board.hints[0].x || b.y != board.hints[0].y);
			Vector3 before = other.transform.position;
			game.Run(Move(other.x, other.y, 1), "wait 1");
			// The block the hint does not name must not move.
			Assert.Equal(before, other.transform.position);
			foreach (LuxorBoard.LuxorHints hint in board.hints) game.Run(Move(hint.x, hint.y, hint.step), "wait 1.5");
			game.Run("wait 4");
			Assert.Equal("Brain", game.Scene);
			Assert.Equal("1", game.Pref("achievments_Luxor_finish"));
			Assert.False(HintHelper.IsHintsInGame);
		}
	}

	[Fact]
	public void ABlockStopsAtTheNextBlockAndSnapsToTheGrid()
	{
		using (Game game = Game.Level("Luxor", 0))
		{
			// Both Move strings are built before Run executes, so each finds its block where it
			// stood before either drag.
			game.Run(Move(2, 2, -2), "wait 1", Move(1, 2, -5), "wait 1");
			Assert.Equal("Luxor", game.Scene);
			Assert.Equal(new[] { 2, 2 }, Game.All<MummyBlock>().Select(m => m.GetComponent<LuxorBlock>()).Select(b => new[] { b.x, b.y }).Single());
			LuxorBlock d = Game.All<LuxorBlock>().Single(b => b.x == 1 && b.y == 0);
			// Column 1 sits one 0.78 step right of column 0's x of -2.34, at z = -1.
			Assert.Equal(new Vector3(-2.34f + 0.78f, 2.34f, -1), d.transform.position);
		}
	}

	[Fact]
	public void MovingThreeOfTheFourBlocksAndTheMummyEarnsOsiris()
	{
		using (Game game = Game.Level("Luxor", 0))
		{
			// All three Moves are resolved before the first drag runs, so their cells refer to the
			// starting layout.
			game.Run(Move(0, 0, 1), "wait 1", Move(1, 2, -2), "wait 1", Move(0, 3, 1), "wait 1");
			Assert.Null(game.Pref("achievments_Luxor_osiris"));
			game.Run(Move(2, 2, 1), "wait 1");
			Assert.Equal("1", game.Pref("achievments_Luxor_osiris"));
		}
	}

	[Fact]
	public void TheFifthScarabFoundEarnsTheScarabAchievement()
	{
		// Four scarabs are already marked found, so the one clicked here is the fifth.
		string found = string.Concat(new[] { 1, 5, 11, 14 }.Select(n => "achievments_Luxor_scarab_" + n + "\t1\n"));
		using (Game game = Game.Level("Luxor", 0, found))
		{
			LuxorScarab scarab = Game.All<LuxorScarab>().Single();
			Vector3 c = scarab.GetComponent<SpriteRenderer>().bounds.center;
			// Clicks half a cell (0.39 = 0.78 / 2) right of and below the scarab sprite's centre.
			game.Run(Game.Click(new Vector2(c.x + 0.39f, c.y - 0.39f)), "wait 0.5");
			Assert.Equal("1", game.Pref("achievments_Luxor_scarab_0"));
			Assert.Equal("1", game.Pref("achievments_Luxor_scarab"));
			game.Start("Luxor").Run("wait 3");
			// After a reload, the scarab found here no longer appears.
			Assert.Empty(Game.All<LuxorScarab>());
		}
	}
}
