using UnityEngine;

/// <summary>
/// Music on soundSource, one-shot sounds on effectSource, the cat's voice on catEventSource.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource soundSource;
    public AudioSource effectSource;
    public AudioSource catEventSource;

    bool backgroundMusicEnabled = true;

    void Awake()
    {
        instance = this;
    }

    public static void PlaySound(AudioClip clip)
    {
        instance.soundSource.clip = clip;
        instance.soundSource.Play();
    }

    public static void PlaySound(string path)
    {
        PlayEffectSound((AudioClip)Resources.Load(path));
    }

    public static void PlayEffectSound(AudioClip clip)
    {
        instance.effectSource.PlayOneShot(clip);
    }

    public static void PauseBackgroundMusic()
    {
        instance.soundSource.Pause();
    }

    public static void ResumeBackgroundMusic()
    {
        if (instance.backgroundMusicEnabled)
        {
            instance.soundSource.UnPause();
        }
    }

    public static bool IsMusicPlaying()
    {
        return instance.soundSource.isPlaying;
    }

    public static bool IsBackgroundMusicEnabled()
    {
        return instance.backgroundMusicEnabled;
    }

    /// <summary>
    /// Turning the music off stops it; turned on, the game starts its music again.
    /// </summary>
    public static void SetEnableBackgroundMusic(bool enable)
    {
        instance.backgroundMusicEnabled = enable;
        if (!enable)
        {
            instance.soundSource.Stop();
        }
    }
}
