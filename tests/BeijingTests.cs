/*
 * Solves Beijing levels by clicking walls read from the level file's hint rows. Solution takes
 * horizontal walls ('-') from the first n + 1 rows and vertical walls ('|') from the next n rows.
 * Wall turns a wall's grid position into a click point. The tests cover a plain win, a hint-mode
 * win that earns unmistakable, the tian achievement, and a wrong loop followed by the finish.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BeijingTests
{
	static IEnumerable<string> Solution(int level)
	{
		BeijingBoard board = BeijingBoard.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(Scenes.Assets, "Beijing", "Levels", level + ".xml")));
		int n = board.rows.Count;
		// Rows 0 to n hold the n + 1 horizontal grid lines; a '-' at row j, column i is the edge
		// on line j between columns i and i + 1.
		for (int j = 0; j <= n; j++) for (int i = 0; i < n; i++) if (board.hints[j][i] == '-') yield return Wall(n, i, j, true);
		// Rows n + 1 to 2n hold the vertical walls, with n + 1 entries per cell row.
		for (int j = 0; j < n; j++) for (int i = 0; i <= n; i++) if (board.hints[n + 1 + j][i] == '|') yield return Wall(n, i, j, false);
	}

	static string Wall(int n, float i, float j, bool horizontal)
	{
		// The board spans 5.6 units whatever n is, so a cell is 1.12 units for n = 5 and 0.8 for n
		// = 7.
		float s = 1.12f * 5 / n;
		// Clicks the midpoint of the edge, measured from the top-left corner at (-2.8, 2.8). A
		// horizontal wall is offset half a cell in x, a vertical one half a cell in y.
		return Game.Click(new Vector2(-2.8f + (horizontal ? i + 0.5f : i) * s, 2.8f - (horizontal ? j : j + 0.5f) * s));
	}

	[Fact]
	public void ClosingTheLoopRoundTheTowersWinsTheLevel()
	{
		using (Game game = Game.Level("Beijing", 0))
		{
			BeijingBoard board = BeijingBoard.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(Scenes.Assets, "Beijing", "Levels", "0.xml")));
			Assert.Equal("     ", board.rows[0]);
			Assert.Equal(" --- ", board.hints[1]);
			game.Run(Solution(0).ToArray());
			game.Run("wait 4");
			Assert.Equal("LevelSelect", game.Scene);
			Assert.Equal("1", game.Pref("progress_Beijing"));
			Assert.Null(game.Pref("achievments_Beijing_unmistakable"));
		}
	}

	[Fact]
	public void TheHintTableShowsTheSolutionThatWinsWithoutAMistake()
	{
		using (Game game = Game.Level("Beijing", 2))
		{
			game.Run("click 5.5 4.5", "wait 7");
			Assert.Equal("key", Game.Find("SkipButton").GetComponent<SpriteRenderer>().sprite.name);
			// A shown hint wall has no collider, and its child animator has "visible" set.
			BeijingWall[] shown = Game.All<BeijingWall>().Where(w => w.collider2D == null && w.GetComponentInChildren<Animator>().GetBool("visible")).ToArray();
			Assert.Equal(Solution(2).Count(), shown.Length);
			// Clicks each shown wall at its own position, using a board size of 5.
			game.Run(shown.Select(w => Wall(5, w.position.x, w.position.y, w.rotation == BeijingWall.Rotation.Horizontal)).ToArray());
			game.Run("wait 4");
			Assert.Equal("LevelSelect", game.Scene);
			Assert.Equal("1", game.Pref("achievments_Beijing_unmistakable"));
		}
	}

	[Fact]
	public void TheTianPatternEarnsItsAchievement()
	{
		using (Game game = Game.Level("Beijing", 7))
		{
			game.Run(Solution(7).ToArray());
			Assert.Equal("1", game.Pref("achievments_Beijing_tian"));
		}
	}

	[Fact]
	public void AWrongLoopDoesNotWinAndAMistakeCostsTheUnmistakable()
	{
		using (Game game = Game.Level("Beijing", 15))
		{
			// The four walls around cell (0, 0) of the 7-wide board form a closed loop that does
			// not win.
			string[] square = { Wall(7, 0, 0, true), Wall(7, 0, 1, true), Wall(7, 0, 0, false), Wall(7, 1, 0, false) };
			game.Run(square);
			game.Run("wait 1");
			Assert.Equal("Beijing", game.Scene);
			// The square is clicked once more before the real solution. The earlier wrong loop
			// still costs unmistakable at the end.
			game.Run(square);
			game.Run(Solution(15).ToArray());
			game.Run("wait 6");
			Assert.Equal("Brain", game.Scene);
			Assert.Equal("1", game.Pref("achievments_Beijing_finish"));
			Assert.Null(game.Pref("achievments_Beijing_unmistakable"));
		}
	}
}
