/*
 * Places Paris glass pieces by dragging them from a spawner grid four wide onto board cells 0.25
 * units apart. Place turns a kind number and a level-file cell into that drag, and Board parses a
 * level file. The tests cover winning, hint-mode refusal, drops outside the board, the thrift
 * achievement and the finish.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ParisTests
{
	// Drags glass NR from its spawner so that it snaps to board cell (x + 2, y), as the level file names cells.
	static string Place(int nr, int x, int y)
	{
		// Kind n sits at column (n - 1) % 4 and row (n - 1) / 4, so kind 6 is dragged from (-5,
		// 2).
		Vector2 spawner = new Vector2(-6 + (nr - 1) % 4, 3 - (nr - 1) / 4);
		// File cell (0, 0) becomes world (2.75, 0.21).
		Vector2 cell = new Vector2(2.25f + 0.25f * (x + 2), 0.5f + 0.25f * y - 0.29f);
		return Game.Drag(spawner, cell);
	}
	static ParisBoard Board(int level)
	{
		return ParisBoard.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(Scenes.Assets, "Paris", "Levels", level + ".xml")));
	}

	[Fact]
	public void PlacingTheGlassLikeThePictureWinsTheLevel()
	{
		using (Game game = Game.Level("Paris", 5))
		{
			game.Run(Board(5).item.Select(i => Place(i.type, i.x, i.y)).ToArray());
			game.Run("wait 4");
			Assert.Equal("LevelSelect", game.Scene);
			// Finishing level 5 stores 6 completed levels.
			Assert.Equal("6", game.Pref("progress_Paris"));
		}
	}

	[Fact]
	public void FollowingTheHintsSolvesTheLevelAndAnotherGlassIsRefused()
	{
		using (Game game = Game.Level("Paris", 9))
		{
			game.Run("click 5.5 4.5", "wait 3.5");
			// A click on the picture's glass leaves it in place.
			Transform picture = Game.Find("tSingleAngle").transform;
			int pictured = picture.childCount;
			game.Run(Game.Click(picture.GetChild(0).position), "wait 0.5");
			Assert.Equal(pictured, picture.childCount);
			ParisBoard.Hints first = Board(9).hints[0];
			// nr % 20 + 1 picks the next kind, wrapping 20 to 1, so it always differs from the
			// hinted glass.
			game.Run(Place(first.nr % 20 + 1, first.x, first.y), "wait 0.5");
			Assert.Equal(0, Game.Find("singleAngle").transform.childCount);
			foreach (ParisBoard.Hints h in Board(9).hints) game.Run(Place(h.nr, h.x, h.y), "wait 1");
			game.Run("wait 4");
			Assert.Equal("LevelSelect", game.Scene);
		}
	}

	[Fact]
	public void GlassDroppedOutsideTheWedgeVanishesAndAWrongPictureDoesNotWin()
	{
		using (Game game = Game.Level("Paris", 0))
		{
			// A drag ending far below the board must leave singleAngle with no children.
			game.Run("drag -6 3 0 -4", "wait 0.5");
			Assert.Equal(0, Game.Find("singleAngle").transform.childCount);
			ParisBoard.Item item = Board(0).item[0];
			// Puts a wrong kind on the first item's cell and the right kind one cell to the right.
			// Both stay, yet the level does not win.
			game.Run(Place(item.type % 20 + 1, item.x, item.y), Place(item.type, item.x + 1, item.y), "wait 4");
			Assert.Equal(2, Game.Find("singleAngle").transform.childCount);
			Assert.Equal("Paris", game.Scene);
		}
	}

	[Fact]
	public void AllTwentyKindsOnTheBoardEarnThrift()
	{
		using (Game game = Game.Level("Paris", 15))
		{
			// Kinds 1 to 19 go to (4 + n % 8, n / 8 - 1), so n = 1 is at (5, -1), n = 8 at (4, 0)
			// and n = 19 at (7, 1), each on its own cell.
			game.Run(Enumerable.Range(1, 19).Select(n => Place(n, 4 + n % 8, n / 8 - 1)).ToArray());
			Assert.Null(game.Pref("achievments_Paris_thrift"));
			game.Run(Place(20, 12, 2));
			Assert.Equal("1", game.Pref("achievments_Paris_thrift"));
		}
	}

	[Fact]
	public void TheLastLevelEarnsTheFinishAndLeadsToTheBrain()
	{
		using (Game game = Game.Level("Paris", 15))
		{
			game.Run(Board(15).item.Select(i => Place(i.type, i.x, i.y)).ToArray());
			game.Run("wait 5");
			Assert.Equal("Brain", game.Scene);
			Assert.Equal("1", game.Pref("achievments_Paris_finish"));
		}
	}
}
