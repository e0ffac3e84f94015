/*
 * Forwards SetSorting calls made on this child to the rapanuiMoai on its parent.
 */
using UnityEngine;

public class RapanuiAnimationCallback : MonoBehaviour
{
	public void SetSorting()
	{
		transform.parent.GetComponent<rapanuiMoai>().SetSorting();
	}
}
