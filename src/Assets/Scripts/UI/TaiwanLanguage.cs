/*
 * Base class whose IsTaiwan always returns false, so ContentManager never selects the Taiwan
 * texts.
 */
using UnityEngine;

public class TaiwanLanguage : MonoBehaviour {
    
    public bool IsTaiwan()
    {
        return false;
    }
}
