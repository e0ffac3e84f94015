/*
 * Drives a dragged strip of mission buttons: it follows the pointer, glides on release with
 * decaying speed, and moves buttons that leave one side to the other so the strip wraps endlessly.
 * A release within 0.2 units of the press is a tap on the collider under the press point, picking
 * a city or starting the purchase. The strip's x is saved to user data and restored in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuSlider : MonoBehaviour 
{
	enum SlidingDirection
	{
		Left,
		Right
	}

	public AudioClip clickSound;

	public List<Transform> buttons;
	Vector3 startMousePosition;
	Vector3 prevMousePosition;
	float startPosition;

	/// <summary>
	/// Per-frame x movement from the last drag frame; kept after release so the strip glides.
	/// </summary>
	float velocity;

	bool manualSliding;



	void Start()
	{
		this.transform.position = new Vector3( Global.instance.userDataManager.MenuPosition, 0.5f, 0 );
		if (LicenseInformation.isOnAppTrial == false) 
		{
			RemovePurchaseBtn();
		}
	}

	void RemovePurchaseBtn()
	{
		// Expects a button named "mission_full" in the list when not on trial.
		Transform purchaseBtn = buttons.Find (x => x.name == "mission_full");

		buttons.Remove (purchaseBtn);
		Destroy (purchaseBtn.gameObject);
	}

	void Update()
	{        
		if ( !manualSliding && Mathf.Abs( velocity ) > 0.01f )
		{
			transform.Translate( new Vector3( velocity , 0, 0) );
			// Decay of 0.9 per frame: 0.5 becomes 0.45, then 0.405, and the glide stops once the
			// speed drops to 0.01 or below.
			velocity *= 0.9f;
		}

		Reposition();
	}

	void OnMouseDown()
	{
		startMousePosition = prevMousePosition = Camera.main.ScreenToWorldPoint( Input.mousePosition );
		startPosition = transform.position.x;
		manualSliding = true;
	}
	void OnMouseUp()
	{
		manualSliding = false;
        
		// Measured from the press point, so a drag that ends near where it began still counts as a
		// tap.
		if ( Vector3.Distance( startMousePosition, Camera.main.ScreenToWorldPoint( Input.mousePosition ) ) < 0.2f )
		{
			Collider2D col = Physics2D.OverlapPoint( startMousePosition );

			if ( ( Global.instance.fader.state == FadeInOut.State.Normal ) && ( clickSound != null ) )
			{
				AudioSource.PlayClipAtPoint( clickSound, Vector3.zero );
			}
            
			PlayMission( col ? col.name : null );
			SavePosition();
		}
	}

	void OnMouseDrag()
	{
		Vector3 currentMousePosition = Camera.main.ScreenToWorldPoint( Input.mousePosition );
		float distance = currentMousePosition.x - startMousePosition.x;
		transform.position = new Vector3( startPosition + distance, transform.position.y, 0f );

		velocity = currentMousePosition.x - prevMousePosition.x;
		prevMousePosition = currentMousePosition;
	}

	void Reposition()
	{
		bool repositionAgain = false;

		// Buttons are spaced 5 units apart and the list must keep at least two. Example: first at
		// -25.3 with last at 14.7 moves the first to 19.7; the recursion repeats until neither end
		// is past ±25.
		Transform firstBtn = buttons[0];
		if ( firstBtn.position.x < -25f )
		{
			buttons.Remove( firstBtn );
			firstBtn.position = buttons[ buttons.Count - 1 ].transform.position + new Vector3( 5f, 0f );
			buttons.Add( firstBtn );
			repositionAgain = true;
		}

		Transform lastBtn = buttons[ buttons.Count - 1 ];
		if ( lastBtn.position.x > 25f )
		{
			buttons.Remove( lastBtn );
			lastBtn.position = buttons[ 0 ].transform.position - new Vector3( 5f, 0f );
			buttons.Insert( 0, lastBtn );
			repositionAgain = true;
		}

		if ( repositionAgain )
		{
			Reposition();
		}
	}

	void PlayMission( string name  )
	{
		if (name == "mission_full")
		{
			LicenseInformation.PurchaseApp ();
			// Reloading Menu after a completed purchase runs Start again, which removes the
			// purchase button.
			if ( !LicenseInformation.isOnAppTrial )
            {
				Application.LoadLevel("Menu");
			}

			return;
		}

		switch ( name )
		{
		case "mission_antwerp":
			LevelSelectController.gameToLoad = "Antwerp";
			break;
		case "mission_beijing":
			LevelSelectController.gameToLoad = "Beijing";
			break;
		case "mission_london":
			LevelSelectController.gameToLoad = "London";
			break;
		case "mission_luxor":
			LevelSelectController.gameToLoad = "Luxor";
			break;
		case "mission_marrakech":
			LevelSelectController.gameToLoad = "Marrakech";
			break;
		case "mission_monaco":
			LevelSelectController.gameToLoad = "Monaco";
			break;
		case "mission_paris":
			LevelSelectController.gameToLoad = "Paris";
			break;
		case "mission_rapanui":
			LevelSelectController.gameToLoad = "Rapanui";
			break;
		// Null or unknown names return without fading.
		default:
			return;
		}
		Global.instance.fader.FadeToScene( "LevelSelect" );
	}

	public void SavePosition()
	{
		// C# % keeps the sign, so x = 53 saves 13 and x = -47 saves -7, holding the value inside
		// (-40, 40).
		Global.instance.userDataManager.MenuPosition = this.transform.position.x % 40;
	}
}
