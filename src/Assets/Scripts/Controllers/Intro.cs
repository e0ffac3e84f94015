/*
 * Plays the intro animation; IntroComplete then sends the first run, read as true while the flag
 * is unset, to Story and every later run to Menu.
 */
using UnityEngine;

public class Intro : MonoBehaviour 
{
	void Start()
	{
		GetComponent<Animator>().Play( "intro_win8" );
	}

	void IntroComplete()
	{
		bool firstRun = Global.instance.userDataManager.GetBool( "firstRun", true );

		if ( firstRun )
		{
			Global.instance.userDataManager.SetBool( "firstRun", false );
			Global.instance.fader.FadeToScene( "Story" );
		}
		else
		{
			Global.instance.fader.FadeToScene( "Menu" );
		}
	}
}
