/*
 * Shows the story text for the current language when the scene starts, and handles the back
 * button. The text file depends on whether the "Brain_finish" achievement is earned and on the
 * Taiwan check or the system language. Pressing back fades to Menu or Settings depending on the
 * previous scene.
 */
using UnityEngine;

public class StoryController : TaiwanLanguage
{
	public UnwindingText unwindingText;

	private void Start()
	{
		Button.Find("common_back_btn").clicked += OnBackBtnClicked;

		// Once "Brain_finish" is earned, the "final" file replaces "story" in every language
		// folder.
		string fileName = Global.instance.achievementManager.IsEarned("Brain_finish") ? "final" : "story";
		if (IsTaiwan ())
			unwindingText.Text = Resources.Load<TextAsset>(string.Format("Texts/Taiwan/" + fileName)).text;
		else {
			// English, and any language without its own case, loads from Texts/en.
			switch (Application.systemLanguage) {
			case SystemLanguage.Polish:
				unwindingText.Text = Resources.Load<TextAsset>(string.Format("Texts/pl/" + fileName)).text;
				break;
			case SystemLanguage.English:
				unwindingText.Text = Resources.Load<TextAsset>(string.Format("Texts/en/" + fileName)).text;
				break;
			case SystemLanguage.Spanish:
				unwindingText.Text = Resources.Load<TextAsset>(string.Format("Texts/es/" + fileName)).text;
				break;
			case SystemLanguage.French:
				unwindingText.Text = Resources.Load<TextAsset>(string.Format("Texts/fr/" + fileName)).text;
				break;
			case SystemLanguage.German:
				unwindingText.Text = Resources.Load<TextAsset>(string.Format("Texts/de/" + fileName)).text;
				break;
			case SystemLanguage.Korean:
				unwindingText.Text = Resources.Load<TextAsset>(string.Format("Texts/ko/" + fileName)).text;
					// Korean and Japanese turn off italic style; other languages leave ItalicStyle
					// unchanged.
					unwindingText.ItalicStyle = false;
					break;
			case SystemLanguage.Japanese:
				unwindingText.Text = Resources.Load<TextAsset>(string.Format("Texts/ja/" + fileName)).text;
					unwindingText.ItalicStyle = false;
					break;
			default:
				unwindingText.Text = Resources.Load<TextAsset>(string.Format("Texts/en/" + fileName)).text;
				break;
			}
		}
	}

	void OnBackBtnClicked(string tag)
	{
		// The button is disabled only while the fader is in its Normal state, but the fade is
		// requested in either case.
		if(Global.instance.fader.state == FadeInOut.State.Normal)
			Button.Find ("common_back_btn").disabled = true;

		// A story reached from Brain or Intro goes back to Menu; any other previous scene goes
		// back to Settings.
		if(Global.instance.fader.PreviousScene == "Brain" || Global.instance.fader.PreviousScene == "Intro")
			Global.instance.fader.FadeToScene("Menu", 0f, false);
		else
			Global.instance.fader.FadeToScene("Settings", 0f, false);
	}
}
