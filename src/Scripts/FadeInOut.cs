/*
 * Full-screen fade for scene changes: Update moves alpha toward 1 while fading out and toward 0
 * while fading in, and OnGUI draws a texture at that alpha. FadeToScene is accepted only in
 * Normal; it waits out the delay and then fades out. At full cover it loads the scene and fades
 * back in, so state goes from Normal to Waiting, FadingOut, FadingIn and back to Normal.
 */
using UnityEngine;

using System.Collections;

public class FadeInOut : MonoBehaviour
{
    public Texture blackTexture;
    public Texture whiteTexture;

    public float standardFadeTime;
    public float alternateFadeTime;

    public string PreviousScene { get; private set; }

	private float alpha;
	public State state;

	private Texture currentTexture;
	private float currentFadeTime;
    private string newScene;

	public enum State
	{
		FadingIn,
		Normal,
        Waiting,
		FadingOut
	}
	
	void Start()
	{
		// Starts fully black; state defaults to FadingIn, the enum's first member, unless changed
		// in the inspector, so the first scene fades in.
		alpha = 1;
		currentTexture = blackTexture;
		currentFadeTime = standardFadeTime;
	}

    /// <summary>
    /// Returns false and ignores the call while a transition is under way, so the first of
    /// overlapping requests wins.
    /// </summary>
    public bool FadeToScene(string scene, float delay = 0, bool alternateTransition = false)
	{
		if(state == State.Normal)
		{
            PreviousScene = Application.loadedLevelName;
            newScene = scene;
            currentTexture = alternateTransition ? whiteTexture : blackTexture;
			currentFadeTime = alternateTransition ? alternateFadeTime : standardFadeTime;

            state = State.Waiting;

            StartCoroutine("FadeToSceneCoroutine", delay);
            return true;
		}
        return false;
    }

    IEnumerator FadeToSceneCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        state = State.FadingOut;
    }

	void Update()
	{
		if(state == State.FadingIn)
		{
            // With a fade time of 0.5, alpha falls by 2 per second; clamping at 0 lets the exact
            // equality check end the fade.
            float newAlpha = alpha - Time.deltaTime / currentFadeTime;
		    alpha = newAlpha > 0 ? newAlpha : 0;
			if(alpha == 0)
			{
				state = State.Normal;
			}
		}
        if (state == State.FadingOut)
		{
            float newAlpha = alpha + Time.deltaTime / currentFadeTime;
		    alpha = newAlpha < 1 ? newAlpha : 1;
			if(alpha == 1)
			{
                // A null scene quits the application instead of loading anything.
                if (newScene != null)
                {
                    Application.LoadLevel(newScene);
                    state = State.FadingIn;
                }
                else
                {
                    Application.Quit();
                }
            }
		}
	}
	
	void OnGUI()
	{
        // Nothing is drawn in Normal or Waiting, so the delay before a fade-out leaves the scene
        // uncovered.
        if (state == State.FadingIn || state == State.FadingOut)
		{
			GUI.color = new Color(1,1,1,alpha);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), currentTexture);
		}
	}
}
