using UnityEngine;
using UnityEngine.UI;

public class ScrewBehavior : MonoBehaviour
{
    /// <summary>
    /// Shared across all screws, so the follow-up scene plays only for the first screw removed.
    /// </summary>
    static bool sceneStarted;
    private bool removed;

    public void removeScrew()
    {
        // Both the trigger exit and the pointer-up overlap can call this; the flag keeps the
        // removal to one time.
        if (removed)
            return;
        removed = true;

        gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Generic/ScrewHole");
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(16, 16);

        Controller.self.ScrewCheck();
        Controller.createParticle(gameObject.transform.position, Resources.Load<GameObject>("Prefabs/LowPressureParticle"));

        Controller.AudioSource.PlayOneShot(Controller.UnscrewSound);

        // Scene 40 with the music start plays if neither line 19 nor line 20 has been played;
        // otherwise scene 61 plays.
        if(!Controller.linesPlayed.Contains(19) && !Controller.linesPlayed.Contains(20) && !sceneStarted)
        {
            Controller.startScene(40, false, UpgradeHandler.buttonData[0].button.transform.parent.gameObject);
            StartCoroutine(Controller.self.startMusic());
            sceneStarted = true;
        }
        else if(!sceneStarted)
        {
            Controller.startScene(61, false);
            sceneStarted = true;
        }
    }

    public bool isRemoved()
    {
        return removed;
    }


}
