/*
 * Watches the mummy block each frame. When the right side of its collider reaches the "right_edge"
 * object, it locks dragging and calls LuxorController.Win once. After that it keeps sliding the
 * mummy toward x = 7.5.
 */
using UnityEngine;

public class MummyBlock : MonoBehaviour {

	public Transform FinishPosition;
	public BoxCollider2D BoxColider;
	public LuxorController Controller;
	public bool Win = false;

	void Start () {
		FinishPosition = GameObject.Find("right_edge").transform;
		Controller = GameObject.Find("controller").GetComponent<LuxorController>();
	}

	void Update () {
		if(!Win) {
			// Half the collider width is added to the centre, so the test uses the mummy's right
			// side.
			if (transform.position.x + BoxColider.size.x / 2 >= FinishPosition.position.x) {
				Debug.Log("Win!");
				GetComponent<LuxorBlock>().disabled = true;
				Win = true;
				Controller.Win();
			} 
		}
		if(Win) {
			transform.position = Vector3.MoveTowards(transform.position, new Vector3(7.5f, transform.position.y), 2f * Time.deltaTime);
		}
	}
}
