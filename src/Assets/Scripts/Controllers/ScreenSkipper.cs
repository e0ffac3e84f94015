/*
 * A press on this object's collider acts as the help screen's back button, passing an empty tag
 * the handler ignores.
 */
using UnityEngine;

public class ScreenSkipper : MonoBehaviour 
{
	void OnMouseDown()
	{
		GameObject.Find( "controller" ).GetComponent<HelpController>().OnBackBtnClicked( string.Empty );
	}
}
