/*
 * Screen fades: fadeIn clears the Image on the object named Fade from opaque over 1.5 seconds.
 * fadeOut darkens this object's Image to black over 2 seconds while lowering the AudioController's
 * music, then waits 2 more seconds and quits the application. Both block pointer raycasts while
 * they run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Fade : MonoBehaviour
{
    public void fadeIn()
    {
        StartCoroutine(fadeInCo());
    }

    public void fadeOut()
    {
        StartCoroutine(fadeOutCo());
    }

    private IEnumerator fadeInCo()
    {
        float timer = 1.5f;
        Image fade = GameObject.Find("Fade").GetComponent<Image>();

        fade.raycastTarget = true;

        Color fadeColor = fade.color;

        fadeColor.a = 1;

        while(timer>0)
        {
            // Alpha is the remaining share of 1.5 s, so with 0.75 s left it is 0.5.
            fadeColor.a = timer / 1.5f;

            fade.color = fadeColor;
            timer -= Time.deltaTime;

            yield return null;
        }

        fade.raycastTarget = false;
    }

    private IEnumerator fadeOutCo()
    {
        float timer = 0f;
        Image fade = gameObject.GetComponent<Image>();
        AudioSource music = GameObject.Find("AudioController").GetComponent<AudioSource>();

        fade.raycastTarget = true;

        Color fadeColor = Color.black;

        fadeColor.a = 0;

        while (timer < 2)
        {
            music.volume = 1 - (timer / 2f);

            fadeColor.a = timer / 2f;

            fade.color = fadeColor;
            timer += Time.deltaTime;

            yield return null;
        }
        yield return new WaitForSeconds(2f);

        Application.Quit();
    }

}
