/*
 * Gives subclasses numbered hints: the SkipButton reloads the current scene with hints switched
 * on, and ShowNextHint shows them one at a time up to m_hintsCount. HintSequence fades a hint's
 * renderers in, moves a transform towards a target and repeats until ClearHint is called with the
 * same first renderer, which fades them out again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HintHelper : MonoBehaviour
{
	/// <summary>
	/// Static, so it survives the scene reload that OnSkipBtnClicked starts.
	/// </summary>
	public static bool IsHintsInGame;

	protected int m_hintsCount;
	protected int m_hintNumber;
	protected float m_moveToDuration;

	private List<SpriteRenderer> m_clearedHints = new List<SpriteRenderer>();

	public class CorData
	{
		public float fadeDuration;
		public float f;
		public SpriteRenderer[] spRenderer;
		public Transform tr;
		public Vector2 v2;
	}

	void Awake()
	{
		Button skipBtn = Button.Find("SkipButton");
		if (skipBtn != null)
		{
			skipBtn.clicked += OnSkipBtnClicked;
		}
	}

	void OnSkipBtnClicked(string tag)
	{
		// Clicks while a fade is running are ignored.
		if (Global.instance.fader.state == FadeInOut.State.Normal)
		{
			IsHintsInGame = true;
			Global.instance.fader.FadeToScene(Application.loadedLevelName);
		}
	}

	public void ShowNextHint()
	{
		if (IsHintsInGame && m_hintNumber < m_hintsCount)
		{
			ShowHint(m_hintNumber);
		}
	}

	public virtual void ShowHint(int hintNumber)
	{
		// The base only advances to the next number.
		m_hintNumber = hintNumber + 1;
	}

	protected IEnumerator Fade(CorData data)
	{
		float[] start = new float[data.spRenderer.Length];
		for (int i = 0; i < start.Length; i++)
		{
			start[i] = data.spRenderer[i].color.a;
		}
		float t = 0;
		while (t < 1)
		{
			// t can pass 1 on the last frame; Mathf.Lerp clamps it. With deltaTime 0.1 and
			// fadeDuration 0.5 the fade takes five frames; a duration of 0 or less finishes in
			// one.
			t = data.fadeDuration > 0 ? t + Time.deltaTime / data.fadeDuration : 1;
			for (int i = 0; i < start.Length; i++)
			{
				SetAlpha(data.spRenderer[i], Mathf.Lerp(start[i], data.f, t));
			}
			yield return null;
		}
	}

	protected IEnumerator HintSequence(CorData data)
	{
		// Only clears added after this point end the loop, so an earlier clear of the same
		// renderer does not stop a new sequence.
		int shown = m_clearedHints.Count;
		Vector3 start = data.tr.position;
		while (m_clearedHints.IndexOf(data.spRenderer[0], shown) < 0)
		{
			data.tr.position = start;
			float t = 0;
			while (t < 1 && m_clearedHints.IndexOf(data.spRenderer[0], shown) < 0)
			{
				t += Time.deltaTime / 0.3f;
				foreach (SpriteRenderer r in data.spRenderer)
				{
					// Fades in over 0.3 s but never lowers an alpha already above t.
					SetAlpha(r, r.color.a > t ? r.color.a : t);
				}
				yield return null;
			}
			t = 0;
			while (t < 1 && m_clearedHints.IndexOf(data.spRenderer[0], shown) < 0)
			{
				// m_moveToDuration of 0 or less jumps to the target in one frame; z keeps its
				// start value.
				t += m_moveToDuration > 0 ? Time.deltaTime / m_moveToDuration : 1;
				data.tr.position = Vector3.Lerp(start, new Vector3(data.v2.x, data.v2.y, start.z), t);
				yield return null;
			}
			// This pause still runs after a clear, before the outer loop ends.
			yield return new WaitForSeconds(0.5f);
		}
	}

	protected void ClearHint(SpriteRenderer[] spRenderer, float duration)
	{
		// spRenderer[0] is the key HintSequence watches; the list only grows.
		m_clearedHints.Add(spRenderer[0]);
		StartCoroutine(Fade(new CorData { fadeDuration = duration, f = 0, spRenderer = spRenderer }));
	}

	static void SetAlpha(SpriteRenderer r, float a)
	{
		Color c = r.color;
		c.a = a;
		r.color = c;
	}
}
