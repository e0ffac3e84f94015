/*
 * Slides Rapanui moai by dragging in 0.62-unit cells from origin (-2.5, 2.5), with y growing
 * downward. The tests cover a short press, an arrow, a wrong hole that reloads, and hint-mode
 * direction limits.
 */
using UnityEngine;
using Xunit;

public class RapanuiTests
{
	static string Slide(int col, int row, int dx, int dy)
	{
		// For example, Slide(1, 4, ...) starts at (-1.88, 0.02), where moai_a stands in level 0.
		float x = -2.5f + 0.62f * col, y = 2.5f - 0.62f * row;
		return Game.Drag(new Vector2(x, y), new Vector2(x + dx * 0.62f, y - dy * 0.62f));
	}

	[Fact]
	public void SlidingTheMoaiIntoItsHoleWinsTheLevel()
	{
		using (Game game = Game.Level("Rapanui", 0))
		{
			// A moai pressed and released short of a slide is let go: a later press elsewhere moves nothing.
			game.Run("drag -1.88 0.02 -1.88 0.2", "drag -1.88 -1.22 -1.88 -1.4", "wait 1");
			Assert.Equal(new Vector3(-1.88f, 0.02f), Game.Find("moai_a(Clone)").transform.position);
			game.Run(Slide(1, 4, 1, 0), "wait 4");
			Assert.Equal("LevelSelect", game.Scene);
			Assert.Equal("1", game.Pref("progress_Rapanui"));
		}
	}

	[Fact]
	public void AnArrowSendsTheMoaiOn()
	{
		using (Game game = Game.Level("Rapanui", 1))
		{
			game.Run(Slide(1, 2, 1, 0), "wait 4");
			Assert.Equal("LevelSelect", game.Scene);
		}
	}

	[Fact]
	public void AMoaiInTheWrongHoleReloadsTheLevel()
	{
		using (Game game = Game.Level("Rapanui", 3))
		{
			game.Run(Slide(1, 3, 1, 0), "wait 4");
			Assert.True(game.Said("sound: rapanui_wrong"));
			// Two loads of the scene mean the level was reloaded once.
			Assert.Equal(2, game.Output.FindAll(l => l == "scene: Rapanui").Count);
		}
	}

	[Fact]
	public void FollowingTheHintsSolvesTheLastLevelAndOnlyTheHintedDirectionMoves()
	{
		using (Game game = Game.Level("Rapanui", 15))
		{
			game.Run("click 5.5 4.5", "wait 4", Slide(1, 3, 1, 0), "wait 1");
			// Sliding right is not the hinted move, so moai_d stays on cell (1, 3).
			Assert.Equal(new Vector3(-2.5f + 0.62f, 2.5f - 0.62f * 3), Game.Find("moai_d(Clone)").transform.position);
			// The hinted vertical slide comes first, then a horizontal slide from the cell it
			// reaches.
			game.Run(Slide(1, 3, 0, 1), "wait 2", Slide(1, 7, 1, 0), "wait 5");
			Assert.Equal("Brain", game.Scene);
			Assert.Equal("1", game.Pref("achievments_Rapanui_finish"));
		}
	}
}
