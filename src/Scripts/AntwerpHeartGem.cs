/*
 * Grants the heart achievement on the first click and plays its animation; later clicks do
 * nothing.
 */
using UnityEngine;

public class AntwerpHeartGem : MonoBehaviour
{
	void OnMouseDown()
	{
        if (!Global.instance.achievementManager.IsEarned("Antwerp_heart"))
        {
            Global.instance.achievementManager.Earn("Antwerp_heart");

            GetComponent<Animator>().SetTrigger("antwerp_heart_gem");
        }
    }
}
