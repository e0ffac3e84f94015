/*
 * Lets the player drag a board block along its one axis, between limits found by raycasting toward
 * neighbouring blocks, then snaps it onto a 0.78-unit grid and eases it there. OnMouseDown sets
 * the drag limits, OnMouseDrag clamps the block between them, and OnMouseUp rounds the position
 * into the integer x and y cell and reports it to LuxorController. While hints are running, only
 * the block whose hint sprite is showing responds to input. The hint sprite is created in Start,
 * starts fully transparent, and the controller fades and moves it.
 */
using UnityEngine;

public class LuxorBlock : MonoBehaviour {

	public enum Rotation {Horizontal, Vertical};

	/// <summary>
	/// Grid cell, with x growing rightward and y growing downward, so y is the negated local y
	/// divided by 0.78.
	/// </summary>
	public int x, y;
	public Rotation rotation;
	public bool disabled;
	public int rayCastLayer;
	public Transform m_hintPrefab;

	/// <summary>
	/// Mouse and block positions captured at press, so a drag moves the block by the mouse offset
	/// and does not jump it to the cursor.
	/// </summary>
	Vector3 startMousePosition;
	Vector3 startBlockPosition;
	float minLimit, maxLimit;
	SpriteRenderer spriteRenderer;
	Vector3 targetPosition;
	bool moving = false;
	/// <summary>
	/// Makes sure BlockFirstMoved is reported at most once for this block.
	/// </summary>
	bool alreadyMoved = false;
	Vector2 startPosition;
	LuxorController controller;
	SpriteRenderer m_hintRenderer;

	void Start() {
		m_hintRenderer = ((Transform)Instantiate(m_hintPrefab, Vector3.zero, Quaternion.identity)).GetComponent<SpriteRenderer>();
		m_hintRenderer.transform.position = transform.position;
		Color c = m_hintRenderer.color;
		c.a = 0;
		m_hintRenderer.color = c;
		controller = GameObject.Find("controller").GetComponent<LuxorController>();
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		rayCastLayer = (1 << LayerMask.NameToLayer("Block"));
		startPosition = transform.position;
	}

	public Transform GetHintComponent() {
		return m_hintRenderer.transform;
	}

	void Update() {
		if (moving) {
			// Eases toward the snapped cell at 2 units per second; moving is cleared only on an
			// exact match, which MoveTowards reaches on the last step.
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, targetPosition, 2f * Time.deltaTime);
			if (Vector3.Distance(transform.localPosition, targetPosition) == 0) moving = false;
		}
	}

	bool HintMoveNotAllow() {
		bool hintVisible = this.GetHintComponent().GetComponent<SpriteRenderer>().color.a > 0.1f;
		// True when hints are active and this block's hint is hidden (alpha 0.1 or less), which
		// blocks input on every other block.
		return HintHelper.IsHintsInGame && !hintVisible;
	}

	void OnMouseDown() {
		if (HintMoveNotAllow()) {
			return;
		}
		startMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		startBlockPosition = transform.position;

		// Offset of half the sprite width right and half its height down, so the rays start from
		// the sprite's centre.
		Vector3 S = new Vector3(spriteRenderer.bounds.size.x, -spriteRenderer.bounds.size.y, 0) / 2;
		if (rotation == Rotation.Vertical) {
			RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position + S, new Vector3(0, -1, 0),10,rayCastLayer);
			// hits[1] skips the first hit, which is this block's own collider where the ray
			// starts; adding the height keeps the block's pivot above the block below it.
			minLimit = hits[1].point.y + spriteRenderer.bounds.size.y;
			hits = Physics2D.RaycastAll(transform.position + S, new Vector3(0, 1,0),10,rayCastLayer);
			maxLimit = hits[1].point.y;
		} 
		else {
			RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position + S, new Vector3(-1, 0,0),10,rayCastLayer);

			minLimit = hits[1].point.x;
			hits = Physics2D.RaycastAll(transform.position + S, new Vector3(1, 0,0),10,rayCastLayer);

			if(hits.Length >= 2) {
				// Subtracting the width stops the block's right side at the neighbour; with a
				// 1.56-wide block and a hit at 3.12, the pivot stops at 1.56. With no neighbour
				// hit, the right side is left unbounded.
				maxLimit = hits[1].point.x - spriteRenderer.bounds.size.x;
			} else {
				maxLimit = float.MaxValue;
			}
		}
	}

	void OnMouseDrag() {
		if (HintMoveNotAllow()) {
			return;
		}
		if (!disabled) {
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector3 pos = mousePos - startMousePosition + startBlockPosition;
			if (rotation == Rotation.Vertical) {
				pos.y = Mathf.Clamp(pos.y, minLimit, maxLimit);
				transform.position = new Vector3(transform.position.x, pos.y, transform.position.z);	
			} else {
				pos.x = Mathf.Clamp(pos.x, minLimit, maxLimit);
				transform.position = new Vector3(pos.x, transform.position.y, transform.position.z);
			}
		}
		
	}

	void OnMouseUp() {
		if (HintMoveNotAllow()) {
			return;
		}
		if (!disabled) {
			// Counts as a first move only after the block has gone more than 0.5 units from where
			// it spawned.
			if (!alreadyMoved && Vector2.Distance(transform.position, startPosition) > 0.5f) {
				alreadyMoved = true;
				controller.BlockFirstMoved();
			}
			Vector3 pos = transform.localPosition;
			// Example: local x 1.0 gives 1.0/0.78 = 1.28, which rounds to 1, so the block snaps to
			// 0.78 and cell x = 1.
			pos.x = Mathf.Round(pos.x / 0.78f) * 0.78f;
			pos.y = Mathf.Round(pos.y / 0.78f) * 0.78f;
			x = (int)Mathf.Round(pos.x / 0.78f);
			y = (int)Mathf.Round(-pos.y / 0.78f);
			targetPosition = pos;
			GameObject.Find("controller").GetComponent<LuxorController>().BlockOnPlace(this);
			moving = true;
		}
	}
}
