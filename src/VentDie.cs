/*
 * Lets the scene's VentCover fall under physics and destroys it 10 seconds later; ventDie first
 * pushes it up and to the left and spins it at 360 degrees per second.
 */
using UnityEngine;

public static class VentDie
{
    public static void ventDie() {
        Rigidbody2D body = GameObject.Find("VentCover").GetComponent<Rigidbody2D>();
        body.simulated = true;
        body.AddForce(new Vector2(-6000, 65000));
        body.angularVelocity = 360;
        Object.Destroy(GameObject.Find("VentCover"), 10);
    }

    public static void ventNotDie() {
        GameObject.Find("VentCover").GetComponent<Rigidbody2D>().simulated = true;
        Object.Destroy(GameObject.Find("VentCover"), 10);
    }
}
