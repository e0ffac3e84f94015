/*
 * Builds the Beijing scene: the controller with level files, three 5.6-unit board sprites and the
 * board and hint anchors, plus prefabs for horizontal and vertical walls, the wall joint and five
 * towers. The prefabs are made in one Engine.Prefab call whose return value is dropped; it only
 * runs the assignments in prefab mode.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static BeijingWall BeijingWall(bool horizontal)
	{
		GameObject g = Obj(horizontal ? "wall_h" : "wall_v");
		g.Box(horizontal ? 0.9f : 0.3f, horizontal ? 0.3f : 0.9f);
		BeijingWall wall = g.Add<BeijingWall>();
		// global:: reaches the type, since inside Scenes the bare name BeijingWall means this
		// method.
		wall.rotation = horizontal ? global::BeijingWall.Rotation.Horizontal : global::BeijingWall.Rotation.Vertical;
		wall.clickSound = Clip("beijing_wall");
		GameObject sprite = Obj("sprite", 0, 0, g.transform);
		sprite.Add<Animator>();
		// The texture follows the object name: wall_h or wall_v.
		sprite.Sprite("Textures/Beijing/" + g.name);
		return wall;
	}

	static void Beijing()
	{
		GameButtons();
		BeijingController c = Obj("controller").Add<BeijingController>();
		c.levels = Levels("Beijing");
		c.completeSound = Clip("beijing_complete");
		c.boardSprite1 = new Sprite("Textures/Beijing/board_5", 5.6f, 5.6f);
		c.boardSprite2 = new Sprite("Textures/Beijing/board_6", 5.6f, 5.6f);
		c.boardSprite3 = new Sprite("Textures/Beijing/board_7", 5.6f, 5.6f);
		c.m_hintPlaceholder = Obj("hint_placeholder", 4.5f, -3).transform;
		// (-2.8, 2.8) is the top-left corner of a 5.6 board centred on the origin.
		c.boardParent = Obj("board", -2.8f, 2.8f).transform;
		c.boardParent.gameObject.Add<SpriteRenderer>();
		Engine.Prefab(() =>
		{
			c.horizontalWallPrefab = BeijingWall(true);
			c.verticalWallPrefab = BeijingWall(false);
			GameObject wallTower = Obj("wall_tower");
			c.wallTowerPrefab = wallTower.Add<BeijingWallTower>();
			c.wallTowerPrefab.walls = new List<BeijingWall>();
			GameObject joint = Obj("sprite", 0, 0, wallTower.transform);
			joint.Add<Animator>();
			joint.Sprite("Textures/Beijing/wall_tower", 0.3f, 0.3f);
			c.towerPrefabs = Enumerable.Range(0, 5).Select(i =>
			{
				GameObject g = Obj("tower_" + i);
				GameObject t = Obj("tower", 0, 0, g.transform);
				BeijingTower tower = t.Add<BeijingTower>();
				// tower_i expects i walls; the script sits on the child "tower" while the list
				// holds the outer object.
				tower.targetWalls = i;
				tower.walls = new List<BeijingWall>();
				t.Add<Animator>();
				t.Sprite("Textures/Beijing/tower_" + i);
				return g;
			}).ToList();
			return c;
		});
	}
}
