/*
 * Holds the buttons every game scene adds and builds the Marrakech scene: controller, board and
 * preview anchors and four rotating circle prefabs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// The buttons every game scene has: back, reload and the hint ("SkipButton") with its ornament.
	static void GameButtons()
	{
		Btn("common_back_btn", -5.5f, 4.5f);
		Btn("common_reload_btn", -4.3f, 4.5f);
		// HintHelper.Awake looks this object up by the name "SkipButton", so the name must stay.
		Btn("SkipButton", 5.5f, 4.5f);
		Obj("ornament").Add<HelpOrnamentController>();
	}

	static void Marrakech()
	{
		GameButtons();
		MarrakechController c = Obj("controller").Add<MarrakechController>();
		c.levels = Levels("Marrakech");
		c.completeSound = Clip("marrakech_complete");
		c.boardParent = Obj("board", -3, 2).transform;
		c.previewBoardParent = Obj("preview", 3, 4).transform;
		c.circlePrefabs = Engine.Prefab(() => "abcd".Select(letter =>
		{
			GameObject g = Obj("marrakech_circle_" + letter);
			// Each circle is tagged with its own name, marrakech_circle_a to marrakech_circle_d.
			g.tag = g.name;
			g.Sprite("Textures/Marrakech/circle_" + letter, 0.9f, 0.9f);
			// Radius 0.45 is half the 0.9 sprite.
			g.Add<CircleCollider2D>().radius = 0.45f;
			g.Add<MarrakechCircle>().rotateSound = Clip("marrakech_rotate");
			Obj("glow", 0, 0, g.transform).Add<Animator>();
			return g.transform;
		}).ToList());
	}
}
