/*
 * Clicks circles on a staggered Marrakech grid. Cell shifts each row right by |0.5y - 1|, so row 2
 * is unshifted and rows 0 and 4 are shifted by a whole unit. Positions snapshots every circle, and
 * the tests compare snapshots to tell whether a click turned anything.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MarrakechTests
{
	/// <summary>
	/// Rows lie 0.85 apart going down from y = 2. For example, Cell(2, 1) clicks (-3 + 2 + 0.5,
	/// 1.15) = (-0.5, 1.15).
	/// </summary>
	static string Cell(int x, int y) { return Game.Click(new Vector2(-3 + x + Mathf.Abs(0.5f * y - 1), 2 - 0.85f * y)); }
	static Vector3[] Positions() { return Game.All<MarrakechCircle>().Select(c => c.transform.position).ToArray(); }

	[Fact]
	public void TurningTheRightCircleWinsTheLevel()
	{
		using (Game game = Game.Level("Marrakech", 0))
		{
			game.Run(Cell(2, 1), "wait 5");
			Assert.Equal("LevelSelect", game.Scene);
			Assert.Equal("1", game.Pref("progress_Marrakech"));
			Assert.Equal("1", game.Pref("achievments_Marrakech_wonder"));
		}
	}

	[Fact]
	public void FollowingTheHintsSolvesTheLevelAndOtherCirclesStayLocked()
	{
		using (Game game = Game.Level("Marrakech", 9))
		{
			game.Run("click 5.5 4.5", "wait 3.5");
			Assert.True(HintHelper.IsHintsInGame);
			Vector3[] before = Positions();
			game.Run(Cell(3, 2), "wait 1");
			Assert.Equal(before, Positions());
			// Keeps clicking the highlighted circle until the scene changes or hint mode ends.
			while (game.Scene == "Marrakech" && HintHelper.IsHintsInGame)
			{
				// Single requires exactly one circle to have fadeInOut set on each pass.
				MarrakechCircle hinted = Game.All<MarrakechCircle>().Single(c => c.GetComponentInChildren<Animator>().GetBool("fadeInOut"));
				game.Run(Game.Click(hinted.transform.position), "wait 1.5");
			}
			game.Run("wait 5");
			Assert.Equal("LevelSelect", game.Scene);
		}
	}

	[Fact]
	public void EdgeCirclesDoNotTurnAndAWrongTurnDoesNotWin()
	{
		using (Game game = Game.Level("Marrakech", 0))
		{
			Vector3[] before = Positions();
			// Clicking the corner cell must leave every position unchanged.
			game.Run(Cell(0, 0), "wait 1");
			Assert.Equal(before, Positions());
			game.Run(Cell(1, 2), "wait 5");
			Assert.Equal("Marrakech", game.Scene);
		}
	}

	[Fact]
	public void TheLastLevelEarnsTheFinishButNoWonderAfterMoreThanFourTurns()
	{
		using (Game game = Game.Level("Marrakech", 15))
		{
			// Six turns on (2, 3) plus four more make ten in all, more than four, so no wonder is
			// expected.
			for (int i = 0; i < 6; i++) game.Run(Cell(2, 3), "wait 0.5");
			game.Run(Cell(1, 3), "wait 0.5", Cell(1, 1), "wait 0.5", Cell(2, 2), "wait 0.5", Cell(1, 2), "wait 5");
			Assert.Equal("Brain", game.Scene);
			Assert.True(BrainBoard.ShowAnimation);
			Assert.Equal("1", game.Pref("achievments_Marrakech_finish"));
			Assert.Null(game.Pref("achievments_Marrakech_wonder"));
		}
	}
}
