/*
 * Raises a white steam image by 2.5 times speed each fixed step and fades it, destroying it once
 * it is transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class SteamParticleBehavior : MonoBehaviour
{
    Vector2 pos;
    public float speed;
    
    Image image;
    Color color;

    void Start()
    {
        pos = gameObject.transform.position;
        image = gameObject.GetComponent<Image>();
        color = Color.white;
    }

    void FixedUpdate()
    {
        pos.y += 2.5f * speed;
        gameObject.transform.position = pos;

        // From an alpha of 1, it vanishes after about 67 fixed steps.
        color.a -= 0.015f;
        image.color = color;

        if (image.color.a <= 0f) {
            Destroy(gameObject);
        }
    }
}
