/*
 * Toggle switch for a static mode flag. Each press flips state, multiplies three shared payout
 * scalars by 8 or divides them by 8, refreshes upgrade data, and swaps the sprite and sound.
 * Turning it on also starts scene 45 after half a second. initSwitch must run first to load the
 * sprites and sounds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ProgSwitch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public static bool state = false; //Prog Mode

    /// <summary>
    /// Repeat down events are ignored until the pointer is released, so one press flips the switch
    /// once.
    /// </summary>
    private bool pressed = false;

    private static Sprite onSprite;
    private static Sprite offSprite;

    private static AudioClip switchOnSound;
    private static AudioClip switchOffSound;

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        if(!pressed)
        {
            state = !state;
            toggleEffect();
            UpgradeHandler.updateUpgradeData();
            if (state)
            {
                gameObject.GetComponent<Image>().sprite = onSprite;
                Controller.AudioSource.PlayOneShot(switchOnSound);
                Controller.self.delayedStartScene(0.5f, 45, false);

            }
            else
            {
                gameObject.GetComponent<Image>().sprite = offSprite;
                Controller.AudioSource.PlayOneShot(switchOffSound);
            }
        }
        pressed = true;
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        pressed = false;
    }

    private void toggleEffect()
    {
        // Multiplying and dividing by 8 undo each other, so an even number of flips returns the
        // scalars to their starting values.
        if (!state)
        {
            Controller.BaseButtonScalar /= 8;
            GaugeBehavior.upgradeScalar /= 8;
            Controller.TankScalar /= 8;
        }
        else
        {
            Controller.BaseButtonScalar *= 8;
            GaugeBehavior.upgradeScalar *= 8;
            Controller.TankScalar *= 8;
        }
    }

    public static void initSwitch()
    {
        onSprite = Resources.Load<Sprite>("Sprites/ConsoleSwitchOn");
        offSprite = Resources.Load<Sprite>("Sprites/ConsoleSwitchOff");

        switchOnSound = Resources.Load<AudioClip>("Audio/CodeInputSound");
        switchOffSound = Controller.SwitchSound;
    }
}
