/*
 * Builds the Luxor scene: a 6 by 6 board of cells, walls on the Block layer around it with a
 * one-cell opening on the right, and prefabs for sliding blocks, the mummy and two scarabs. Block
 * colliders and sprites are offset so a block's origin is its top-left corner.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Cell size; six cells make a 4.68-unit board.
	/// </summary>
	const float LuxorCell = 0.78f;

	static Transform LuxorBlock(string name, LuxorBlock.Rotation rotation, int size, Transform hint)
	{
		GameObject g = Obj(name);
		g.layer = LayerMask.NameToLayer("Block");
		// Size in world units: a horizontal size-3 block is 2.34 by 0.78.
		float w = rotation == global::LuxorBlock.Rotation.Horizontal ? LuxorCell * size : LuxorCell;
		float h = rotation == global::LuxorBlock.Rotation.Horizontal ? LuxorCell : LuxorCell * size;
		// Offset (w/2, -h/2) puts the origin at the top-left corner, as blocksParent is placed.
		BoxCollider2D box = g.Box(w, h, w / 2, -h / 2);
		LuxorBlock block = g.Add<LuxorBlock>();
		block.rotation = rotation;
		block.m_hintPrefab = hint;
		GameObject sprite = Obj("sprite", w / 2, -h / 2, g.transform);
		sprite.Sprite("Textures/Luxor/" + name, w, h);
		sprite.Add<Animator>();
		if (name == "mummy")
		{
			// MummyBlock gets the same collider the block uses.
			g.Add<MummyBlock>().BoxColider = box;
		}
		return g.transform;
	}

	static Transform LuxorScarab(string name)
	{
		GameObject g = Obj(name);
		g.Box(LuxorCell, LuxorCell, LuxorCell / 2, -LuxorCell / 2);
		g.Add<Animator>();
		g.Sprite("Textures/Luxor/" + name, LuxorCell, LuxorCell);
		g.Add<LuxorScarab>().scarabSound = Clip("luxor_scarab");
		return g.transform;
	}

	static void Luxor()
	{
		GameButtons();
		LuxorController c = Obj("controller").Add<LuxorController>();
		c.levels = Levels("Luxor");
		c.completeSound = Clip("luxor_complete");
		// (-2.34, 2.34) is the top-left corner of the board centred on the origin.
		c.blocksParent = Obj("blocks", -3 * LuxorCell, 3 * LuxorCell).transform;
		c.winFlash = Obj("win_flash").Add<Animator>();
		// (2.34, 0.39) is the middle of the gap between the two right walls.
		Obj("right_edge", 3 * LuxorCell, LuxorCell / 2);
		float e = 3 * LuxorCell;
		// Rows are x, y, width, height. The 1-thick walls sit 0.5 outside the board edge e = 2.34,
		// so their inner faces touch it. The right side is split: y 1.9 with height 2.24 spans
		// 0.78 to 3.02, y -1.51 with height 3.02 spans -3.02 to 0, leaving the cell from 0 to 0.78
		// open.
		float[,] walls = { { 0, e + 0.5f, 8, 1 }, { 0, -e - 0.5f, 8, 1 }, { -e - 0.5f, 0, 1, 8 }, { e + 0.5f, 1.9f, 1, 2.24f }, { e + 0.5f, -1.51f, 1, 3.02f } };
		for (int i = 0; i < walls.GetLength(0); i++)
		{
			GameObject wall = Obj("wall_" + i, walls[i, 0], walls[i, 1]);
			wall.layer = LayerMask.NameToLayer("Block");
			wall.Box(walls[i, 2], walls[i, 3]);
		}
		Engine.Prefab(() =>
		{
			GameObject hintObj = Obj("luxor_hint");
			hintObj.Sprite("Textures/Luxor/hint", LuxorCell, LuxorCell);
			Transform hint = hintObj.transform;
			// All blocks share the one hint prefab.
			c.horizontalBlocksPrefabs = new List<Transform> { LuxorBlock("block_h2", global::LuxorBlock.Rotation.Horizontal, 2, hint), LuxorBlock("block_h3", global::LuxorBlock.Rotation.Horizontal, 3, hint) };
			c.verticalBlocksPrefabs = new List<Transform> { LuxorBlock("block_v2", global::LuxorBlock.Rotation.Vertical, 2, hint), LuxorBlock("block_v3", global::LuxorBlock.Rotation.Vertical, 3, hint) };
			c.mummyPrefab = LuxorBlock("mummy", global::LuxorBlock.Rotation.Horizontal, 2, hint);
			// Index 0 is the vertical scarab, 1 the horizontal.
			c.Scarab = new List<Transform> { LuxorScarab("scarab_v"), LuxorScarab("scarab_h") };
			return c;
		});
	}
}
