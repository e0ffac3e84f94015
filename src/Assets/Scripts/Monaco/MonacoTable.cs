/*
 * Plays the Puk clip at the world origin when the table is clicked and sound is enabled.
 */
using UnityEngine;

public class MonacoTable : MonoBehaviour {

	public AudioClip Puk;

	void OnMouseDown()
	{
		if(Global.instance.userDataManager.SoundEnabled && Puk != null)
			AudioSource.PlayClipAtPoint(Puk, Vector2.zero);
	}
}
