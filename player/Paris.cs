/*
 * Builds the Paris scene: a board at quarter scale with a wedge trigger, a small preview board, a
 * finish glow and 20 glass spawners in a four-column grid, each handing the shared glass prefab to
 * the board's singleAngle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	const float ParisGlassSize = 0.14f;
	/// <summary>
	/// 0.14 × 7.14 ≈ 1, so a glass at this scale shows at about one unit.
	/// </summary>
	const float ParisScale = 7.14f;

	static void Paris()
	{
		GameButtons();
		ParisController c = Obj("Controller").Add<ParisController>();
		c.levels = Levels("Paris");
		c.completeSound = Clip("paris_complete");
		c.Sprites = Enumerable.Range(1, 20).Select(n => new Sprite("Textures/Paris/glass_" + n, ParisGlassSize, ParisGlassSize)).ToList();
		c.board = Obj("board", 2.25f, 0.5f);
		c.board.transform.localScale = Vector3.one * 0.25f;
		c.board.Add<Animator>();
		c.singleAngle = Obj("singleAngle", 0, 0, c.board.transform);
		GameObject wedge = Obj("wedge", 0, 0, c.board.transform);
		// Sizes are in board-local units; at scale 0.25 the trigger is 3.5 by 4 in world units,
		// offset 2.25 right of the board.
		wedge.Box(14, 16, 9, 0).isTrigger = true;
		c.tBoard = Obj("tBoard", -4.5f, -3);
		c.tBoard.transform.localScale = Vector3.one * 0.08f;
		c.tSingleAngle = Obj("tSingleAngle", 0, 0, c.tBoard.transform);
		c.tMirroredAngles = new List<GameObject>();
		// Same position as the board.
		c.finishGlow = Obj("finishGlow", 2.25f, 0.5f);
		c.finishGlow.Add<Animator>();
		c.glass = Engine.Prefab(() =>
		{
			GameObject glass = Obj("glass");
			glass.Add<SpriteRenderer>();
			glass.Box(ParisGlassSize, ParisGlassSize);
			glass.Add<Rigidbody2D>();
			ParisGlass script = glass.Add<ParisGlass>();
			script.audioTake = Clip("paris_take");
			script.audioDrop = Clip("paris_drop");
			script.subGlass = new List<ParisGlass>();
			return glass;
		});
		for (int n = 1; n <= 20; n++)
		{
			// Four per row from x = -6, rows going down from y = 3: n = 1 is at (-6, 3), n = 5 at
			// (-6, 2), n = 20 at (-3, -1).
			GameObject g = Obj("paris_game_glass_Spawner_" + n, -6 + (n - 1) % 4, 3 - (n - 1) / 4);
			g.transform.localScale = Vector3.one * ParisScale;
			// Spawner n shows Sprites[n - 1], the texture glass_n.
			g.Add<SpriteRenderer>().sprite = c.Sprites[n - 1];
			g.Box(ParisGlassSize, ParisGlassSize);
			ParisGlassSpawner spawner = g.Add<ParisGlassSpawner>();
			spawner.blockPrefab = c.glass.transform;
			spawner.ParentTransform = c.singleAngle.transform;
			spawner.spawnScale = ParisScale;
		}
	}
}
