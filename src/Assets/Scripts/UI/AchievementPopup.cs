/*
 * Achievement popup whose only behavior is destroying its own game object in Hide.
 */
using UnityEngine;

public class AchievementPopup : MonoBehaviour
{
    private void Hide()
    {
        Destroy(gameObject);
    }

}
