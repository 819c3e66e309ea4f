/*
 * Controls music playback and mixer levels through a mixer and music source that Start stores in
 * static fields, so the static methods work only once Start has run on an instance. Dialogue dims
 * the music, and a coroutine restores it when writing stops; settings values map linearly to
 * decibels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class AudioController : MonoBehaviour
{
    private static AudioMixer audioMixer;
    private static AudioSource musicSource;

    public static bool isPlaying = false;

    // Start is called before the first frame update
    void Start ()
    {
        audioMixer = Resources.Load<AudioMixer>("Audio/AudioMixer");
        musicSource = gameObject.GetComponent<AudioSource>();
    }

    public void dialogDim ()
    {
        Debug.Log(DialogueBox.writing);
        audioMixer.SetFloat("MusicVolume",-12f);
        StartCoroutine(resetMusicVolume());
    }

    public static void toggleMusic (bool state)
    {
        if (state)
        {
            musicSource.Play ();
            isPlaying = true;
        }
        else
        {
            musicSource.Stop ();
            isPlaying = false;
        }
    }

    /// <summary>
    /// Polls once per frame; the do-while waits at least one frame even if writing is already
    /// false, then restores 0 dB.
    /// </summary>
    private IEnumerator resetMusicVolume ()
    {
        do
        {
            yield return null;
        } while (DialogueBox.writing);
        audioMixer.SetFloat("MusicVolume",0f);
    }

    /// <summary>
    /// Value 0 gives -80 dB; any other value maps as value*4-20, so 5 gives 0 and 1 gives -16.
    /// </summary>
    public static void editSFX (int value)
    {
        if (value == 0)
        { audioMixer.SetFloat ("SFXSetting", -80f); }
        else
        { audioMixer.SetFloat ("SFXSetting", (value * 4) - 20); }
    }

    public static void editMusic (int value)
    {
        if (value == 0)
        { audioMixer.SetFloat ("MusicSetting", -80f); }
        else
        { audioMixer.SetFloat ("MusicSetting", (value * 4) - 20); }
    }
}
