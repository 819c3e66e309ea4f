/*
 * Plays an intro splash: the image fades in over 0.5 s, holds, fades out from 2.55 s to 3.05 s,
 * and then scene 1 loads; a click, Space, Return or Escape loads it at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MirerelIntro : MonoBehaviour
{
    private float timer = 0;
    private Image image;
    // Start is called before the first frame update
    void Start()
    {
        image = gameObject.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene(1);
        }

        timer += Time.deltaTime;

        if (timer < 0.5f)
            image.color = new Color(1, 1, 1, timer / 0.5f);
        if (timer > 2.55f)
            image.color = new Color(1, 1, 1, 1 - (timer-2.55f) / 0.5f);

        if (timer > 3.05f)
            SceneManager.LoadScene(1);
    }
}
