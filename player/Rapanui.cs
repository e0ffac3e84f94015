/*
 * Builds the Rapanui scene: a controller tagged GameController with a slide sound and five clips,
 * an animated hint arrow, and prefabs for four moai, their holes and the board tiles.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static Transform RapanuiTile(string name)
	{
		GameObject g = Obj(name);
		GameObject sprite = Obj("sprite", 0, 0, g.transform);
		sprite.Sprite("Textures/Rapanui/" + name, 0.62f, 0.62f);
		sprite.Add<Animator>();
		// Only the wall tile gets RapanuiWallOrderer.
		if (name == "wall")
		{
			sprite.Add<RapanuiWallOrderer>();
		}
		return g.transform;
	}

	static Transform RapanuiMoai(string name)
	{
		GameObject g = Obj(name);
		g.Box(0.62f, 0.62f);
		g.Add<rapanuiMoai>();
		GameObject face = Obj("face", 0, 0, g.transform);
		face.Sprite("Textures/Rapanui/" + name, 0.62f, 0.62f);
		// RapanuiAnimationCallback sits beside this Animator on the face.
		face.Add<Animator>().OnState("play", 0.3f, "SetSorting");
		face.Add<RapanuiAnimationCallback>();
		return g.transform;
	}

	static void Rapanui()
	{
		GameButtons();
		GameObject g = Obj("controller");
		g.tag = "GameController";
		g.Add<AudioSource>().clip = Clip("rapanui_slide");
		rapanuiController c = g.Add<rapanuiController>();
		c.levels = Levels("Rapanui");
		// Order: 0 wrong, 1 correct, 2 complete, 3 move, 4 start.
		c.sounds = new[] { Clip("rapanui_wrong"), Clip("rapanui_correct"), Clip("rapanui_complete"), Clip("rapanui_move"), Clip("rapanui_start") };
		c.m_hintGameObject1 = Obj("hint_arrow").transform;
		Obj("sprite", 0, 0, c.m_hintGameObject1).Add<Animator>();
		Obj("board");
		// 18 prefabs: 0-3 moai_a to moai_d, 4-7 hole_A to hole_D, 8 hole, 9 wall, 10-13 arrows
		// down, left, right, up, 14-17 floor_1 to floor_4.
		c.objects = Engine.Prefab(() => "abcd".Select(m => RapanuiMoai("moai_" + m))
			.Concat("ABCD".Select(h => RapanuiTile("hole_" + h)))
			.Concat(new[] { "hole", "wall", "arrow_down", "arrow_left", "arrow_right", "arrow_up", "floor_1", "floor_2", "floor_3", "floor_4" }.Select(RapanuiTile))
			.ToList());
	}
}
