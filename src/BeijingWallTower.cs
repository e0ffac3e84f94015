/*
 * Corner joint where walls meet; it counts its active walls and shows itself while that count is
 * above zero. CheckSolution uses IsTowerActive to find corners on the loop and walks the walls
 * list from corner to corner.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Beijing wall tower - corner joint shown while any of its walls is active
/// </summary>
public class BeijingWallTower : MonoBehaviour
{
	public Vector2 position;
	public List<BeijingWall> walls;
	
	public bool IsTowerActive 
	{
		get 
		{
			return wallCounter > 0;
		} 
	}

	Animator animator;
	int wallCounter;

	void Awake()
	{
		animator = GetComponentInChildren<Animator>();
	}
	
	/// <summary>
	/// Each activation adds one and each deactivation subtracts one, so the count stays right only
	/// while calls come in matched pairs, as BeijingWall toggles produce.
	/// </summary>
	public void SetWall(bool wallActive, BeijingWall.Rotation rotation)
	{
		if(wallActive)
			wallCounter++;
		else
			wallCounter--;

		// The horizontal parameter is set true for a vertical wall and false for a horizontal one,
		// and the last wall changed decides it.
		animator.SetBool("horizontal", rotation != BeijingWall.Rotation.Horizontal);
		animator.SetBool("visible", wallCounter > 0);
	}

	public void SetHintWall(BeijingWall.Rotation rotation)
	{
		animator.enabled = true;
		animator.speed = 0.1f;
		animator.SetBool("horizontal", rotation != BeijingWall.Rotation.Horizontal);
		animator.SetBool("visible", true);
	}
	
	/// <summary>
	/// Sets the horizontal parameter the opposite way from SetWall and SetHintWall, then freezes
	/// the animator at zero scale until SetHintWall re-enables it.
	/// </summary>
	public void HideHintWall(BeijingWall.Rotation rotation)
	{
		animator.SetBool("horizontal", rotation == BeijingWall.Rotation.Horizontal);
		animator.SetBool("visible", false);
		animator.enabled = false;
		animator.transform.localScale = new Vector3(0, 0, 1);
	}
}
