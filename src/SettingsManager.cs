/*
 * Keeps the music and sound-effect volumes as static integers from 0 to 10, shows them in two text
 * labels and saves them to PlayerPrefs under "Music" and "SFX". Start finds the labels and loads
 * the saved values, or stores the defaults of 5 if none are saved. It then applies both values
 * through the adjust methods with a step of zero. Menu buttons call the same static methods with
 * plus or minus one; each call clamps the value, redraws the label, passes it to AudioController
 * and saves it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour { //weirdest scheme ever for sound handling
    public static int MusicVolume = 5;
    public static int SFXVolume = 5;
    static TextMeshProUGUI MusicVolumeDisplay;
    static TextMeshProUGUI SFXVolumeDisplay;

    void Start() {
        MusicVolumeDisplay = GameObject.Find("MusicVolumeDisplay").GetComponent<TextMeshProUGUI>();
        SFXVolumeDisplay = GameObject.Find("SFXVolumeDisplay").GetComponent<TextMeshProUGUI>();
        MusicVolumeDisplay.text = MusicVolume.ToString();
        SFXVolumeDisplay.text = SFXVolume.ToString();
        Application.runInBackground = true;

        if (!PlayerPrefs.HasKey("Music")) {
            PlayerPrefs.SetInt("Music", MusicVolume);
        } else {
            MusicVolume = PlayerPrefs.GetInt("Music");
        }

        if (!PlayerPrefs.HasKey("SFX")) {
            PlayerPrefs.SetInt("SFX", SFXVolume);
        } else {
            SFXVolume = PlayerPrefs.GetInt("SFX");
        }

        adjustMusicVolume(0);
        adjustSFXVolume(0);
    }

    /// <summary>
    /// Start must have run first, because this writes to the label that Start finds. An adjustment
    /// of 0 only clamps, redraws, reapplies and saves, which is how Start uses it.
    /// </summary>
    public static void adjustMusicVolume(int adj) {
        MusicVolume += adj;
        if (MusicVolume > 10) {
            MusicVolume = 10;
        } else if (MusicVolume < 0) {
            MusicVolume = 0;
        }

        MusicVolumeDisplay.text = MusicVolume.ToString();
        AudioController.editMusic(MusicVolume);

        PlayerPrefs.SetInt("Music", MusicVolume);
    }

    public static void adjustSFXVolume(int adj) {
        SFXVolume += adj;
        if (SFXVolume > 10) {
            SFXVolume = 10;
        } else if (SFXVolume < 0) {
            SFXVolume = 0;
        }

        SFXVolumeDisplay.text = SFXVolume.ToString();
        AudioController.editSFX(SFXVolume);

        PlayerPrefs.SetInt("SFX", SFXVolume);
    }
}
