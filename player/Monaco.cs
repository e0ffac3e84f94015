/*
 * Builds the Monaco scene: a controller tagged GameController with its four sounds, two hint
 * objects that start fully transparent, a 7 by 7 table at z = 1 and prefabs for the goal and three
 * dice.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static void Monaco()
	{
		GameButtons();
		GameObject g = Obj("controller");
		g.tag = "GameController";
		MonacoController c = g.Add<MonacoController>();
		c.levels = Levels("Monaco");
		c.boardDices = new List<Transform>();
		c.boardGoals = new List<Transform>();
		// Order matters: 0 table, 1 move, 2 complete, 3 fail; the table takes index 0.
		c.sounds = new[] { Clip("monaco_table"), Clip("monaco_move"), Clip("monaco_complete"), Clip("monaco_fail") };
		c.m_hintGameObject1 = Obj("hint_hand");
		// Alpha 0 hides the hint until it is faded in.
		c.m_hintGameObject1.Sprite("Textures/Monaco/hint_hand").color = new Color(1, 1, 1, 0);
		c.m_hintGameObject2 = Obj("hint_glow");
		c.m_hintGameObject2.Sprite("Textures/Monaco/hint_glow").color = new Color(1, 1, 1, 0);
		GameObject board = Obj("board");
		GameObject table = Obj("table", 0, 0, board.transform, 1);
		table.Box(7, 7);
		table.Add<MonacoTable>().Puk = c.sounds[0];
		c.objects = Engine.Prefab(() =>
		{
			GameObject goal = Obj("goal");
			goal.Sprite("Textures/Monaco/goal", 0.7f, 0.7f);
			goal.Add<MonacoGoal>();
			Obj("glow", 0, 0, goal.transform).Add<Animator>();
			// objects: index 0 is the goal, then the white, yellow and red dice.
			return new[] { goal.transform }.Concat(new[] { "white", "yellow", "red" }.Select(colour =>
			{
				GameObject dice = Obj("dice_" + colour);
				dice.Sprite("Textures/Monaco/dice_" + colour, 0.6f, 0.6f);
				dice.Add<Animator>();
				// The dice collider, 0.7, is larger than the 0.6 sprite.
				dice.Box(0.7f, 0.7f);
				dice.Add<MonacoDice>();
				return dice.transform;
			})).ToList();
		});
	}
}
