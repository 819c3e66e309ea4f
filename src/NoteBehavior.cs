/*
 * While no dialogue is writing and the game runs, plays the vent sound once and moves the object
 * down, with speed rising 0.175 per physics step to about 3.2 and then falling back; once speed is
 * below zero the component destroys itself.
 */
using UnityEngine;

public class NoteBehavior : MonoBehaviour
{
    float speed;

    private bool flipped;
    private bool soundPlayed;

    void FixedUpdate()
    {
        if (!DialogueBox.writing && !Controller.paused)
        {
            if(!soundPlayed)
            {
                Controller.AudioSource.PlayOneShot(Controller.VentSound);
                soundPlayed = true;
            }
            gameObject.transform.Translate(new Vector3(0, -speed, 0));
            if (speed < 0)
                Destroy(this);

            if(speed < 3.2f && !flipped)
            {
                speed += 0.175f;
                return;
            }
            flipped = true;
            speed -= 0.175f;
        }
    }
}
