/*
 * Click flips Toggled, swapping onSprite and offSprite, before raising clicked, so handlers see
 * the new state.
 */
using UnityEngine;

public class ToggleButton : Button
{
	public Sprite onSprite;
	public Sprite offSprite;

	private bool toggled;

	public bool Toggled
	{
		get
		{
			return toggled;
		}
		set
		{
			toggled = value;
			GetComponent<SpriteRenderer>().sprite = toggled ? onSprite : offSprite;
		}
	}

	protected override void Click()
	{
		Toggled = !Toggled;
		base.Click();
	}
}
