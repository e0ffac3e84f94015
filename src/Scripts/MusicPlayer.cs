/*
 * Plays background music through one audio source, gated by the saved music setting. Stopping
 * fades the volume out in Update before stopping and restoring full volume; turning music on
 * cancels a fade in progress.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    public AudioSource audioSource;

    private bool fadingOut;

    public bool MusicEnabled
    {
        get
        {
            return Global.instance.userDataManager.MusicEnabled;
        }
        set
        {
            Global.instance.userDataManager.MusicEnabled = value;
            if (value)
            {
                audioSource.Play();
                audioSource.volume = 1;
                fadingOut = false;
            } 
            else
            {
                Stop();
            }
        }
    }

    void Awake()
    {
        // Starts music when loaded only if the saved setting allows it.
        if (Global.instance.userDataManager.MusicEnabled)
        {
            audioSource.Play();
        }
    }

    public void Play() 
    {
        if (Global.instance.userDataManager.MusicEnabled && !audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }

    public void Stop()
    {
        // Only starts the fade; a silent source is left as it is.
        if (audioSource.isPlaying)
        {
            fadingOut = true;
        }
    }

    void Update()
    {
        if (fadingOut)
        {
            // Volume falls by 4 per second, so from 1 it reaches 0 in 0.25 s.
            audioSource.volume -= Time.deltaTime / 0.25f;
            if (audioSource.volume <= 0)
            {
                audioSource.Stop();
                audioSource.volume = 1;
                fadingOut = false;
            }
        }
    }
}
