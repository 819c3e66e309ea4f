using UnityEngine;
using TMPro;

public class GaugeBehavior : MonoBehaviour
{
    public static int pressure = 0;
    public static float displayPressure = 0;

    private Vector3 rotation;

    private static float timer = 0;

    public static float upgradeScalar = 1;

    public static bool broken = false;
    public static bool breakGrace = true;

    public static int stress = 0;

    private bool feedbackTrigger;

    private GameObject lowPressureParticle;

    private void Start()
    {
        lowPressureParticle = Resources.Load<GameObject>("Prefabs/LowPressureParticle");
    }

    void Update()
    {
        if (DialogueBox.Canvas.enabled || Controller.endingTriggered != 0 || broken || Controller.paused || Controller.NewspaperCanvas.enabled)
            return;

        if(stress > 10 && !Controller.linesPlayed.Contains(31))
        {
            if(breakGrace) 
            {
                stress = -99;
                breakGrace = false;
            }
            else
            {
                stress = 0;
                Controller.self.breakGauge();
            }
        }
        // Stress resets whenever pressure is more than 10 below capacity, so it can only stand
        // while pressure is near full.
        if(stress != 0 && pressure < Controller.GaugeCapacity-10)
        {
            stress = 0;
        }

        timer += Time.deltaTime;
        if (timer > 0.225f)
        {
            timer = 0;
            if(pressure > 0)
            {
                // With pressure 10, the cube 1000 gives log 3, and (3+1)*2 is 8; with 2 upgrades
                // that is 8*2/2 = 8, and a scalar of 1 pays 8.
                Controller.increaseCounter((int)(upgradeScalar * (int)((System.Math.Log10(System.MathF.Pow(pressure, 3))+1) *2 * UpgradeHandler.buttonData[1].upgrades/2d)), gameObject.transform.position, UpgradeHandler.buttonData[1].upgradeStage+1, false);
                pressure--;
            }
        }

        if (pressure > 20 && !feedbackTrigger)
            feedbackTrigger = true;
        // The sound and particle fire once each time pressure falls below 20 after having gone
        // above it.
        if (pressure < 20 && feedbackTrigger)
        {
            feedbackTrigger = false;
            Controller.AudioSource.PlayOneShot(Controller.gaugeLowPressureSound);
            Controller.createParticle(gameObject.transform.position, lowPressureParticle);
        }
            

        // The needle closes 1.5 times the gap per second and turns to 50 degrees minus the shown
        // pressure, so pressure 0 gives 50.
        displayPressure += (pressure - displayPressure) * Time.deltaTime *1.5f;
        rotation.z = 50 - displayPressure;
        gameObject.transform.rotation = Quaternion.Euler(rotation);
    }
}
