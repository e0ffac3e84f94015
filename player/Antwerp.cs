/*
 * Builds the Antwerp scene: three spawners of blocks, the controller with its level files and
 * sounds, and nine gem prefabs. antwerpShapes drives both a block's per-rotation colliders and
 * sprites and its spawner's big-hint points, so a shape change reaches both. Blocks and gems are
 * made inside Engine.Prefab, so they run no scripts and are not found in the scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Side of one grid cell in world units; block sprites, colliders and hint points are all
	/// multiples of it.
	/// </summary>
	const float AntwerpCell = 1.2f;

	// The cells each rotation of a block covers, right and down from its hook (its top-left corner).
	static readonly Dictionary<string, int[][][]> antwerpShapes = new Dictionary<string, int[][][]>
	{
		{ "a", new[] { new[] { new[] { 0, 0 }, new[] { 0, 1 }, new[] { 1, 1 } }, new[] { new[] { 0, 1 }, new[] { 1, 1 }, new[] { 1, 0 } },
			new[] { new[] { 1, 1 }, new[] { 1, 0 }, new[] { 0, 0 } }, new[] { new[] { 1, 0 }, new[] { 0, 0 }, new[] { 0, 1 } } } },
		{ "b", new[] { new[] { new[] { 0, 0 }, new[] { 1, 0 }, new[] { 2, 0 } }, new[] { new[] { 0, 0 }, new[] { 0, 1 }, new[] { 0, 2 } } } },
		{ "c", new[] { new[] { new[] { 0, 0 }, new[] { 1, 0 } }, new[] { new[] { 0, 0 }, new[] { 0, 1 } } } },
	};

	static Transform AntwerpBlock(string type)
	{
		GameObject g = Obj("block_" + type);
		g.Add<Rigidbody2D>();
		AntwerpBlock block = g.Add<AntwerpBlock>();
		block.clickSound = Clip("antwerp_block");
		block.hook = Obj("hook", 0, 0, g.transform).transform;
		block.elements = new List<SpriteRenderer>();
		// An unknown type throws KeyNotFoundException from the dictionary indexer.
		int[][][] shapes = antwerpShapes[type];
		for (int k = 0; k < shapes.Length; k++)
		{
			// Bounding box of this rotation in cells: rotation 0 of "a", cells (0,0), (0,1),
			// (1,1), gives w = 2 and h = 2.
			float w = shapes[k].Max(c => c[0]) + 1, h = shapes[k].Max(c => c[1]) + 1;
			// The rotation child sits at the centre of that box, right and down (negative y) from
			// the hook: for w = h = 2 that is (1.2, -1.2).
			GameObject element = Obj("rotation_" + k * 90, w * AntwerpCell / 2, -h * AntwerpCell / 2, g.transform);
			// elements[k] is the sprite of rotation k*90, in the order of antwerpShapes.
			block.elements.Add(element.Sprite("Textures/Antwerp/block_" + type + "_" + k * 90, w * AntwerpCell, h * AntwerpCell));
			foreach (int[] c in shapes[k])
			{
				// One collider per cell, 0.9 of a cell so neighbours leave a gap; the offset is
				// the cell centre measured from the element centre with y flipped. With w = h = 2,
				// cell (0,1) gets (-0.6, -0.6), which is (0.6, -1.8) from the hook.
				element.Box(AntwerpCell * 0.9f, AntwerpCell * 0.9f, (c[0] + 0.5f - w / 2) * AntwerpCell, (h / 2 - c[1] - 0.5f) * AntwerpCell);
			}
			// Only rotation 0 starts active.
			element.SetActive(k == 0);
		}
		return g.transform;
	}

	static AntwerpBlockSpawner AntwerpSpawner(string type, float y)
	{
		// Spawners stand in a column at x = 3; each counter sits 1.2 to the right at the same y.
		GameObject g = Obj("spawner_" + type, 3, y);
		g.Add<Animator>();
		g.Sprite("Textures/Antwerp/spawner_" + type, 1.5f, 1.5f);
		g.Box(1.5f, 1.5f);
		AntwerpBlockSpawner spawner = g.Add<AntwerpBlockSpawner>();
		spawner.blockPrefab = Engine.Prefab(() => AntwerpBlock(type));
		GameObject counter = Obj("counter_" + type, 4.2f, y);
		// Counter.Number writes its digit sprite to this SpriteRenderer, so it has to exist first.
		counter.Add<SpriteRenderer>();
		spawner.counter = counter.Add<Counter>();
		spawner.m_hintRenderer = Obj("hint_" + type, 0, 0, g.transform).Sprite("Textures/Antwerp/hint_" + type, 1.5f, 1.5f);
		GameObject big = Obj("hint_big_" + type);
		spawner.m_hintBigRenderer = big.Sprite("Textures/Antwerp/hint_big_" + type);
		// One "point" child per cell of rotation 0, at the cell centre: for "b" these are (0.6,
		// -0.6), (1.8, -0.6) and (3.0, -0.6).
		foreach (int[] c in antwerpShapes[type][0])
		{
			Obj("point", (c[0] + 0.5f) * AntwerpCell, -(c[1] + 0.5f) * AntwerpCell, big.transform);
		}
		return spawner;
	}

	static void Antwerp()
	{
		GameButtons();
		GameObject g = Obj("controller");
		g.Add<AudioSource>().clip = Clip("antwerp_gems");
		AntwerpController c = g.Add<AntwerpController>();
		c.levels = Levels("Antwerp");
		c.completeSound = Clip("antwerp_complete");
		c.gemsParent = Obj("gems", -4, 2.4f).transform;
		Obj("blocks");
		// Spawners are 2.4, two cells, apart from top to bottom.
		c.aSpawner = AntwerpSpawner("a", 2.4f);
		c.bSpawner = AntwerpSpawner("b", 0);
		c.cSpawner = AntwerpSpawner("c", -2.4f);
		// gemsPrefabs[k - 1] is the gem tagged antwerp_gem_k; the tag also names its texture.
		c.gemsPrefabs = Engine.Prefab(() => Enumerable.Range(1, 9).Select(k =>
		{
			GameObject gem = Obj("gem");
			gem.tag = "antwerp_gem_" + k;
			gem.Add<Animator>();
			Obj("sprite", 0, 0, gem.transform).Sprite("Textures/Antwerp/" + gem.tag, AntwerpCell, AntwerpCell);
			// Only gem 9 gets a collider, a 3D BoxCollider one cell square and 1 deep, and
			// AntwerpHeartGem.
			if (k == 9)
			{
				gem.Add<BoxCollider>().size = new Vector3(AntwerpCell, AntwerpCell, 1);
				gem.Add<AntwerpHeartGem>();
			}
			return gem.transform;
		}).ToList());
	}
}
