/*
 * Pushes Monaco dice with drags of one 0.7-unit cell. Push maps cell (x, y) to world points with
 * origin (-2.7, 2.8) and y growing downward. Moves reads the remaining moves of the dice standing
 * exactly on a cell. The tests cover short presses, the hint path and hand, the unlucky reload,
 * jumping, and the last level.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MonacoTests
{
	static string Push(int x, int y, int dx, int dy)
	{
		float px = x * 0.7f - 2.7f, py = 2.8f - y * 0.7f;
		return Game.Drag(new Vector2(px, py), new Vector2(px + dx * 0.7f, py - dy * 0.7f));
	}
	static int Moves(int x, int y)
	{
		// Uses exact position equality, so the dice must be at rest on the cell; Single throws if
		// no dice is there.
		return Game.All<MonacoDice>().Single(d => d.transform.position == new Vector3(x * 0.7f - 2.7f, 2.8f - y * 0.7f)).moves;
	}

	[Fact]
	public void PushingTheDiceOntoTheGoalWinsTheLevel()
	{
		using (Game game = Game.Level("Monaco", 0))
		{
			// A dice pressed and released short of a push is let go: a later press elsewhere moves nothing.
			game.Run("drag -0.6 0 -0.4 0", "drag -2 0 -2.2 0", "wait 1");
			// Cell (3, 4) is world (-0.6, 0), where the first short drag began. Its move count of
			// 1 shows neither drag pushed it.
			Assert.Equal(1, Moves(3, 4));
			game.Run(Push(3, 4, 1, 0), "wait 3.5");
			Assert.Equal("LevelSelect", game.Scene);
			Assert.Equal("1", game.Pref("progress_Monaco"));
		}
	}

	[Fact]
	public void FollowingTheHintsSolvesTheLevelAndEarnsThreeDices()
	{
		using (Game game = Game.Level("Monaco", 1))
		{
			// A dy of -1 pushes up one row.
			game.Run("click 5.5 4.5", "wait 2.5", Push(1, 4, 0, -1), "wait 1");
			Assert.Equal(3, Moves(1, 4));
			MonacoBoard board = MonacoBoard.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(Scenes.Assets, "Monaco", "Levels", "1.xml")));
			foreach (MonacoBoard.MonacoHints h in board.hints)
			{
				// Pushes each hint's dice from its start cell to its finish cell.
				game.Run(Push(h.sx, h.sy, h.fx - h.sx, h.fy - h.sy), "wait 1");
				// After the third push the hand shows only the fourth hint: (3,4) up to (3,3).
				for (int i = 0; h == board.hints[2] && i < 6; i++)
				{
					// Sampled six times, 0.3 seconds apart, so the hand is checked across its
					// movement.
					game.Run("wait 0.3");
					Vector3 hand = Game.Find("hint_hand").transform.position;
					Assert.Equal(-0.6f, hand.x, 3);
					Assert.InRange(hand.y, -0.001f, 0.701f);
				}
			}
			Assert.Equal("1", game.Pref("achievments_Monaco_three_dices"));
			game.Run("wait 3");
			Assert.Equal("LevelSelect", game.Scene);
		}
	}

	[Fact]
	public void UsingEveryMoveWithNoGoalFilledIsUnluckyAndReloads()
	{
		using (Game game = Game.Level("Monaco", 2))
		{
			game.Run(Push(2, 4, -1, 0), "wait 4");
			Assert.Equal("1", game.Pref("achievments_Monaco_unlucky"));
			Assert.True(game.Said("sound: monaco_fail"));
			// Two loads of the scene mean the level was reloaded once.
			Assert.Equal(2, game.Output.Count(l => l == "scene: Monaco"));
			Assert.Null(game.Pref("progress_Monaco"));
		}
	}

	[Fact]
	public void YellowJumpsOverADice()
	{
		using (Game game = Game.Level("Monaco", 2))
		{
			game.Run(Push(2, 4, 1, 0), "wait 3.5");
			Assert.Equal("LevelSelect", game.Scene);
		}
	}

	[Fact]
	public void RedBlocksAndAPushMovesTheRowOntoTheLastGoal()
	{
		using (Game game = Game.Level("Monaco", 15))
		{
			game.Run(Push(2, 3, 0, -1), "wait 1");
			Assert.Equal(1, Moves(2, 3));
			game.Run(Push(2, 3, 1, 0), "wait 5");
			Assert.Equal("Brain", game.Scene);
			Assert.Equal("1", game.Pref("achievments_Monaco_finish"));
		}
	}
}
