/*
 * Spawns glass pieces from a tray: a press creates a ParisGlass from blockPrefab and forwards the
 * drag and the release to it. When hints are on, it pulses its own scale while the controller's
 * hint refers to its number and shows a hint sprite at the hint's board position.
 */
using UnityEngine;
using System.Collections;

public class ParisGlassSpawner : MonoBehaviour 
{
	public Transform blockPrefab;
	public Transform ParentTransform;
	public float spawnScale;
	private Animator animator;
	private Transform blocksParent;
	Vector3 mousePosition;
	ParisGlass spawnedBlock;
	bool blink;

	public int m_glassNr;

	ParisController m_parisController;
	SpriteRenderer m_hintSpr;
	
	void Awake()
	{
		// Setup runs 0.1 s after Awake; until then m_parisController and m_glassNr are unset.
		Invoke ("init", 0.1f);
	}

	void init()
	{
		m_parisController = GameObject.FindObjectOfType<ParisController>();

		// Takes the number from the name's suffix, so paris_game_glass_Spawner_3 gives 3; a suffix
		// that is not a number makes int.Parse throw a FormatException.
		m_glassNr = int.Parse(name.Replace("paris_game_glass_Spawner_", string.Empty));

		if(HintHelper.IsHintsInGame) {
			m_hintSpr = ((Transform)Instantiate(blockPrefab, transform.position, Quaternion.identity)).GetComponent<SpriteRenderer>();
			m_hintSpr.transform.localScale = new Vector3(0.8568f, 0.8568f, 0.8568f);

			m_hintSpr.sprite = GetComponent<SpriteRenderer>().sprite;
			Destroy(m_hintSpr.GetComponent<BoxCollider2D>());
			Destroy(m_hintSpr.rigidbody2D);
			m_hintSpr.sortingOrder = 222;
			blink = true;
			StartCoroutine(Blinking());

			HideGlass();
		}
	}

	void HideGlass()
	{
		// StopCoroutine with a string only stops coroutines started by that string, so
		// ShowHintGlass starts FadeInGlass by name. Hiding moves the sprite to (-100, -100, -100)
		// with alpha 0.01.
		StopCoroutine("FadeInGlass");
		m_hintSpr.color = new Color(0,0,0, 0.01f);
		m_hintSpr.transform.position = 100f*-Vector3.one;
	}

	void ShowHintGlass()
	{
		Vector3 mirrorGlassPos = m_parisController.board.transform.TransformPoint( 
			new Vector3(m_parisController.m_hint.x, m_parisController.m_hint.y) );
		m_hintSpr.transform.position = new Vector3(mirrorGlassPos.x, mirrorGlassPos.y, 0);
		StartCoroutine("FadeInGlass");
	}

	IEnumerator FadeInGlass()
	{
		var colBlack = new Color(0,0,0, 0.6f);
		var colWhite = new Color(1,1,1, 1);
		float t = 0f;
		while(t <= 1f)
		{
			// t grows by deltaTime, so the fade from translucent black to opaque white takes about
			// one second.
			t += Time.deltaTime*1f;
			m_hintSpr.color = Color.Lerp(colBlack, colWhite, t);
			yield return 0;
		}
	}

	IEnumerator Blinking()
	{
		while(true)
		{
			if(m_parisController.m_hint != null && m_parisController.m_hint.nr == m_glassNr && blink == true)
			{
				float t = 0f;
				while(t <= 1f)
				{
					// Each half of the pulse grows t five times faster than real time, so growing
					// to 1.15 × spawnScale and shrinking back takes about 0.4 s.
					t += Time.deltaTime*5f;
					transform.localScale = Vector3.Lerp(Vector3.one * spawnScale, Vector3.one*(spawnScale*(1.15f)), t);
					yield return 0;
				}
				
				t = 0f;
				while(t <= 1f)
				{
					t += Time.deltaTime*5f;
					transform.localScale = Vector3.Lerp(Vector3.one * (spawnScale*(1.15f)), Vector3.one * spawnScale, t);
					yield return 0;
				}

				// Alpha below 0.05 means HideGlass ran last, so the sprite is shown once rather
				// than restarted after every pulse.
				if(m_hintSpr.color.a < 0.05f)
				{
					ShowHintGlass();
				}
			}
			else if(m_parisController.m_hint == null || m_parisController.m_hint.nr != m_glassNr)
			{
				HideGlass();
			}



			yield return 0;
		}
	}
	
	void OnMouseDown()
	{
		// The new glass did not get the press itself, so this handler and the next two pass the
		// mouse events on to it.
		Transform newMirr = Instantiate(blockPrefab, transform.position, Quaternion.identity) as Transform;
		spawnedBlock = newMirr.GetComponent<ParisGlass>();
		spawnedBlock.transform.parent = ParentTransform;
		spawnedBlock.GetComponent<SpriteRenderer>().sprite = GetComponent<SpriteRenderer>().sprite;
		spawnedBlock.transform.localScale = Vector3.one * spawnScale;

		spawnedBlock.m_glassNr = m_glassNr;

		spawnedBlock.OnMouseDown();
		// Pulsing pauses while a piece is being dragged and resumes on release.
		blink = false;
	}
	
	void OnMouseDrag()
	{
		if (spawnedBlock != null) {
			spawnedBlock.OnMouseDrag();
		}
	}
	
	void OnMouseUp()
	{
		if (spawnedBlock != null) {
			spawnedBlock.OnMouseUp();
			spawnedBlock = null;
		}
		
		blink = true;
	}
}
