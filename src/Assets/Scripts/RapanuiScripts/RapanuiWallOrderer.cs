/*
 * Sets this renderer's sorting order from its parent's grid row, so lower rows draw in front.
 */
using UnityEngine;

public class RapanuiWallOrderer : MonoBehaviour 
{
	void Start()
	{
		Vector3 conv = new Vector3((transform.parent.position.x+2.5f)/0.62f, (2.5f-transform.parent.position.y)/0.62f, 0);
		renderer.sortingOrder = Mathf.RoundToInt(conv.y)+10;
	}
}
