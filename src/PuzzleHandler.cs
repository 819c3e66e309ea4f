/*
 * Tracks three code puzzles, gauge, tank and grid, each checked against the latest entries in its
 * input history. Inputs count only while the screwdriver is active. A solved puzzle turns its
 * light green, bumps solvedCount and starts scene 41 plus that count, so the order of solving, not
 * the puzzle, picks scenes 42, 43 and 44. When all three are solved the ending begins. Start must
 * run before any input to create the lists and find the lights.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class PuzzleHandler
{
    public static List<GameObject> GridshotLights;

    /// <summary>
    /// Histories only grow, and only their tail is compared.
    /// </summary>
    private static List<int> gaugeInputs;
    private static List<int> tankInputs;
    private static List<Vector3> gridshotInputs;

    private static int solvedCount;

    public static bool gaugePuzzleSolved;
    public static bool gridshotPuzzleSolved;
    public static bool tankPuzzleSolved;

    public static bool endTriggered;

    private static GameObject TankPuzzleLight;
    private static GameObject GridshotPuzzleLight;
    private static GameObject GaugePuzzleLight;

    private static AudioClip CodeInputSound;

    public static void Start()
    {
        gaugeInputs = new List<int>();
        tankInputs = new List<int>();
        gridshotInputs = new List<Vector3>();
        TankPuzzleLight = GameObject.Find("TankPuzzleLight");
        GridshotPuzzleLight = GameObject.Find("GridshotPuzzleLight");
        GaugePuzzleLight = GameObject.Find("GaugePuzzleLight");
        CodeInputSound = Resources.Load<AudioClip>("Audio/CodeInputSound");

        Controller.self.StartCoroutine(Controller.self.GaugePuzzleTimerInc());
    }

    public static void Update()
    {
        // With dev tools on, F3, F4 and F5 force the grid, gauge and tank solves.
        if (Controller.devToolsEnabled)
        {
            if (Input.GetKeyDown(KeyCode.F3))
                gridshotSolved();

            if (Input.GetKeyDown(KeyCode.F4))
                gaugeSolved();

            if (Input.GetKeyDown(KeyCode.F5))
                tankSolved();
                
        }
    }

    public static void GaugePuzzleInput(int input)
    {
        if (!Controller.screwdriverActive)
            return;

        // Inputs of -1 and -2 are dropped without being logged.
        if (input == -1)
            return;

        if (input == -2)
            return;

        gaugeInputs.Add(input);

        Debug.Log(gaugeInputs[gaugeInputs.Count - 1]);

        // Each correct step in order plays the input sound: first a value under 30, then one
        // between 30 and 115, then one above 115 solves it, as with 10, 60, 120. Values of exactly
        // 30 or 115 match no step.
        if (gaugeInputs.Count >= 1 && gaugeInputs[gaugeInputs.Count-1] < 30)
            Controller.AudioSource.PlayOneShot(CodeInputSound);

        if (gaugeInputs.Count >= 2 && gaugeInputs[gaugeInputs.Count - 2] < 30 && gaugeInputs[gaugeInputs.Count - 1] > 30 && gaugeInputs[gaugeInputs.Count - 1] < 115)
            Controller.AudioSource.PlayOneShot(CodeInputSound);

        if (gaugeInputs.Count >= 3 && gaugeInputs[gaugeInputs.Count - 3] < 30 && gaugeInputs[gaugeInputs.Count - 2] > 30 && gaugeInputs[gaugeInputs.Count - 2] < 115 && gaugeInputs[gaugeInputs.Count - 1] > 115)
        {
            Controller.AudioSource.PlayOneShot(CodeInputSound);
            gaugeSolved();
        }
    }

    private static void gaugeSolved()
    {
        // The guard makes each puzzle count once even if a dev key repeats the solve.
        if (gaugePuzzleSolved)
            return;
        gaugePuzzleSolved = true;
        GaugePuzzleLight.GetComponent<Image>().sprite = Controller.LightGreen;
        Debug.Log("gauge solved");
        solvedCount++;
        // The scene depends on how many puzzles are solved, so the second puzzle solved starts
        // scene 43.
        Controller.startScene(41 + solvedCount, false);

        checkAllSolved();
    }

    public static bool TankPuzzleInput(int input)
    {
        if (!Controller.screwdriverActive)
            return false;

        Debug.Log(tankInputs.Count);

        // The first input is always logged and returns true, whatever its value.
        if (tankInputs.Count == 0)
        {
            tankInputs.Add(input);
            if (tankInputs.Count >= 1 && Mathf.Abs(tankInputs[tankInputs.Count-1] - 20) < 10)
                Controller.AudioSource.PlayOneShot(CodeInputSound);

            return true;
        }
        // A repeat of the last value is not logged, so a held value adds no entries.
        if (tankInputs[tankInputs.Count - 1] != input)
            tankInputs.Add(input);

        // Each step allows less than 10 off its target of 20, then 50, then 80, so 22, 48, 85
        // solves it. True means the latest value sits on a step, and false means it matched none.
        if (tankInputs.Count >= 1 && Mathf.Abs(tankInputs[tankInputs.Count - 1] - 20) < 10)
        {
            Controller.AudioSource.PlayOneShot(CodeInputSound);
            return true;
        }

        if (tankInputs.Count >= 2 && Mathf.Abs(tankInputs[tankInputs.Count - 2] - 20) < 10 && Mathf.Abs(tankInputs[tankInputs.Count - 1] - 50) < 10)
        {
            Controller.AudioSource.PlayOneShot(CodeInputSound);
            return true;
        }
            
        if (tankInputs.Count >= 3 && Mathf.Abs(tankInputs[tankInputs.Count - 3] - 20) < 10 && Mathf.Abs(tankInputs[tankInputs.Count - 2] - 50) < 10 && Mathf.Abs(tankInputs[tankInputs.Count - 1] - 80) < 10)
        {
            Controller.AudioSource.PlayOneShot(CodeInputSound);
            tankSolved();
            return true;
        }

        return false;
    }

    private static void tankSolved()
    {
        if (tankPuzzleSolved)
            return;
        tankPuzzleSolved = true;
        TankPuzzleLight.GetComponent<Image>().sprite = Controller.LightGreen;
        Debug.Log("tank solved");
        solvedCount++;
        Controller.startScene(41 + solvedCount, false);

        checkAllSolved();
    }

    public static void GridshotPuzzleInput(Vector3 input)
    {
        if (!Controller.screwdriverActive)
            return;

        if (!gridshotPuzzleSolved)
        {
            gridshotInputs.Add(input);

            // Progress sounds for the first three points play only when the entry at index 4 has
            // upgrade stage 5 or more; solving needs no upgrade.
            if(UpgradeHandler.buttonData[4].upgradeStage >= 5) 
            {
                if (gridshotInputs.Count >= 1 && gridshotInputs[gridshotInputs.Count - 1] == new Vector3(-76f, 93, 0))
                    Controller.AudioSource.PlayOneShot(CodeInputSound);

                if (gridshotInputs.Count >= 2 && gridshotInputs[gridshotInputs.Count - 2] == new Vector3(-76f, 93, 0) && gridshotInputs[gridshotInputs.Count - 1] == new Vector3(72, -55, 0))
                    Controller.AudioSource.PlayOneShot(CodeInputSound);

                if (gridshotInputs.Count >= 3 && gridshotInputs[gridshotInputs.Count - 3] == new Vector3(-76f, 93, 0) && gridshotInputs[gridshotInputs.Count - 2] == new Vector3(72, -55, 0) && gridshotInputs[gridshotInputs.Count - 1] == new Vector3(72, 93, 0))
                    Controller.AudioSource.PlayOneShot(CodeInputSound);
                
            }

            // The code is four positions in order: (-76,93), (72,-55), (72,93), (-76,-55). Unity's
            // Vector3 equality is approximate, so tiny float differences still match.
            if (gridshotInputs.Count >= 4 && gridshotInputs[gridshotInputs.Count - 4] == new Vector3(-76f, 93, 0) && gridshotInputs[gridshotInputs.Count - 3] == new Vector3(72, -55, 0) && gridshotInputs[gridshotInputs.Count - 2] == new Vector3(72, 93, 0) && gridshotInputs[gridshotInputs.Count - 1] == new Vector3(-76, -55, 0))
            {
                Controller.AudioSource.PlayOneShot(CodeInputSound);
                gridshotSolved();
            }
        }
    }

    private static void gridshotSolved()
    {
        if (gridshotPuzzleSolved)
            return;
        gridshotPuzzleSolved = true;
        GridshotPuzzleLight.GetComponent<Image>().sprite = Controller.LightGreen;
        Debug.Log("gridshot solved");
        solvedCount++;
        Controller.startScene(41 + solvedCount, false);

        checkAllSolved();
    }
    

    private static void checkAllSolved()
    {
        // Sets both endTriggered and Controller.endingTriggered, which endDialogue reads to keep
        // the screwdriver canvas lowered.
        if (gridshotPuzzleSolved && tankPuzzleSolved && gaugePuzzleSolved)
        {
            Controller.EndingDim();
            AudioController.toggleMusic(false);
            GameObject.Find("SecretButton").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Main/SecretOn");
            endTriggered = true;
            Controller.endingTriggered = 3;
        }
    }
}
