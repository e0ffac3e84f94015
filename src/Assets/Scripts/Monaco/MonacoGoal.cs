/*
 * Marks one goal cell on the shared board grid. CheckValid reads the controller's area value
 * there; a value from 1 to 3 sets Valid and lowers the controller's matchings.
 */
using UnityEngine;

public class MonacoGoal : MonoBehaviour 
{
	private Vector3 _areaPosition;
	public bool Valid;
	private MonacoController _gameController;
	private Animator _myAnimator;

	// Use this for initialization
	void Start () 
	{
		_gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<MonacoController>();
		_myAnimator = GetComponentInChildren<Animator>();
	}

	public bool CheckValid()
	{
		int goalTemp = _gameController.area[(int)_areaPosition.x, (int)_areaPosition.y];
		if(goalTemp >= 1 && goalTemp <= 3)
		{
			// Each successful call lowers matchings by one, so the caller decides how often a goal
			// is counted.
			_gameController.matchings--;
			Valid = true;
			return true;
		}
		else
		{
			Valid = false;
			return false;
		}
	}

	public void ShowGlow()
	{
		_myAnimator.SetTrigger("glow");
	}

	public void setPosition(Vector2 pos, Vector2 areaPos)
	{
		_areaPosition = areaPos; 
		transform.localPosition = pos;
	}
}
