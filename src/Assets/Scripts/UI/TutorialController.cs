/*
 * Destroys its own game object when DestroySelf is called, as TutorialAnimation does.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {
    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
