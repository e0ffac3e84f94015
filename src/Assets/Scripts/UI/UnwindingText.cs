/*
 * Draws a text label, optionally with a centered image, in immediate-mode GUI and reveals it over
 * about one second. The clipping group grows while the content slides down. Setting Text measures
 * its height at the fixed 940 width, and the first Update derives the vertical offset from that
 * height, so Text must be set before that frame. OnGUI scales everything to a 1280x1024 layout.
 */
using UnityEngine;

public class UnwindingText : MonoBehaviour
{
    public GUIStyle labelStyle;
    public Texture image;
    public float offset = -100f;
    public float imageScale;

    private readonly Vector2 position = new Vector2(160, 150);
    private readonly Vector2 size = new Vector2(940, 696);

    private string text;
    private float unwindAmount = 0;
    private float textHeight = 0;
    private float timer = 0;

    private bool showed = false;

    private static float bottomPadding;
    private static float spaceBetweenImageAndText = 0;

    public string Text
    {
        set
        {
            text = value;
            // CalcHeight wraps at the 940-unit width; the result is truncated to a whole number
            // before it is cached.
            textHeight = (int)labelStyle.CalcHeight(new GUIContent(text), size.x);
        }
    }

    public bool ItalicStyle
    {
        set
        {
            labelStyle.fontStyle = value ? FontStyle.Italic : FontStyle.Normal;
        }
    }

    void Update()
    {
        if (!showed)
        {
            showed = true;
            Debug.Log(textHeight);
            if (image != null)
            {
                offset = (size.y - textHeight - bottomPadding - spaceBetweenImageAndText - image.height / imageScale) / 2;
            }
            else
            {
                // Centers the text vertically: with textHeight 96, offset is (696 - 96) / 2 = 300.
                offset = (size.y - textHeight) / 2;
            }
        }
        // The timer runs from 0 to just past 1 second, so unwindAmount goes from 0 to 696; Lerp
        // clamps its t, so the last step lands exactly on 696.
        if (timer <= 1)
        {
            timer = timer + Time.deltaTime;
            unwindAmount = Mathf.Lerp(0, size.y, timer);
        }
    }

    void OnGUI()
    {
        ScaleGUI();
        if (image != null)
        {
            GUI.BeginGroup(new Rect(position.x, position.y, size.x, unwindAmount + size.y - textHeight - image.height));
            GUI.Label(new Rect(0, unwindAmount - textHeight - image.height - spaceBetweenImageAndText - bottomPadding, size.x, textHeight - offset), text, labelStyle);
		    GUI.DrawTexture(new Rect((size.x - image.width / imageScale) / 2, unwindAmount - offset - image.height / imageScale - bottomPadding,
		                             image.width / imageScale, image.height / imageScale), image);
            GUI.EndGroup();
        }
        else
        {
            GUI.BeginGroup(new Rect(position.x, position.y, size.x, unwindAmount + size.y - textHeight));
            GUI.Label(new Rect(0, unwindAmount - textHeight - bottomPadding, size.x, textHeight - offset), text, labelStyle);
            GUI.EndGroup();
        }
    }

	/// <summary>
	/// Scales uniformly by screen height over 1024 and centers horizontally: on 1920x1080, r is
	/// about 1.0547 and shift.x is (1920 - 1350) / 2 = 285.
	/// </summary>
	void ScaleGUI()
	{
		const float nativeWidth = 1280;
		const float nativeHeight = 1024;

		float ry = Screen.height/nativeHeight;

		float r = ry;
		
		Vector3 shift = new Vector3((Screen.width-nativeWidth*r)/2,0,0);
		GUI.matrix = Matrix4x4.TRS(shift, Quaternion.identity, new Vector3(r,r,1));
	}
}
