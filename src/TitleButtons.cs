/*
 * Handles pointer input for title-screen and menu buttons, choosing what a left click does from
 * the clicked object's name. Scene objects shared by every instance are held in static fields
 * filled in Start. This lets a click on any button show the quit dialog, page the credits, change
 * volumes or start the game. Hover enter and exit play a sound for objects tagged Menu and set an
 * Animator's Hover flag. They are also passed to UpgradeHandler, which ignores objects that are
 * not its upgrade buttons. Starting the game fades the screen and music, fades the title and loads
 * scene 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class TitleButtons : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// These fields are static, so every instance shares one reference each; the credits page index
    /// and sprite list are likewise common to all buttons.
    /// </summary>
    static GameObject quitConfirmation;
    static Image creditsBackground;
    static GameObject CreditsNext;
    static GameObject CreditsBack;
    static GameObject Credits;
    static int creditsIndex = 0;
    static List<Sprite> creditsSprites = new List<Sprite>();
    static AudioSource music;

    void Start() {
        // Only the first instance looks this up, because deactivating the object hides it from
        // GameObject.Find for later instances.
        if (quitConfirmation == null) {
            quitConfirmation = GameObject.Find("QuitConfirmation");
            quitConfirmation.SetActive(false);
        }
        
        creditsBackground = GameObject.Find("CreditsBackground").GetComponent<Image>();
        CreditsNext = GameObject.Find("CreditsNext");
        CreditsBack = GameObject.Find("CreditsBack");
        Credits = GameObject.Find("Credits");
        music = GameObject.Find("AudioController").GetComponent<AudioSource>();

        // The list is static, so the count check stops later instances from adding duplicates; the
        // first fill loads Credits0 to Credits5 in order.
        for (int i = 0; i < 6; i++) {
            if (creditsSprites.Count < 6) {
                creditsSprites.Add(Resources.Load<Sprite>("Sprites/Credits/Credits" + i));
            }
        }
    }

    public virtual void OnPointerDown(PointerEventData eventData) {
        ClickHandler(gameObject, eventData);
    }

    /// <summary>
    /// Runs for every button with this script, upgrade buttons included; UpgradeHandler decides
    /// whether the hovered object is one of its own.
    /// </summary>
    public virtual void OnPointerEnter(PointerEventData eventdata) {
        if (gameObject.tag == "Menu") {
            gameObject.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audio/MenuHoverSound"));
        }

        UpgradeHandler.hoverEnter(gameObject, eventdata);

        Animator animator;
        if (gameObject.TryGetComponent(out animator)) {
            animator.SetBool("Hover", true);
        }
    }

    public virtual void OnPointerExit(PointerEventData eventData) {
        UpgradeHandler.hoverExit(gameObject, eventData);

        Animator animator;
        if (gameObject.TryGetComponent(out animator)) {
            animator.SetBool("Hover", false);
        }
    }

    /// <summary>
    /// Right and middle clicks do nothing. Every branch but the default plays the click sound: from
    /// the Credits object for the paging buttons, and from this object otherwise.
    /// </summary>
    void ClickHandler(GameObject go, PointerEventData eventData) {
        if (eventData.button == PointerEventData.InputButton.Left) {
            switch (go.name) {
                case "Start": { //start
                    Debug.Log("start");
                    StartCoroutine(startGame());
                    gameObject.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audio/MenuButtonSound"));
                    break;
                }
                case "Settings": { //settings
                    Debug.Log("settings");
                    gameObject.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audio/MenuButtonSound"));
                    // Each press flips the canvas, so one button both opens and closes the
                    // settings.
                    GameObject.Find("SettingsCanvas").GetComponent<Canvas>().enabled = !GameObject.Find("SettingsCanvas").GetComponent<Canvas>().enabled;
                    break;
                }
                case "Credits": { //credits
                    gameObject.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audio/MenuButtonSound"));
                    // Whether it opens or closes, the credits restart at page 0 with only the Next
                    // button shown.
                    GameObject.Find("CreditsCanvas").GetComponent<Canvas>().enabled = !GameObject.Find("CreditsCanvas").GetComponent<Canvas>().enabled;
                    creditsIndex = 0;
                    creditsBackground.sprite = creditsSprites[0];
                    CreditsNext.SetActive(true);
                    CreditsBack.SetActive(false);
                    break;
                }
                case "CreditsNext": {
                    Credits.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audio/MenuButtonSound"));
                    creditsIndex += 1;
                    // Reaching index 5 of the six pages hides Next, and leaving index 0 shows
                    // Back.
                    creditsBackground.sprite = creditsSprites[creditsIndex];
                    if (creditsIndex == creditsSprites.Count - 1) {
                        CreditsNext.SetActive(false);
                    }
                    if (creditsIndex > 0) {
                        CreditsBack.SetActive(true);
                    }
                    break;
                }
                case "CreditsBack": {
                    Credits.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audio/MenuButtonSound"));
                    // This mirrors Next: index 0 hides Back, and any page before the last shows
                    // Next again.
                    creditsIndex -= 1;
                    creditsBackground.sprite = creditsSprites[creditsIndex];
                    if (creditsIndex == 0) {
                        CreditsBack.SetActive(false);
                    }
                    if (creditsIndex < creditsSprites.Count - 1) {
                        CreditsNext.SetActive(true);
                    }
                    break;
                }
                case "Quit": { //quit
                    Debug.Log("quit");
                    gameObject.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audio/MenuButtonSound"));
                    quitConfirmation.SetActive(true);
                    break;
                }
                case "QuitYes": {
                    gameObject.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audio/MenuButtonSound"));
                    Application.Quit();
                    break;
                }
                case "QuitNo": {
                    gameObject.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audio/MenuButtonSound"));
                    quitConfirmation.SetActive(false);
                    break;
                }
                //music
                case "MusicVolumeUp": {
                    gameObject.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audio/MenuButtonSound"));
                    // SettingsManager clamps the result to the range 0 to 10.
                    SettingsManager.adjustMusicVolume(1);
                    break;
                }
                case "MusicVolumeDown": {
                    gameObject.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audio/MenuButtonSound"));
                    SettingsManager.adjustMusicVolume(-1);
                    break;
                }
                //sfx
                case "SFXVolumeUp": {
                    gameObject.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audio/MenuButtonSound"));
                    SettingsManager.adjustSFXVolume(1);
                    break;
                }
                case "SFXVolumeDown": {
                    gameObject.GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Audio/MenuButtonSound"));
                    SettingsManager.adjustSFXVolume(-1);
                    break;
                }
                //shouldn't be *possible* to get here, since we catch all the buttons on this script but oh well ¯\_(ツ)_/¯
                default: {
                    Debug.Log("aaaaaaaaaaaaa");
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The method is static but is started through this instance's StartCoroutine, so it runs on
    /// this object. During the first 0.75 seconds, each frame sets the music volume to 0.75 minus
    /// timer/0.75 and the fade alpha to timer/0.75. At a timer of 0.375, that gives a volume of
    /// 0.25 and an alpha of 0.5.
    /// </summary>
    static IEnumerator startGame() {
        float timer = 0f;
        Image fade = GameObject.Find("Fade").GetComponent<Image>();
        // Letting the fade image catch raycasts keeps clicks from reaching the buttons under it
        // during the transition.
        fade.raycastTarget = true;
        Color fadeColor = fade.color;

        while (timer < 0.75f) {
            music.volume = 0.75f - (timer / 0.75f);
            fadeColor.a = timer / 0.75f;
            fade.color = fadeColor;

            timer += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(1.2f);

        Image title = GameObject.Find("Title").GetComponent<Image>();
        fade.raycastTarget = true;
        float opacity = 1f;
        // Opacity drops by 1.1 per second, so the title fades out in about 0.91 seconds.
        while (opacity > 0f) {
            opacity -= Time.deltaTime * 1.1f;
            title.color = new Color(1f, 1f, 1f, opacity);
                yield return null;
        }

        yield return new WaitForSeconds(2f);

        // After roughly 4.9 seconds in total, loads the scene at build index 2.
        SceneManager.LoadScene(2);
    }
}
