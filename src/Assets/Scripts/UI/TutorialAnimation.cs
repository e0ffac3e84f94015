/*
 * Finds the TutorialContent object at Start and forwards DestoyTutorial to its controller, which
 * destroys that object.
 */
using UnityEngine;

public class TutorialAnimation : MonoBehaviour {
    
    TutorialController tutorialContent;

    void Start()
    {
        tutorialContent = GameObject.Find("TutorialContent").GetComponent<TutorialController>();
    }
    public void DestoyTutorial()
    {
        tutorialContent.DestroySelf();
    }
}
