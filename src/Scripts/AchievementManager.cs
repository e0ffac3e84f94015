/*
 * Records achievements in the user data and, the first time each is earned, spawns its popup
 * prefab and plays a sound. State lives in UserDataManager through Global.instance, so Global must
 * exist first. Earn stores the name before the switch, so a name with no matching case is still
 * saved as earned but shows nothing, and a repeat call does nothing at all.
 */
using UnityEngine;
using System.Xml.Serialization;

public class AchievementManager : MonoBehaviour
{
    /// <summary>
    /// Played at the world origin; a null clip is skipped.
    /// </summary>
    public AudioClip achievementSound;
    /// <summary>
    /// Popup prefabs, one per case of the switch in Earn; each must be assigned for its popup to
    /// appear.
    /// </summary>
    public Transform luxorFinishAchievement;
    public Transform marrakechFinishAchievement;
    public Transform parisFinishAchievement;
    public Transform monacoFinishAchievement;
    public Transform antwerpFinishAchievement;
    public Transform beijingFinishAchievement;
    public Transform rapanuiFinishAchievement;
    public Transform londonFinishAchievement;
    public Transform brainFinishAchievement;
    public Transform antwerpCutAchievement;
    public Transform antwerpHeartAchievement;
    public Transform beijingTianAchievement;
    public Transform beijingUnmistakableAchievement;
    public Transform londonInsigniaAchievement;
    public Transform luxorOsirisAchievement;
    public Transform luxorScarabAchievement;
    public Transform marrakechWonderAchievement;
    public Transform monacoUnluckyAchievement;
    public Transform monacoThreeDicesAchievement;
    public Transform parisThriftAchievement;

    /// <summary>
    /// Reads the stored flag only; an unknown name reads as not earned because the lookup defaults
    /// to 0.
    /// </summary>
    public bool IsEarned(string achievementName)
    {
        return Global.instance.userDataManager.GetAchievement(achievementName);
    }

    public void Earn(string achievementName)
    {
        // Check-then-set makes Earn idempotent: popup and sound happen only on the first call for
        // each name.
        bool alredyEarned = Global.instance.userDataManager.GetAchievement(achievementName);
        if (!alredyEarned)
        {
            Global.instance.userDataManager.SetAchievement(achievementName);
            // Names must match exactly and are case-sensitive, for example "Luxor_finish"; any
            // other string reaches default.
            switch (achievementName)
            {
                case "Luxor_finish":
                    Instantiate(luxorFinishAchievement);
                    PlaySound();
                    break;
                case "Marrakech_finish":
                    Instantiate(marrakechFinishAchievement);
                    PlaySound();
                    break;
                case "Paris_finish":
                    Instantiate(parisFinishAchievement);
                    PlaySound();
                    break;
                case "Monaco_finish":
                    Instantiate(monacoFinishAchievement);
                    PlaySound();
                    break;
                case "Antwerp_finish":
                    Instantiate(antwerpFinishAchievement);
                    PlaySound();
                    break;
                case "Beijing_finish":
                    Instantiate(beijingFinishAchievement);
                    PlaySound();
                    break;
                case "Rapanui_finish":
                    Instantiate(rapanuiFinishAchievement);
                    PlaySound();
                    break;
                case "London_finish":
                    Instantiate(londonFinishAchievement);
                    PlaySound();
                    break;
                case "Brain_finish":
                    Instantiate(brainFinishAchievement);
                    PlaySound();
                    break;
                case "Antwerp_cut":
                    Instantiate(antwerpCutAchievement);
                    PlaySound();
                    break;
                case "Antwerp_heart":
                    Instantiate(antwerpHeartAchievement);
                    PlaySound();
                    break;
                case "Beijing_tian":
                    Instantiate(beijingTianAchievement);
                    PlaySound();
                    break;
                case "Beijing_unmistakable":
                    Instantiate(beijingUnmistakableAchievement);
                    PlaySound();
                    break;
                case "London_insignia":
                    Instantiate(londonInsigniaAchievement);
                    PlaySound();
                    break;
                case "Luxor_osiris":
                    Instantiate(luxorOsirisAchievement);
                    PlaySound();
                    break;
                case "Luxor_scarab":
                    Instantiate(luxorScarabAchievement);
                    PlaySound();
                    break;
                case "Marrakech_wonder":
                    Instantiate(marrakechWonderAchievement);
                    PlaySound();
                    break;
                case "Monaco_unlucky":
                    Instantiate(monacoUnluckyAchievement);
                    PlaySound();
                    break;
                case "Monaco_three_dices":
                    Instantiate(monacoThreeDicesAchievement);
                    PlaySound();
                    break;
                case "Paris_thrift":
                    Instantiate(parisThriftAchievement);
                    PlaySound();
                    break;
                // Unknown names were already stored as earned above, with no popup or sound.
                default:
                    break;
            }
        }

    }

    private void PlaySound()
    {
        // Reads the sound setting on every call, so toggling sound takes effect at once.
        if (Global.instance.userDataManager.SoundEnabled && (achievementSound != null))
        {
            // PlayClipAtPoint creates a temporary audio source that removes itself when the clip
            // ends.
            AudioSource.PlayClipAtPoint(achievementSound, Vector3.zero);
        }
    }
}
