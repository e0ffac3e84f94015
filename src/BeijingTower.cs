using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Beijing Tower - tower that must has certain amount of walls
/// </summary>
public class BeijingTower : MonoBehaviour
{
	public List<BeijingWall> walls;

	public int targetWalls;
	
	/// <summary>
	/// Check if correct amount of walls around tower
	/// </summary>
	public bool CheckValid()
	{
		// Exact match only; more active walls than the target also fails.
		if(walls.FindAll(wall => wall.IsWallActive).Count == targetWalls)
			return true;

		return false;
	}
}
