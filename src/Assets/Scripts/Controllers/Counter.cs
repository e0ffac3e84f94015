/*
 * Shows Number as sprite Textures/Common/number_N on its own SpriteRenderer, which must exist.
 */
using UnityEngine;

public class Counter : MonoBehaviour
{
	private int number;

	public int Number
	{
		get
		{
			return number;
		}
		set
		{
			number = value;
			GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>( "Textures/Common/number_" + number );
		}
	}

	protected virtual void Start()
	{
	}
}
