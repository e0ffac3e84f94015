/*
 * Places itself at the "SkipButton" offset by (0.11904, -1) once at start, and destroys itself
 * when that button is missing or later destroyed.
 */
using UnityEngine;

public class HelpOrnamentController : MonoBehaviour 
{
	Button skipBtn;

	void Start()
	{
		skipBtn = Button.Find( "SkipButton" );
		if ( skipBtn != null )
		{
			transform.position = skipBtn.transform.position + new Vector3( 0.11904f, -1.0f );
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void Update()
	{
		if ( skipBtn == null )
			Destroy (gameObject);
	}
}
