/*
 * Builds every scene in code from small helpers that create named objects with sprites, colliders,
 * buttons, sounds and level files. Register first builds the Global object as a prefab, then
 * registers each scene's build action with Engine; Scene wraps each one so a GlobalInstantizer
 * holding that prefab is made before the scene's own objects. Builds run only when Engine loads a
 * scene, and Engine.LoadScene holds back Awake until the whole build has run, so scripts can look
 * up objects made after them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Each Unity scene of the game, built in code with the objects its scripts look up, bind or that a player clicks.
public static partial class Scenes
{
	/// <summary>
	/// Root folder of the game's assets; Level reads level files under it, so it must be set before
	/// a game scene loads.
	/// </summary>
	public static string Assets;
	static Transform globalPrefab;

	/// <summary>
	/// Parents first, then sets the local position, so x, y and z are relative to the parent when
	/// one is given.
	/// </summary>
	public static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null, float z = 0)
	{
		GameObject g = new GameObject(name);
		g.transform.SetParentKeepLocal(parent);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}
	public static T Add<T>(this GameObject g) where T : Component { return g.AddComponent<T>(); }
	public static SpriteRenderer Sprite(this GameObject g, string sprite, float w = 1, float h = 1)
	{
		SpriteRenderer r = g.AddComponent<SpriteRenderer>();
		r.sprite = new Sprite(sprite, w, h);
		return r;
	}
	public static BoxCollider2D Box(this GameObject g, float w, float h, float ox = 0, float oy = 0)
	{
		BoxCollider2D c = g.AddComponent<BoxCollider2D>();
		c.size = new Vector2(w, h);
		c.offset = new Vector2(ox, oy);
		return c;
	}
	public static T Btn<T>(string name, float x, float y, float w = 1, float h = 1, Transform parent = null) where T : Button
	{
		// Buttons go at z = -1 with a sprite from Textures/Common and a box of the same size.
		GameObject g = Obj(name, x, y, parent, -1);
		g.Sprite("Textures/Common/" + name, w, h);
		g.Box(w, h);
		return g.Add<T>();
	}
	public static Button Btn(string name, float x, float y, float w = 1, float h = 1) { return Btn<Button>(name, x, y, w, h); }
	public static AudioClip Clip(string name) { return new AudioClip(name); }
	public static TextAsset Level(string game, int n)
	{
		// For Levels("Paris"), n = 3 reads Assets/Paris/Levels/3.xml into a TextAsset named
		// Paris3; a missing file throws from File.ReadAllText.
		return new TextAsset(game + n, File.ReadAllText(Path.Combine(Assets, game, "Levels", n + ".xml")));
	}
	/// <summary>
	/// Always 16 levels, 0 to 15, matching the 16 buttons of LevelSelect.
	/// </summary>
	public static List<TextAsset> Levels(string game) { return Enumerable.Range(0, 16).Select(n => Level(game, n)).ToList(); }

	static void Scene(string name, Action build)
	{
		Engine.RegisterScene(name, () =>
		{
			// Made before build in every scene registered here, the empty ones included.
			Obj("GlobalInstantizer").Add<GlobalInstantizer>().globalPrefab = globalPrefab;
			build();
		});
	}

	static Transform BuildGlobal()
	{
		GameObject g = Obj("Global");
		Global global = g.Add<Global>();
		global.userDataManager = g.Add<UserDataManager>();
		global.fader = g.Add<FadeInOut>();
		global.fader.standardFadeTime = 0.5f;
		global.fader.alternateFadeTime = 0.5f;
		global.fader.blackTexture = new Texture { name = "black" };
		global.fader.whiteTexture = new Texture { name = "white" };
		AudioSource music = g.Add<AudioSource>();
		music.clip = Clip("music");
		global.musicPlayer = g.Add<MusicPlayer>();
		global.musicPlayer.audioSource = music;
		global.contentManager = g.Add<ContentManager>();
		global.achievementManager = g.Add<AchievementManager>();
		global.achievementManager.achievementSound = Clip("achievement");
		// Each public Transform field of AchievementManager gets its own popup, set into that
		// field by reflection; the field name without "Achievement" gives the object name and
		// texture, so adding such a field is enough to get a popup.
		foreach (FieldInfo f in typeof(AchievementManager).GetFields().Where(f => f.FieldType == typeof(Transform)))
		{
			string name = f.Name.Replace("Achievement", "");
			GameObject popup = Obj("achievement_" + name);
			popup.Sprite("Textures/Achievements/" + name);
			popup.Add<Animator>().OnState("show", 3, "Hide").Play("show");
			popup.Add<AchievementPopup>();
			f.SetValue(global.achievementManager, popup.transform);
		}
		return g.transform;
	}

	static UnwindingText Text(string name)
	{
		UnwindingText text = Obj(name).Add<UnwindingText>();
		text.labelStyle = new GUIStyle();
		text.imageScale = 1;
		return text;
	}

	/// <summary>
	/// The order sets each mission's x on the menu slider; each name must parse to a
	/// LevelCounter.Levels member.
	/// </summary>
	static readonly string[] missions = { "monaco", "paris", "rapanui", "antwerp", "beijing", "london", "luxor", "marrakech" };

	public static void Register()
	{
		// Global is built once, as a prefab, and handed to every scene's GlobalInstantizer.
		globalPrefab = Engine.Prefab(BuildGlobal);
		// These scenes get no objects beyond the GlobalInstantizer.
		foreach (string empty in new[] { "Achievements", "Brain", "London" }) Scene(empty, () => { });

		Scene("Intro", () => Obj("intro").Add<Animator>().OnState("intro_win8", 2, "IntroComplete").gameObject.Add<Intro>());

		Scene("Story", () =>
		{
			Btn("common_back_btn", -5.5f, 4.5f);
			Obj("story").Add<StoryController>().unwindingText = Text("text");
		});

		Scene("Menu", () =>
		{
			GameObject slider = Obj("slider", 0, 0.5f);
			slider.Add<Rigidbody2D>();
			MenuSlider menu = slider.Add<MenuSlider>();
			menu.clickSound = Clip("click");
			menu.buttons = new List<Transform>();
			for (int i = 0; i < missions.Length; i++)
			{
				// Missions are 5 apart from x = -15: monaco at -15, marrakech at 20; mission_full
				// continues at 25.
				GameObject m = Obj("mission_" + missions[i], 5 * i - 15, 0, slider.transform);
				m.Sprite("Textures/Menu/mission_" + missions[i], 4, 4);
				m.Box(4, 4);
				GameObject counter = Obj("counter_" + missions[i], 0, -1.5f, m.transform);
				counter.Add<SpriteRenderer>();
				// Case-insensitive, so "monaco" matches a member Monaco in any case; a name with
				// no member throws ArgumentException.
				counter.Add<LevelCounter>().level = (LevelCounter.Levels)Enum.Parse(typeof(LevelCounter.Levels), missions[i], true);
				menu.buttons.Add(m.transform);
			}
			GameObject full = Obj("mission_full", 25, 0, slider.transform);
			full.Box(4, 4);
			// mission_full has a collider but no sprite and is the last entry of buttons.
			menu.buttons.Add(full.transform);
			MenuController controller = Obj("controller").Add<MenuController>();
			controller.slider = menu;
			controller.clickSound = Clip("click");
			Btn("mission_goal_btn", -4, -4);
			Btn("mission_menu_btn", 4, -4);
			GameObject tutorial = Obj("TutorialContent", 0, -3);
			tutorial.Add<TutorialController>();
			Obj("tutorial_hand", 0, 0, tutorial.transform).Add<Animator>().OnState("tutorial", 3, "DestoyTutorial").Play("tutorial");
			// Child 0 is tutorial_hand, the only child made.
			tutorial.transform.GetChild(0).gameObject.Add<TutorialAnimation>();
		});

		Scene("Settings", () =>
		{
			SettingsController s = Obj("controller").Add<SettingsController>();
			s.musicButton = Btn<ToggleButton>("settings_music_btn", -2, 2);
			s.soundButton = Btn<ToggleButton>("settings_sound_btn", 2, 2);
			foreach (ToggleButton t in new[] { s.musicButton, s.soundButton })
			{
				// Sprites are named from the button, e.g. settings_music_btn_on and
				// settings_music_btn_off.
				t.onSprite = new Sprite(t.name + "_on");
				t.offSprite = new Sprite(t.name + "_off");
			}
			string[] names = { "settings_mail_btn", "settings_facebook_btn", "settings_twitter_btn", "settings_yummy_btn", "settings_achievements_btn", "settings_stars", "common_story_btn" };
			// Seven buttons from x = -4.5 to 4.5, 1.5 apart.
			for (int i = 0; i < names.Length; i++) Btn(names[i], -4.5f + 1.5f * i, -2);
			Btn("common_back_btn", -5.5f, 4.5f);
		});

		Scene("LevelSelect", () =>
		{
			LevelSelectController c = Obj("controller").Add<LevelSelectController>();
			c.unlockSound = Clip("unlock");
			c.backButton = Btn("common_back_btn", -5.5f, 4.5f);
			c.helpButton = Btn("common_help_btn", 5.5f, 4.5f);
			c.background = Obj("background", 0, 0, null, 5).Add<SpriteRenderer>();
			c.levelButtons = new List<Button>();
			for (int i = 0; i < 16; i++)
			{
				// 4 by 4 grid: columns x = -3, -1, 1, 3 and rows y = 3, 1, -1, -3; level 5 sits at
				// (-1, 1).
				Button b = Btn("level_" + i, -3 + 2 * (i % 4), 3 - 2 * (i / 4), 1.5f, 1.5f);
				// Button.clicked passes the tag, so handlers get the level index as a string.
				b.tag = i.ToString();
				// All start disabled, so clicks do nothing until something enables them.
				b.disabled = true;
				b.gameObject.Add<Animator>();
				foreach (string child in new[] { "shadow", "active", "dimness" }) Obj(child, 0, 0, b.transform).Add<SpriteRenderer>();
				c.levelButtons.Add(b);
			}
		});

		Scene("Help", () =>
		{
			GameObject g = Obj("controller");
			HelpController help = g.Add<HelpController>();
			help.unwindingText = Text("text");
			help.background = Obj("background", 0, 0, null, 5).Add<SpriteRenderer>();
			help.header = Obj("header", 0, 4, null, 4).Add<SpriteRenderer>();
			help.charactersPrefabs = Engine.Prefab(() => new[] { "antwerp", "beijing", "london", "luxor", "marrakech", "monaco", "paris", "rapanui" }
				.Select(n => { GameObject ch = Obj("character_" + n, 4, -3); ch.Sprite("Textures/Help/character_" + n); return ch.transform; }).ToList());
			Btn("common_back_btn", -5.5f, 4.5f);
			// A 12.5 by 10 box at z = 1 carries ScreenSkipper.
			Obj("skipper", 0, 0, null, 1).Box(12.5f, 10).gameObject.Add<ScreenSkipper>();
		});

		Scene("UnlockFull", () =>
		{
			UnlockFullPopup popup = Obj("unlock_full_popup", 0, 0, null, -2).Add<UnlockFullPopup>();
			popup.closeBtn = Btn("unlock_close_btn", 2, 2);
			popup.buyBtn = Btn("unlock_buy_btn", 0, -2);
		});

		// The game scenes come last, from Games.cs.
		RegisterGames();
	}

	static partial void RegisterGames();
}
