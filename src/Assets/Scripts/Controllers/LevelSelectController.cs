/*
 * Sets up the level grid for the city in gameToLoad: sixteen buttons get that city's sprites,
 * those up to the completed count are unlocked and the newest is animated. A level click stores
 * its number in levelToLoad, then opens help first for level 0, shows the full-version offer on
 * trial builds, or fades into the city's scene. The static fields carry city and level between
 * scenes.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectController : MonoBehaviour
{
	/// <summary>
	/// Set elsewhere; cleared in SetupLevelButtons, so the unlock animation and sound play on one
	/// visit only.
	/// </summary>
	public static bool playUnlockAnimation = false;
	public AudioClip unlockSound;

	public Button backButton;
	public Button helpButton;
	public SpriteRenderer background;
	public static int levelToLoad = 13;
	public static string gameToLoad = "rapanui";


	public System.Collections.Generic.List<Button> levelButtons;

	void Start()
	{		
		backButton.clicked += OnBackBtnClicked;	
		helpButton.clicked += OnStoryBtnClicked;
		helpButton.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>( string.Format ( "Textures/{0}/{0}_story_btn", gameToLoad ) );
		background.sprite = Resources.Load<Sprite>( string.Format ( "Textures/{0}/{0}_level_bg", gameToLoad ) );
		SetupLevelButtons();
		Global.instance.musicPlayer.Play();
	}

	void SetupLevelButtons()
	{		
		int completed = Global.instance.userDataManager.GetCompletedLevels( gameToLoad );
		Sprite shadow = Resources.Load<Sprite>( string.Format( "Textures/{0}/{0}_previev_s_shadow", gameToLoad ) );
		Sprite active = Resources.Load<Sprite>( string.Format( "Textures/{0}/{0}_previev_s_active", gameToLoad ) );
		Sprite dimness = Resources.Load<Sprite>( string.Format( "Textures/{0}/{0}_previev_s_dimness", gameToLoad ) );
		
		// Assumes levelButtons holds at least sixteen entries. With completed = 3, indices 0 to 2
		// play "unlocked", index 3 gets the unlock animation, and 4 to 15 are not touched by the
		// unlock code.
		for( int i = 0; i < 16; i++) 
		{
			string levelSpritePath = string.Format( "Textures/{0}/{0}_previev_{1:D2}", gameToLoad, i+1 );
			levelButtons[i].GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>( levelSpritePath );
			levelButtons[i].transform.FindChild("shadow").GetComponent<SpriteRenderer>().sprite = shadow;
			levelButtons[i].transform.FindChild("active").GetComponent<SpriteRenderer>().sprite = active;
			levelButtons[i].transform.FindChild("dimness").GetComponent<SpriteRenderer>().sprite = dimness;
			levelButtons[i].clicked += OnLevelButtonClicked; 
			if ( i <= completed ) 
			{
				levelButtons[i].disabled = false;
				if ( i == completed )
				{
					if ( playUnlockAnimation )
					{
						levelButtons[i].GetComponent<Animator>().SetTrigger ("unlock");
						AudioSource.PlayClipAtPoint( unlockSound, Vector3.zero );
						playUnlockAnimation = false;
					}
					else 
					{
						// Without a fresh unlock the animation jumps to its end (normalized time
						// 1), so the button shows as unlocked without replaying.
						levelButtons[i].GetComponent<Animator>().Play ("unlock",0,1);	
					}
				}
				else
				{
					levelButtons[i].GetComponent<Animator>().Play ("unlocked");	
				}
			}
		}
	}

	IEnumerator ShowUnlockFull()
	{
		yield return new WaitForSeconds( 0.25f );
		Application.LoadLevelAdditive( "UnlockFull" );
	}
	
	void OnLevelButtonClicked( string tag )
	{
		// The button tag must be a plain integer; int.Parse throws otherwise.
		levelToLoad = int.Parse( tag ) ;
		
		bool isOnAppTrial = LicenseInformation.isOnAppTrial;
		
		// On trial, levels from 3 up load "UnlockFull" additively after 0.25 s instead of
		// starting; the coroutine is started by name, so renaming ShowUnlockFull breaks this.
		if ( isOnAppTrial  && levelToLoad >= 3 )
		{
			StartCoroutine( "ShowUnlockFull");
			return;
		}

		if (levelToLoad == 0) 
		{
			HelpController.ShouldStartGameIfBack = true;
			Global.instance.fader.FadeToScene("Help");
			
		}
		else
		{
			Global.instance.musicPlayer.Stop();
			Global.instance.fader.FadeToScene( gameToLoad );
		}
	}

	void OnStoryBtnClicked( string tag )
	{
		// FadeToScene reports whether a fade started; the button is disabled only then.
		if ( Global.instance.fader.FadeToScene( "Help" ) )
		{
			helpButton.disabled = true;		
		}
	}

	void OnBackBtnClicked( string tag )
	{
		if ( Global.instance.fader.FadeToScene( "Menu" ) )
		{
			backButton.disabled = true;
		}
	}
}
