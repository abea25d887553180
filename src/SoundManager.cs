/*
 * Keeps one audio manager across scene loads, with a music source and a sound source whose on and
 * off settings are PlayerPrefs ints. Awake mutes each source from its saved setting, so both
 * sources must be assigned before it runs. soundOnOff and musicOnOff flip the saved value and
 * re-mute their source, and the sound path also shows the given mark only while sound is on.
 */
using UnityEngine;

/// <summary>
/// Kept across scenes. Sound and music on/off are saved, on by default; a mark shows while on.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    public AudioSource musicSource;
    public AudioSource soundSource;
    public AudioClip introMusic;
    public AudioClip buttonSound;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        soundSource.mute = !IsOn("Sound");
        musicSource.mute = !IsOn("Music");
    }

    static bool IsOn(string setting)
    {
        // A missing key reads as 1, on; anything else, such as the 0 a flip writes, is off.
        return PlayerPrefs.GetInt(setting, 1) == 1;
    }

    public void SetMusicVolume(float volume)
    {
        musicSource.volume = volume;
    }

    public void toggleSoundButton(GameObject mark)
    {
        mark.SetActive(IsOn("Sound"));
    }

    public void toggleMusicButton(GameObject mark)
    {
        mark.SetActive(IsOn("Music"));
    }

    public void soundOnOff(GameObject mark)
    {
        PlayerPrefs.SetInt("Sound", IsOn("Sound") ? 0 : 1);
        soundSource.mute = !IsOn("Sound");
        toggleSoundButton(mark);
    }

    public void musicOnOff(GameObject menu)
    {
        PlayerPrefs.SetInt("Music", IsOn("Music") ? 0 : 1);
        musicSource.mute = !IsOn("Music");
    }

    public void StopAllSounds()
    {
        musicSource.Stop();
        soundSource.Stop();
    }

    public void PlayIntroBgMusic()
    {
        musicSource.clip = introMusic;
        musicSource.Play();
    }

    public void SND_Button()
    {
        soundSource.PlayOneShot(buttonSound);
    }
}
