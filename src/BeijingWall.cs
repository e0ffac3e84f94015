/*
 * Wall segment between two corner joints that the player toggles by clicking. Each toggle updates
 * both corners' wall counts, plays the animation and click sound, then reports to the controller,
 * which checks for a solution. The hint board uses HideHintWall and ShowHintWall instead, driving
 * the same animator slowly without touching IsWallActive.
 */
using UnityEngine;

/// <summary>
/// Beijing wall - toggled by click, animates its state
/// </summary>
public class BeijingWall : MonoBehaviour
{
	public enum Rotation
	{
		Horizontal,
		Vertical,
	}

	public AudioClip clickSound;
	public Rotation rotation;
	public Vector2 position;

	public BeijingWallTower wallTowerA;
	public BeijingWallTower wallTowerB;
	
	public BeijingController controller;
	public bool IsWallActive { get; private set; }

	Animator animator;
	
	void Awake()
	{
		animator = GetComponentInChildren<Animator>();
	}

	/// <summary>
	/// Corners are updated before the controller is told, because CheckSolution reads their
	/// IsTowerActive.
	/// </summary>
	void OnMouseDown()
	{
		IsWallActive = !IsWallActive;

		wallTowerA.SetWall(IsWallActive, rotation);
		wallTowerB.SetWall(IsWallActive, rotation);

		animator.SetBool("visible", IsWallActive);

		if(Global.instance.userDataManager.SoundEnabled)
			AudioSource.PlayClipAtPoint(clickSound, Vector3.zero);

		controller.WallModified(IsWallActive);
	}

	public void ShowHintWall()
	{
		animator.enabled = true;
		wallTowerA.SetHintWall(rotation);
		wallTowerB.SetHintWall(rotation);
		animator.speed = 0.1f;
		animator.SetBool("visible", true);
	}

	public void HideHintWall()
	{
		animator.enabled = false;
		animator.transform.localScale = new Vector3(0, 0, 1);
		wallTowerA.HideHintWall(rotation);
		wallTowerB.HideHintWall(rotation);
	}
	
	/// <summary>
	/// Gets wall opposite wallTower.
	/// </summary>
	/// <returns>Opposite wallTower</returns>
	/// <param name="wallTower">Any wallTower.</param>
	public BeijingWallTower GetOppositeVertex(BeijingWallTower wallTower)
	{
		// Any corner other than wallTowerA, including one not on this wall, yields wallTowerA.
		if (wallTowerA == wallTower)
			return wallTowerB;

		return wallTowerA;
	}
}
