/*
 * Turns the ring of pieces around a clicked circle by 60 degrees at 180 degrees per second. It
 * then snaps each piece onto the grid and tells MarrakechController that the rotation is done. The
 * static anyRotating flag allows only one rotation at a time across all circles. While hints are
 * active, circles marked m_hintBlockedMove ignore clicks.
 */
using System.Collections.Generic;
using UnityEngine;

public class MarrakechCircle : MonoBehaviour {

	public AudioClip rotateSound;

	private const int rotateSpeed = 180;

	private float leftAngle = 60;
	private bool rotating = false;
	private List<Transform> circles;
	private MarrakechController controller;
	static bool anyRotating = false;

	[HideInInspector]
	public bool m_hintBlockedMove;

	void Start() {
		controller = GameObject.Find("controller").GetComponent<MarrakechController>();
	}
	
	void Update() {
		if (rotating) {
			float angle = rotateSpeed * Time.deltaTime;
			leftAngle -= angle;
			// On the last frame, the overshoot is taken off so the total is exactly 60; for
			// example, with 5 degrees left and a 9-degree step, leftAngle becomes -4 and only 5
			// degrees are applied.
			if (leftAngle < 0)
				angle += leftAngle;
			foreach (var t in circles) {
				t.RotateAround(transform.position, new Vector3(0, 0, 1), -angle);
				// Resetting the local rotation keeps every piece upright while its position
				// orbits.
				t.localRotation = Quaternion.identity;
			}
			if (leftAngle < 0) {
				foreach (var t in circles) {
					t.GetComponent<MarrakechCircle>().SnapToGrid();
				}
				rotating = false;
				anyRotating = false;
				controller.CircleRotated();
			}
		}
	}

	bool HintNotAllow() {
		return HintHelper.IsHintsInGame && m_hintBlockedMove;
	}

	void OnMouseDown() {
		if (!anyRotating && !controller.won && !this.HintNotAllow()) {
			Collider2D[] hitColliders = Physics2D.OverlapCircleAll(transform.position, 1);
			// Needs this circle plus six neighbours within radius 1; edge circles with fewer do
			// nothing.
			if (hitColliders.Length < 7)
				return;
			circles = new List<Transform>{};
			foreach (var c in hitColliders) {
				if (c.gameObject == gameObject)
					continue;
				circles.Add(c.transform);
			}
			leftAngle = 60;
			rotating = true;
			anyRotating = true;
			if (Global.instance.userDataManager.SoundEnabled && rotateSound != null) {
				AudioSource.PlayClipAtPoint(rotateSound, new Vector3(0, 0, 0));
			}
		}
	}

	private void SnapToGrid() {
		Vector3 pos = transform.localPosition;
		// Rounds to a 0.5 by 0.85 lattice, which clears the floating-point drift left by the
		// rotation.
		pos.x = Mathf.Round(pos.x / 0.5f) * 0.5f;
		pos.y = Mathf.Round(pos.y / 0.85f) * 0.85f;
		transform.localPosition = pos;
	}
}
