using UnityEngine;

/// <summary>
/// Global effect and music mute for the pause and setting views, saved in PlayerPrefs. Music is the
/// looping AudioSources, effects are all the others the game has loaded or spawned.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private const string EffectMuteKey = "EffectMute";
    private const string BGMMuteKey = "BGMMute";

    public void ChangeEffectVolume()
    {
        Toggle(EffectMuteKey);
    }

    public bool IsEffectMute()
    {
        return PlayerPrefs.GetInt(EffectMuteKey, 0) == 1;
    }

    public void ChangeBGMVolume()
    {
        Toggle(BGMMuteKey);
    }

    public bool IsBGMMute()
    {
        return PlayerPrefs.GetInt(BGMMuteKey, 0) == 1;
    }

    private static void Toggle(string key)
    {
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) == 1 ? 0 : 1);
        ApplyMute();
    }

    /// <summary>
    /// Applies the saved mute state; called at start-up, after each scene load, after a level is
    /// built and on each toggle.
    /// </summary>
    public static void ApplyMute()
    {
        bool bgmMute = PlayerPrefs.GetInt(BGMMuteKey, 0) == 1;
        bool effectMute = PlayerPrefs.GetInt(EffectMuteKey, 0) == 1;
        foreach (AudioSource source in FindObjectsOfType<AudioSource>(true))
        {
            source.mute = source.loop ? bgmMute : effectMute;
        }
    }
}
