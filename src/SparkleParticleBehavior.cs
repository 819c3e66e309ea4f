/*
 * Sends a sparkle image along a random upward path, spinning it and fading it until it destroys
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class SparkleParticleBehavior : MonoBehaviour
{
    Vector2 dir;
    float rotationSpeed;
    Image image;
    Color color;

    void Start()
    {
        image = gameObject.GetComponent<Image>();
        color = gameObject.GetComponent<Image>().color;
        // A y from 0 to 1 keeps the path level or rising. After normalising, x is scaled by 250
        // and y by 500, so the speed lies between 250 and 500.
        dir = new Vector2(Random.value - 0.5f, Random.value);
        dir.Normalize();
        dir.x = dir.x * 250;
        dir.y = dir.y * 500;
        gameObject.GetComponent<Rigidbody2D>().velocity = dir;

        rotationSpeed = Random.Range(0.2f, 2f);
        // The spin runs against the horizontal drift.
        if (dir.x > 0) {
            rotationSpeed = rotationSpeed * -1;
        }
    }

    void Update() {
        
    }

    void FixedUpdate() {
        gameObject.transform.Rotate(0f, 0f, rotationSpeed);

        // From an alpha of 1, this takes about 40 fixed steps.
        color.a -= 0.025f;
        image.color = color;

        if (image.color.a <= 0f) {
            Destroy(gameObject);
        }
    }
}
