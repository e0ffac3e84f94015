/*
 * Holds the shared managers and publishes itself as instance in Awake; other scripts reach them
 * through Global.instance.
 */
using UnityEngine;

public class Global : MonoBehaviour
{
    public static Global instance { get; private set; }

    public FadeInOut fader;
    public MusicPlayer musicPlayer;
    public UserDataManager userDataManager;
    public ContentManager contentManager;
    public AchievementManager achievementManager;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
    }
}
