/*
 * Clickable sprite: a mouse press raises clicked with the object's tag unless disabled, and Find
 * returns the Button on a named object, or null.
 */
using UnityEngine;

public class Button : MonoBehaviour
{
	public bool disabled;
	public event System.Action<string> clicked;

	public static Button Find( string name )
	{
		GameObject go = GameObject.Find( name );
		return go != null ? go.GetComponent<Button>() : null;
	}

	void OnMouseDown()
	{
		if ( !disabled )
		{
			Click();
		}
	}

	protected virtual void Click()
	{
		if ( clicked != null )
		{
			clicked( tag );
		}
	}

	public void UpdateSprite( string spriteName )
	{
		GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>( spriteName );
	}
}
