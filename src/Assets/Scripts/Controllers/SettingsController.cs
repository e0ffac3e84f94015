/*
 * Wires the settings screen: mail and social buttons open external pages, achievements, story and
 * back fade to their scenes, and the music and sound toggles mirror stored preferences. Toggles
 * are set from stored state at start and write back their Toggled value on each click.
 */
using UnityEngine;

public class SettingsController : MonoBehaviour
{
	public const string brilaRelUrl = @"http://www.brilarel.example";

	public ToggleButton musicButton;
	public ToggleButton soundButton;

	void Start()
	{
		Button.Find("settings_mail_btn").clicked += OnMailBtnClicked;
		Button.Find("settings_facebook_btn").clicked += OnFacebookBtnClicked;
		Button.Find("settings_twitter_btn").clicked += OnTwitterBtnClicked;
		Button.Find("settings_achievements_btn").clicked += OnAchievementsBtnClicked;
		Button.Find("settings_stars").clicked += OnStarsBtnClicked;
		Button.Find("settings_yummy_btn").clicked += OnYummyBtnClicked;
		Button.Find("common_back_btn").clicked += OnBackBtnClicked;
		Button.Find("common_story_btn").clicked += OnStoryBtnClicked;

		musicButton.clicked += OnMusicBtnClicked;
		// Set before any click so each toggle starts in the stored state.
		musicButton.Toggled = Global.instance.musicPlayer.MusicEnabled;
		soundButton.clicked += OnSoundBtnClicked;
		soundButton.Toggled = Global.instance.userDataManager.SoundEnabled;
	}

	void OnMailBtnClicked( string tag )
	{
		// Both strings go through Uri.EscapeDataString below, so spaces become %20 inside the
		// mailto query.
		string mailSubject = "I Q Brain App Feedback";
		string mailBody = "Dear BrilaRel Team";

		Application.OpenURL (string.Format ("mailto:{0}?subject={1}&body={2}", "support@brilarel.example", System.Uri.EscapeDataString (mailSubject), System.Uri.EscapeDataString (mailBody)));
	}

	void OnFacebookBtnClicked( string tag )
	{
		Application.OpenURL ("http://www.facebook.com/IQMission");
	}

	void OnTwitterBtnClicked( string tag )
	{
		Application.OpenURL ("https://twitter.com/search?q=%23IQMission");
	}
	
	void OnMoreBtnClicked( string tag )
	{
	}
	
	void OnAchievementsBtnClicked( string tag )
	{
		// Unlike back and story, this disables the button even while a fade is running.
		Button.Find("settings_achievements_btn").disabled = true;
		Global.instance.fader.FadeToScene( "Achievements" );
	}
	
	void OnStarsBtnClicked( string tag )
	{
	}
	
	void OnYummyBtnClicked( string tag )
	{
		Application.OpenURL( brilaRelUrl );
	}
	
	void OnBackBtnClicked( string tag )
	{
		// Disabled only when no fade runs, leaving the button usable during a fade; the fade
		// request is sent either way.
		if ( Global.instance.fader.state == FadeInOut.State.Normal )
		{
			Button.Find("common_back_btn").disabled = true;
		}
		Global.instance.fader.FadeToScene( "Menu" );
	}
    
	void OnStoryBtnClicked( string tag )
	{
		if ( Global.instance.fader.state == FadeInOut.State.Normal )
		{
			Button.Find("common_story_btn").disabled = true;
		}
		Global.instance.fader.FadeToScene( "Story" );
	}
	
	void OnMusicBtnClicked( string tag )
	{
		// Copies whatever Toggled holds when the click event fires into the music player.
		Global.instance.musicPlayer.MusicEnabled = musicButton.Toggled;
	}

	void OnSoundBtnClicked( string tag )
	{
		Global.instance.userDataManager.SoundEnabled = soundButton.Toggled;
	}

}
