/*
 * Implements a draggable glass piece that has mirrored copies. Start gives each original glass one
 * hidden clone per mirror angle from the controller. While the glass is inside the trigger region,
 * Update keeps each clone at the glass's local position and rotation. Inside a wedge-shaped area
 * the drag snaps the glass to whole board units and shows its clones; elsewhere the glass simply
 * follows the pointer. On release, FinishMoving checks the drop against the wedge and, when hints
 * are on, against the controller's hint, destroys the glass and clones if the drop fails, and
 * reports the result to controller.GlassMoved.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParisGlass : MonoBehaviour {

	public AudioClip audioTake;
	public AudioClip audioDrop;

	public bool animationOn;
	public float animationTime;

	/// <summary>
	/// True on the clones made in Start, which skip Start's setup and Update's syncing.
	/// </summary>
	public bool children;
	public Transform hook;

	public bool inTriangle;

	/// <summary>
	/// One clone per mirror angle, rebuilt in Start and destroyed with this glass on a failed drop.
	/// </summary>
	public List<ParisGlass> subGlass;

	/// <summary>
	/// Target glasses ignore mouse input and are cloned under tMirroredAngles instead of
	/// mirroredAngles.
	/// </summary>
	public bool targetGlass;

	public bool onGoodPosition;

	public Vector3 whileAnimate;
	ParisController controller;
	Vector3 mousePosition, startMousePosition;

	/// <summary>
	/// Compared with the controller hint's nr on release; the spawner copies its own number in.
	/// </summary>
	public int m_glassNr;
	bool m_hintBlockedGlass;		// jei true - negalima nuimti is tos lentos

	bool GlassHintBlocked()
	{
		// The lock only counts while hints are in play.
		return m_hintBlockedGlass && HintHelper.IsHintsInGame;
	}

	public void OnMouseDown()
	{
		if (GlassHintBlocked()) {
			return;
		}

		if (!targetGlass) {
			if (Global.instance.userDataManager.SoundEnabled) {
				if (audioTake != null) {
					AudioSource.PlayClipAtPoint (audioTake, Vector2.zero);
				}
			}

			if (controller == null) {
				controller = GameObject.Find ("Controller").GetComponent<ParisController> ();
			}

			// Drag offsets are measured from this world point, and raising higherLayer draws the
			// grabbed glass above every earlier one.
			startMousePosition = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			controller.higherLayer++;
			transform.GetComponent<SpriteRenderer> ().sortingOrder = controller.higherLayer;
		}
	}

	public void OnMouseDrag()
	{
		if (GlassHintBlocked()) {
			return;
		}
		
		if (!targetGlass) {
			
			// Skips the work when the pointer has not moved in world space since the last drag
			// frame.
			if (mousePosition != Camera.main.ScreenToWorldPoint (Input.mousePosition)) {

				mousePosition = Camera.main.ScreenToWorldPoint (Input.mousePosition);

				Vector3 deltaMousePos = ( mousePosition - startMousePosition );
				
				Vector3 newPosition = new Vector3();

				Debug.Log(Mathf.Abs (transform.localPosition.y)  + " <= " + (transform.localPosition.x/2));
				Debug.Log (Mathf.Abs (transform.localPosition.y) <= transform.localPosition.x / 2);

				// Snapping needs inTriangle and a local x between 2 and 16.7 with |y| no more than
				// x/2; at x = 10, for example, any y from -5 to 5 qualifies.
				if (transform.localPosition.x < 16.7f) {
									
				        if (transform.localPosition.x > 2 && inTriangle) {
					
					        if (Mathf.Abs (transform.localPosition.y) <= transform.localPosition.x / 2) {
						
						        if (transform.localPosition.x > 15.51f) {
							        transform.localPosition = new Vector3 (16, Mathf.Round (transform.localPosition.y));
						        }

						        newPosition = deltaMousePos + startMousePosition;
						
						        // Screen.dpi is pixels per inch, so dividing by 2.54 gives pixels
						        // per centimetre; Unity reports 0 when it cannot tell, and 50 is
						        // used then.
						        float px = Screen.dpi / 2.54f;
							        if( Mathf.Approximately( px, 0f ) )
								        px = 50f;

						        Debug.Log (1f / px + " : " + px);

						        float glassHeight = Camera.main.ScreenToWorldPoint((Input.mousePosition + (Vector3.up * px * 0.6f))).y;
						
						        // The target point lies 0.6 cm above the pointer, which is 60
						        // pixels at 254 dpi. It is converted to board-local space, rounded
						        // to whole units so that (7.4, -2.6) becomes (7, -3), and
						        // converted back.
						        Vector3 _pos = Camera.main.ScreenToWorldPoint((Input.mousePosition + (Vector3.up * px * 0.6f)));
						        var ctrl = FindObjectOfType<ParisController>();
						        _pos = ctrl.board.transform.InverseTransformPoint(_pos);
						        _pos.x = (float)System.Math.Round(_pos.x);
						        _pos.y = (float)System.Math.Round(_pos.y);
						        newPosition = ctrl.board.transform.TransformPoint(_pos);
						        newPosition.z = 0;
						        
						        transform.position = newPosition;
						        ShowMirrored(true);
				        		
						        return;
					        }
				        }
				}

				// Outside the wedge the clones are hidden and x follows the pointer's movement,
				// while y comes from the point 0.6 cm above the pointer and z is forced to 0.
				ShowMirrored(false);

				transform.position = deltaMousePos + startMousePosition;
				
				float px2 = Screen.dpi / 2.54f;
				if( Mathf.Approximately( px2, 0f ) )
					px2 = 50f;
				
				Debug.Log (1f / px2 + " : " + px2);
				
				float glassHeight2 = Camera.main.ScreenToWorldPoint((Input.mousePosition + (Vector3.up * px2 * 0.6f))).y;
				
				transform.position = new Vector3(transform.position.x, glassHeight2, 0);
			}
		}
	}


	void FinishMoving()
	{

		// The hint check fails when hints are on and there is no hint, or when the glass is off
		// the hint's board point or has the wrong number.
		bool hintsFail = false;
		
		if(HintHelper.IsHintsInGame)
		{
			var ctrl = FindObjectOfType<ParisController>();
			if(ctrl.m_hint == null)
			{
				hintsFail = true;
			}
			else
			{
				Vector3 _posHint = ctrl.board.transform.TransformPoint(ctrl.m_hint.x, ctrl.m_hint.y, 0);
				if(
					!Mathf.Approximately(transform.position.x, _posHint.x) ||
					!Mathf.Approximately(transform.position.y, _posHint.y) ||
					m_glassNr != ctrl.m_hint.nr
					)
				{
					hintsFail = true;
				}
			}
		}
		
		if (!targetGlass) {
			
			whileAnimate = transform.localPosition;

			// A failed hint, or a spot outside the wedge (x above 16.4, |y| above x/2, x below 2),
			// removes the glass and its clones. Destroy takes effect at frame end, so GlassMoved
			// is still called.
			if(	hintsFail || !(inTriangle) || 
			    (transform.localPosition.x > 16.4f || Mathf.Abs (transform.localPosition.y) > transform.localPosition.x / 2 || transform.localPosition.x < 2)) {
				foreach (ParisGlass glass in subGlass) {
					Destroy(glass.gameObject);
				}
				
				Destroy(transform.gameObject);
			} else {
				// Drop glass successfully into the board
				if(Global.instance.userDataManager.SoundEnabled) {
					if(audioDrop != null) {
						AudioSource.PlayClipAtPoint (audioDrop, Vector2.zero);
					}
				}
			}
			
			// A glass that passed is locked, so the hint game cannot pick it up again.
			if(!hintsFail) {
				m_hintBlockedGlass = true;
			}
			
			if(transform.localPosition.x < 0) {
				transform.localPosition = new Vector3 (Mathf.Abs(transform.localPosition.x), transform.localPosition.y, transform.localPosition.z);
			}

			controller.GlassMoved(!hintsFail);
		}
	}

	public void OnMouseUp()
	{
		if (GlassHintBlocked()) {
			return;
		}
		
		FinishMoving();
	}


	public void OnTriggerEnter2D(Collider2D colider)
	{
		if (!animationOn && !targetGlass) {
			inTriangle = true;
			ShowMirrored(true);
		}
	}

	public void ShowMirrored(bool state)
	{
		if (state) {
			foreach (ParisGlass glass in subGlass) {
				glass.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 1);
			}
		} else {
			foreach (ParisGlass glass in subGlass) {
				glass.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 0);
			}
		}
	}

	public void OnTriggerExit2D(Collider2D colider)
	{
		if (!animationOn && !targetGlass) {
			inTriangle = false;
			ShowMirrored(false);
		}
	}

	public void OrbitAnimation()
	{
		// Turns about a fixed world point at 160 degrees per second, about 2.7 degrees per frame
		// at 60 fps; animationTime adds up the seconds.
		transform.RotateAround(new Vector3(2.22f, 0.575f), Vector3.back, 160 * Time.deltaTime);
		animationTime += Time.deltaTime;
	}

	void Start()
	{
		// Clones get children = true before their own Start runs, so they skip this block and
		// never clone themselves.
		if (!children) {
			controller = GameObject.Find ("Controller").GetComponent<ParisController> ();
			controller.higherLayer++;
			transform.GetComponent<SpriteRenderer> ().sortingOrder = controller.higherLayer;

			subGlass = new List<ParisGlass> ();

			int higherLayer = transform.GetComponent<SpriteRenderer> ().sortingOrder;

			if(!targetGlass) {
				foreach (GameObject angle in controller.mirroredAngles) {
					// Each clone starts invisible with its collider off, parented to its angle and
					// given the same local position, so the angle's transform alone places the
					// mirror image.
					Transform newMirr = Instantiate(transform, transform.position, Quaternion.identity) as Transform;
					ParisGlass gl = newMirr.GetComponent<ParisGlass>();
					gl.children = true;
					gl.GetComponent<SpriteRenderer>().sortingOrder = higherLayer;
					gl.collider2D.enabled = false;
					gl.transform.parent = angle.transform;
					gl.GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 0);
					gl.transform.localScale = Vector3.one * spawnScale;
					gl.transform.localPosition = transform.localPosition;
					subGlass.Add(gl);
				}
			}else{
				foreach (GameObject angle in controller.tMirroredAngles) {
					Transform newMirr = Instantiate(transform, transform.position, Quaternion.identity) as Transform;
					ParisGlass gl = newMirr.GetComponent<ParisGlass>();
					gl.children = true;
					gl.targetGlass = true;
					gl.collider2D.enabled = false;
					gl.transform.parent = angle.transform;
					gl.transform.localScale = Vector3.one * spawnScale;
					gl.transform.localPosition = transform.localPosition;
					gl.transform.localEulerAngles = transform.localEulerAngles;
					subGlass.Add(gl);
				}
			}
		}
	}

	void Update()
	{
		if (!children) {
			
			// Left of world x 2.46 the clones are hidden every frame, except for target or
			// orbiting glasses.
			if (transform.position.x < 2.46f && !targetGlass && !animationOn) {
				ShowMirrored(false);
			}
			
			if (inTriangle) {
				foreach (ParisGlass glass in subGlass) {
					// Copying local rather than world coordinates lets each clone's parent angle
					// map the movement to its mirrored place.
					glass.transform.localPosition = transform.localPosition;
					glass.transform.localEulerAngles = transform.localEulerAngles;
					if (!animationOn) {
						glass.GetComponent<SpriteRenderer> ().sortingOrder = renderer.sortingOrder;
					}
				}
			}
		}
		
		if (animationOn) {
			OrbitAnimation();
		}
		
		return;
	}
	
	public float spawnScale=7.14f;
}
