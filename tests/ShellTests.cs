/*
 * Tests the scenes around the puzzles: intro, story, menu, settings, level select, help, popups,
 * achievements and progress. Each test clicks fixed world points and reads the scene, prefs,
 * logged output or static state. Every Game starts on a fresh prefs file. Calling Start again
 * re-runs Setup on that same file, which is how the tests check that settings and progress
 * persist.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShellTests
{
	[Fact]
	public void FirstRunShowsTheStoryThenTheMenuAndLaterRunsSkipIt()
	{
		using (Game game = new Game("Intro"))
		{
			// The first run goes from Intro to Story.
			game.Run("wait 4");
			Assert.Equal("Story", game.Scene);
			Assert.Contains("seven cities", GUI.Labels.Single());
			game.Run("click -5.5 4.5", "wait 1.5");
			Assert.Equal("Menu", game.Scene);
			// A second start from Intro on the same prefs skips Story, so the first run must have
			// recorded it.
			game.Start("Intro").Run("wait 4");
			Assert.Equal("Menu", game.Scene);
		}
	}

	[Fact]
	public void MenuSlidesWrapsAroundAndKeepsItsPosition()
	{
		using (Game game = new Game("Menu"))
		{
			// Two leftward drags of 5 units each push the strip past -10.
			game.Run("wait 1", "drag 0 0.5 -5 0.5", "drag 0 0.5 -5 0.5", "wait 2");
			float x = Game.Find("slider").transform.position.x;
			Assert.True(x < -10);
			Assert.Equal(8, Game.Find("slider").transform.childCount);
			Assert.True(Game.Find("mission_monaco").transform.position.x > 5, "the first mission wrapped to the right end");
			// Escape in the menu sets Engine.Quit.
			game.Run("key escape", "wait 1");
			Assert.True(Engine.Quit);
			game.Start("Menu").Run("wait 1");
			// C# % keeps the sign, so for example -12 % 40 = -12. The restored position equals x
			// unless the strip had slid past -40.
			Assert.Equal(x % 40, Game.Find("slider").transform.position.x, 3);
		}
	}

	[Fact]
	public void TappingAMissionOpensItsLevelSelectWithProgressUnlocked()
	{
		using (Game game = new Game("Menu", "progress_Beijing\t2\n"))
		{
			game.Run("wait 1");
			// The counter reads progress_Beijing from prefs.
			Assert.Equal(2, Game.Find("counter_beijing").GetComponent<LevelCounter>().Number);
			Assert.Null(Game.Find("mission_full"));
			// A tap whose start the strip slides away from finds no mission and stays in the menu.
			game.Run("drag 3.05 0.5 3.2 0.5", "wait 1.5");
			Assert.Equal("Menu", game.Scene);
			game.Run("click 5 0.5", "wait 1.5");
			Assert.Equal("LevelSelect", game.Scene);
			Assert.Equal("Beijing", LevelSelectController.gameToLoad);
			// A progress of 2 leaves levels 0 to 2 enabled and the other 13 disabled.
			bool[] open = Enumerable.Range(0, 16).Select(i => !Game.Find("level_" + i).GetComponent<Button>().disabled).ToArray();
			Assert.Equal(new[] { true, true, true }, open.Take(3));
			Assert.DoesNotContain(true, open.Skip(3));
			// Opening an unlocked level loads that game's scene.
			game.Run("click -1 3", "wait 1.5");
			Assert.Equal("Beijing", game.Scene);
		}
	}

	[Fact]
	public void MenuButtonsLeadToTheGoalAndTheSettings()
	{
		using (Game game = new Game("Menu"))
		{
			game.Run("wait 1", "click -4 -4", "wait 1.5");
			Assert.Equal("Brain", game.Scene);
			game.Start("Menu").Run("wait 1", "click 4 -4", "wait 1.5");
			Assert.Equal("Settings", game.Scene);
		}
	}

	[Fact]
	public void SettingsTogglesPersistAndButtonsGoWhereTheySay()
	{
		using (Game game = new Game("Settings"))
		{
			// Clicks both toggles; music's stop is logged, and both are checked as off after the
			// restart below.
			game.Run("wait 1", "click -2 2", "click 2 2", "wait 1");
			Assert.False(Game.Find("settings_music_btn").GetComponent<ToggleButton>().Toggled);
			Assert.True(game.Said("sound stopped: music"));
			// Each of the four buttons logs a url line.
			foreach (string x in new[] { "-4.5", "-3", "-1.5", "0" }) game.Run("click " + x + " -2");
			Assert.True(game.Said("url: mailto:support@brilarel.example"));
			Assert.True(game.Said("url: http://www.facebook.com/IQMission"));
			Assert.True(game.Said("url: https://twitter.com/search?q=%23IQMission"));
			Assert.True(game.Said("url: http://www.brilarel.example"));
			// The toggle states come back from prefs after a restart.
			game.Start("Settings").Run("wait 1");
			Assert.False(Game.Find("settings_music_btn").GetComponent<ToggleButton>().Toggled);
			Assert.False(Game.Find("settings_sound_btn").GetComponent<ToggleButton>().Toggled);
			game.Run("click 1.5 -2", "wait 1.5");
			Assert.Equal("Achievements", game.Scene);
			game.Start("Settings").Run("wait 1", "click 4.5 -2", "wait 1.5");
			Assert.Equal("Story", game.Scene);
			// Story opened from Settings returns to Settings through the corner button, and
			// Settings returns to Menu the same way.
			game.Run("wait 1", "click -5.5 4.5", "wait 1.5");
			Assert.Equal("Settings", game.Scene);
			game.Run("click -5.5 4.5", "wait 1.5");
			Assert.Equal("Menu", game.Scene);
		}
	}

	[Fact]
	public void LevelZeroGoesThroughHelpAndTheHelpButtonComesBack()
	{
		using (Game game = new Game())
		{
			LevelSelectController.gameToLoad = "Luxor";
			// For Luxor, the level at (-3, 3) opens Help first, and clicking Help continues into
			// the game.
			game.Start("LevelSelect").Run("wait 1", "click -3 3", "wait 1.5");
			Assert.Equal("Help", game.Scene);
			Assert.Contains("mummy", GUI.Labels.Single());
			Assert.NotNull(Game.Find("character_luxor(Clone)"));
			game.Run("click 0 0", "wait 1.5");
			Assert.Equal("Luxor", game.Scene);
			// From level select, (5.5, 4.5) and then the corner (-5.5, 4.5) end back in
			// LevelSelect.
			game.Start("LevelSelect").Run("wait 1", "click 5.5 4.5", "wait 1.5", "click -5.5 4.5", "wait 1.5");
			Assert.Equal("LevelSelect", game.Scene);
		}
	}

	[Fact]
	public void TheUnlockFullPopupLocksBackUntilItCloses()
	{
		using (Game game = new Game("LevelSelect"))
		{
			game.Run("wait 1");
			// Adds the popup on top of LevelSelect; while it shows, the back button is disabled.
			Application.LoadLevelAdditive("UnlockFull");
			game.Run("wait 0.2");
			Assert.True(Game.Find("common_back_btn").GetComponent<Button>().disabled);
			// Clicking (0, -2) closes the popup and enables the back button again.
			game.Run("click 0 -2", "wait 0.2");
			Assert.Null(Game.Find("unlock_full_popup"));
			Assert.False(Game.Find("common_back_btn").GetComponent<Button>().disabled);
			Assert.Equal("LevelSelect", game.Scene);
		}
	}

	[Fact]
	public void ADisabledButtonRaisesNothing()
	{
		using (Game game = new Game("LevelSelect"))
		{
			// With fresh prefs, the button at (1, 3) is disabled, so clicking it changes no scene.
			game.Run("wait 1", "click 1 3", "wait 1.5");
			Assert.Equal("LevelSelect", game.Scene);
		}
	}

	[Fact]
	public void AnAchievementIsEarnedOnceAndItsPopupHidesItself()
	{
		using (Game game = new Game("Menu"))
		{
			game.Run("wait 1");
			Global.instance.achievementManager.Earn("Paris_thrift");
			// A second Earn for the same key adds no second popup.
			Global.instance.achievementManager.Earn("Paris_thrift");
			game.Run("wait 0.1");
			Assert.Single(Game.All<AchievementPopup>());
			Assert.Equal("1", game.Pref("achievments_Paris_thrift"));
			game.Run("wait 3");
			Assert.Empty(Game.All<AchievementPopup>());
		}
	}

	[Fact]
	public void CompletingALevelUnlocksTheNextAndTheLastCountsTheGameOnce()
	{
		using (Game game = new Game("Menu"))
		{
			LevelSelectController.gameToLoad = "Paris";
			LevelSelectController.levelToLoad = 4;
			LevelSelectController.playUnlockAnimation = false;
			UserDataManager data = Global.instance.userDataManager;
			// SetLevelCompleted uses gameToLoad and levelToLoad. Completing level 4 gives 5
			// completed levels and sets playUnlockAnimation.
			data.SetLevelCompleted();
			Assert.Equal(5, data.GetCompletedLevels("Paris"));
			Assert.True(LevelSelectController.playUnlockAnimation);
			LevelSelectController.levelToLoad = 2;
			// Replaying an earlier level leaves the count at 5.
			data.SetLevelCompleted();
			Assert.Equal(5, data.GetCompletedLevels("Paris"));
			LevelSelectController.levelToLoad = 15;
			data.SetLevelCompleted();
			// Completing the last level twice gives 16 levels but counts the game once.
			data.SetLevelCompleted();
			Assert.Equal(16, data.GetCompletedLevels("Paris"));
			Assert.Equal(1, data.GetCompletedGames());
		}
	}

	[Theory]
	[InlineData("Antwerp"), InlineData("Beijing"), InlineData("Luxor"), InlineData("Marrakech"), InlineData("Monaco"), InlineData("Paris"), InlineData("Rapanui")]
	public void TheHintButtonReloadsWithHintsAndReloadAndBackTurnThemOff(string name)
	{
		using (Game game = Game.Level(name, 1))
		{
			// In every game the ornament sits at the same offset from the skip button.
			Assert.True(Game.Find("ornament").transform.position == Game.Find("SkipButton").transform.position + new Vector3(0.11904f, -1));
			game.Run("click 5.5 4.5", "wait 1.5");
			Assert.True(HintHelper.IsHintsInGame);
			game.Run("click -4.3 4.5", "wait 1.5");
			Assert.False(HintHelper.IsHintsInGame);
			// Three loads: the first opening, the hint reload, and the reload that turns hints
			// off.
			Assert.Equal(3, game.Output.Count(l => l == "scene: " + name));
			// Hints on, then the back corner: hint mode ends and the scene returns to LevelSelect.
			game.Run("click 5.5 4.5", "wait 1.5", "click -5.5 4.5", "wait 1.5");
			Assert.False(HintHelper.IsHintsInGame);
			Assert.Equal("LevelSelect", game.Scene);
		}
	}
}
