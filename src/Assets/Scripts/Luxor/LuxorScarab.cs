/*
 * Plays the scarab's sound and animation when it is clicked, records the scarab achievement for
 * the current level, and also grants the overall scarab achievement once levels 0, 1, 5, 11 and 14
 * each have theirs.
 */
using UnityEngine;

public class LuxorScarab : MonoBehaviour {

	public AudioClip scarabSound;

	private void OnMouseDown() {
		if (Global.instance.userDataManager.SoundEnabled) {
			AudioSource.PlayClipAtPoint(scarabSound, new Vector3(0, 0, 0));
		}
		// Disabling the collider stops any further clicks, so the achievement is earned only once
		// per spawn.
		GetComponent<BoxCollider2D>().enabled = false;
		GetComponent<Animator>().SetTrigger("Clicked");

		ProcessScarabAchievement();
	}

	private void ProcessScarabAchievement() {
		Global.instance.achievementManager.Earn("Luxor_scarab_" + LevelSelectController.levelToLoad);
		if (Global.instance.achievementManager.IsEarned("Luxor_scarab_0") && 
			Global.instance.achievementManager.IsEarned("Luxor_scarab_1") &&
			Global.instance.achievementManager.IsEarned("Luxor_scarab_5") &&
			Global.instance.achievementManager.IsEarned("Luxor_scarab_11") &&
			Global.instance.achievementManager.IsEarned("Luxor_scarab_14")) {
			{
				Global.instance.achievementManager.Earn("Luxor_scarab");
			}
		}
	}
}
