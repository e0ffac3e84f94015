/*
 * Stores player settings and progress in PlayerPrefs under prefixed keys and saves right after
 * every write. Menu position and the sound and music flags are read once in Awake and then served
 * from fields. Progress, achievements and generic settings are read from PlayerPrefs on each call.
 * SetLevelCompleted relies on LevelSelectController's static game and level.
 */
using UnityEngine;

public class UserDataManager : MonoBehaviour
{
    /// <summary>
    /// Prefixes keep the groups apart: achievement "Luxor_finish" is stored as
    /// achievments_Luxor_finish, and setting "x" as settings_x.
    /// </summary>
    private static string settingsPrefsKey = "settings_";
    private static string gameProgressPrefsKey = "progress_";
    private static string achievementsPrefsKey = "achievments_";
    private static string completedGamesPrefsKey = "completedGames";
    private static string menuPositionPrefsKey = "menuPosition";
    private static string soundEnabledPrefsKey = "sound";
    private static string musicEnabledPrefsKey = "music";

    private float menuPosition;

    public float MenuPosition
    {
        get
        {
            return menuPosition;
        }
        set
        {
            menuPosition = value;
            PlayerPrefs.SetFloat(menuPositionPrefsKey, value);
            PlayerPrefs.Save();
        }
    }

    private bool soundEnabled;
    public bool SoundEnabled
    {
        get
        {
            return soundEnabled;
        }
        set
        {
            soundEnabled = value;
            PlayerPrefs.SetInt(soundEnabledPrefsKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    private bool musicEnabled;
    public bool MusicEnabled
    {
        get
        {
            return musicEnabled;
        }
        set
        {
            musicEnabled = value;
            PlayerPrefs.SetInt(musicEnabledPrefsKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    private void Awake()
    {
        menuPosition = PlayerPrefs.GetFloat(menuPositionPrefsKey, 0);
        // Music and sound default to on (1) when nothing was saved.
        musicEnabled = PlayerPrefs.GetInt(musicEnabledPrefsKey, 1) == 1;
        soundEnabled = PlayerPrefs.GetInt(soundEnabledPrefsKey, 1) == 1;
    }
    public void SetLevelCompleted()
    {
        string key = gameProgressPrefsKey + LevelSelectController.gameToLoad;
        int levelProgress = PlayerPrefs.GetInt(key, 0);
        // Progress counts finished levels per game: with progress 5, finishing level 5 raises it
        // to 6, while finishing level 3 changes nothing.
        if (levelProgress <= LevelSelectController.levelToLoad)
        {
            // shift levelToLoad to match [1, 16] range.
            levelProgress = LevelSelectController.levelToLoad + 1;
            // Progress 16 counts the game as completed once, since later replays of level 15 fail
            // the check above; any lower value flags the unlock animation instead.
            if (levelProgress == 16)
            {
                int completedGames = PlayerPrefs.GetInt(completedGamesPrefsKey, 0);
                PlayerPrefs.SetInt(completedGamesPrefsKey, ++completedGames);
            }
            else
            {
                LevelSelectController.playUnlockAnimation = true;
            }
            PlayerPrefs.SetInt(key, levelProgress);
            PlayerPrefs.Save();
        }
    }

    public int GetCompletedGames()
    {
        return PlayerPrefs.GetInt(completedGamesPrefsKey, 0);
    }

    public int GetCompletedLevels(string name)
    {
        return PlayerPrefs.GetInt(gameProgressPrefsKey + name, 0);
    }

    public void SetAchievement(string name)
    {
        PlayerPrefs.SetInt(achievementsPrefsKey + name, 1);
        PlayerPrefs.Save();
    }

    public bool GetAchievement(string name)
    {
        int earned = PlayerPrefs.GetInt(achievementsPrefsKey + name, 0);
        // Only a stored 1 counts as earned; a missing key reads 0.
        return earned == 1 ? true : false;
    }

    public void SetBool(string name, bool val)
    {
        // SetBool and SetInt share the settings_ keys, so a name used for both reads back 1 or 0
        // as the int.
        PlayerPrefs.SetInt(settingsPrefsKey + name, val ? 1 : 0);
        PlayerPrefs.Save();
    }

    public bool GetBool(string name, bool defaultVal = false)
    {
        // The default goes in as 1 or 0, so an unsaved key returns defaultVal.
        int val = PlayerPrefs.GetInt(settingsPrefsKey + name, defaultVal ? 1 : 0);
        return val == 1 ? true : false;
    }

    public void SetInt(string name, int val)
    {
        PlayerPrefs.SetInt(settingsPrefsKey + name, val);
        PlayerPrefs.Save();
    }

    public int GetInt(string name, int defaultVal = 0)
    {
        return PlayerPrefs.GetInt(settingsPrefsKey + name, defaultVal);
    }
}
