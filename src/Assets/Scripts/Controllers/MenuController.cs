using UnityEngine;

public class MenuController : MonoBehaviour
{
	public MenuSlider slider;
	public AudioClip clickSound;

	void Start()
	{
		Button.Find("mission_goal_btn").clicked += OnFinalGameBtn;
		Button.Find("mission_menu_btn").clicked += OnSettingsBtn;
	}

	void Update ()
	{
		#if !UNITY_IPHONE
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			AudioSource.PlayClipAtPoint( clickSound, Vector3.zero );
			slider.SavePosition();
			Global.instance.fader.FadeToScene( null );
			Global.instance.musicPlayer.Stop();
		}
		#endif
    }
    void OnGUI()
    {
    }
	void OnFinalGameBtn( string tag )
	{
		slider.SavePosition();
		if ( Global.instance.fader.state == FadeInOut.State.Normal )
		{
			Button.Find("mission_goal_btn").disabled = true;
		}
		Global.instance.fader.FadeToScene( "Brain" );  
	}

	void OnSettingsBtn( string tag )
	{
		slider.SavePosition();
		if ( Global.instance.fader.state == FadeInOut.State.Normal )
		{
			Button.Find("mission_menu_btn").disabled = true;
		}
		Global.instance.fader.FadeToScene( "Settings" );  


	}
}
