/*
 * Builds the help screen for the city in LevelSelectController.gameToLoad: it loads that city's
 * background, header and instruction image, chooses the instruction text by language and spawns
 * the city's character prefab. The back handler goes to level selection, or straight into the
 * city's scene when level selection set ShouldStartGameIfBack, clearing that flag so it covers a
 * single visit.
 */
using System.Collections.Generic;
using UnityEngine;

public class HelpController : TaiwanLanguage
{
	/// <summary>
	/// Static so it survives the scene change from level selection.
	/// </summary>
	public static bool ShouldStartGameIfBack  { get; set; }
	public UnwindingText unwindingText;
	public SpriteRenderer background;
	public SpriteRenderer header;
	/// <summary>
	/// Needs eight entries ordered Antwerp, Beijing, London, Luxor, Marrakech, Monaco, Paris,
	/// Rapanui, matching the switch below.
	/// </summary>
	public List<Transform> charactersPrefabs;

	void Start()
	{
		Button.Find( "common_back_btn" ).clicked += OnBackBtnClicked;
		background.sprite = Resources.Load<Sprite>( string.Format( "Textures/{0}/{0}_level_bg", LevelSelectController.gameToLoad ) );
		header.sprite = Resources.Load<Sprite>( string.Format( "Textures/{0}/{0}_level_bg_header", LevelSelectController.gameToLoad ) );

        var systemLanguage = Application.systemLanguage;
		// Checked before the system language, so it overrides every language branch.
		if ( IsTaiwan() )
		{
			unwindingText.Text  = Resources.Load<TextAsset>( string.Format( "Texts/Taiwan/{0}", LevelSelectController.gameToLoad ) ).text;
		}
		else
        {
			switch ( systemLanguage )
			{
			case SystemLanguage.Polish:
				unwindingText.Text = Resources.Load<TextAsset>( string.Format( "Texts/pl/{0}", LevelSelectController.gameToLoad ) ).text;
				break;
			case SystemLanguage.English:
				unwindingText.Text = Resources.Load<TextAsset>( string.Format( "Texts/en/{0}", LevelSelectController.gameToLoad ) ).text;
				break;
			case SystemLanguage.Spanish:
				unwindingText.Text = Resources.Load<TextAsset>( string.Format( "Texts/es/{0}", LevelSelectController.gameToLoad ) ).text;
				break;
			case SystemLanguage.French:
				unwindingText.Text = Resources.Load<TextAsset>( string.Format( "Texts/fr/{0}", LevelSelectController.gameToLoad ) ).text;
				break;
			case SystemLanguage.German:
				unwindingText.Text = Resources.Load<TextAsset>( string.Format( "Texts/de/{0}", LevelSelectController.gameToLoad ) ).text;
				break;
			case SystemLanguage.Korean:
				unwindingText.Text = Resources.Load<TextAsset>( string.Format( "Texts/ko/{0}", LevelSelectController.gameToLoad ) ).text;
				// Italic style is turned off only for the Korean and Japanese texts.
				unwindingText.ItalicStyle = false;
				break;
			case SystemLanguage.Japanese:
				unwindingText.Text = Resources.Load<TextAsset>( string.Format( "Texts/ja/{0}", LevelSelectController.gameToLoad ) ).text;
				unwindingText.ItalicStyle = false;
				break;
			// Languages without their own folder fall back to the English text.
			default:
				unwindingText.Text = Resources.Load<TextAsset>( string.Format( "Texts/en/{0}", LevelSelectController.gameToLoad ) ).text;
				break;
			}
		}
		unwindingText.image = Resources.Load<Texture>( string.Format( "Textures/{0}/{0}_instr", LevelSelectController.gameToLoad ) );

		// The match is case-sensitive; any other name spawns no character.
		switch( LevelSelectController.gameToLoad )
		{
		case "Antwerp":
			Instantiate( charactersPrefabs[0] );
			break;
		case "Beijing":
			Instantiate( charactersPrefabs[1] );
			break;
		case "London":
			Instantiate( charactersPrefabs[2] );
			break;
		case "Luxor":
			Instantiate( charactersPrefabs[3] );
			break;
		case "Marrakech":
			Instantiate( charactersPrefabs[4] );
			break;
		case "Monaco":
			Instantiate( charactersPrefabs[5] );
			break;
		case "Paris":
			Instantiate( charactersPrefabs[6] );
			break;
		case "Rapanui":
			Instantiate( charactersPrefabs[7] );
			break;
		}


	}

	public void OnBackBtnClicked( string tag )
	{
		// Disabled only when no fade is running; the fade request below is sent either way.
		if ( Global.instance.fader.state == FadeInOut.State.Normal )
		{
			Button.Find("common_back_btn").disabled = true;
		}

		if ( ShouldStartGameIfBack )
		{
			ShouldStartGameIfBack = false;
			// Music stops only on the path into the game.
			Global.instance.musicPlayer.Stop();
			Global.instance.fader.FadeToScene( LevelSelectController.gameToLoad );
		}
		else
		{
			Global.instance.fader.FadeToScene( "LevelSelect" );
		}


	}


}
