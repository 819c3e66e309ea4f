/*
 * Floating number that each physics step rises by 4 times its parent's x scale and loses 0.015
 * alpha, so it destroys its object after about 67 steps.
 */
using TMPro;
using UnityEngine;

public class NumberParticleBehavior : MonoBehaviour
{
    private Vector2 pos;
    private float speed;
    private TextMeshProUGUI textMesh;
    private Color color;

    // Start is called before the first frame update
    void Start()
    {
        pos = gameObject.transform.position;
        textMesh = gameObject.GetComponent<TextMeshProUGUI>();
        color = Color.white;
        speed = transform.parent.localScale.x;
    }

    void FixedUpdate()
    {
        pos.y += 4 * speed;
        gameObject.transform.position = pos;
        color.a -= 0.015f;
        textMesh.color = color;

        if(textMesh.color.a <= 0)
        {
            Destroy(gameObject);
        }
    }
}
