/*
 * Stores three audio toggles in PlayerPrefs as 1 or 0, saving on every set.
 */
using UnityEngine;

public class Settings
{
    public static bool VoicesEnable
    {        
        // A missing key reads as 1, so each toggle starts enabled.
        get => PlayerPrefs.GetInt("VOICES_ENABLE", 1) == 1;        
        set {PlayerPrefs.SetInt("VOICES_ENABLE", value ? 1 : 0); PlayerPrefs.Save();}
    }
  
    public static bool FXEnable
    {
        get => PlayerPrefs.GetInt("FX_ENABLE", 1) == 1;
        set {PlayerPrefs.SetInt("FX_ENABLE", value ? 1 : 0); PlayerPrefs.Save();}
    }
    
    public static bool MusicEnable
    {
        get => PlayerPrefs.GetInt("MUSIC_ENABLE", 1) == 1;
        set {PlayerPrefs.SetInt("MUSIC_ENABLE", value ? 1 : 0); PlayerPrefs.Save();}
    }

}
