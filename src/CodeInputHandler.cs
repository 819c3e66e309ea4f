/*
 * Collects single-character inputs and checks them against a list of codes, treating the buffer as
 * a possible prefix of each code. When the buffer matches a whole code, the linked game event runs
 * and the buffer clears; when it is a prefix of none, only the newest character is kept. Start
 * must run first, since it fills the code list and finds and hides the screwdriver.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CodeInputHandler
{
    private static string inputs = "";

    private static List<string> codes = new List<string>();

    private static GameObject screwdriver;

    public static void Start () // set up codes
    {
        codes.Add("VBVVBV");

        screwdriver = GameObject.Find("Screwdriver");
        screwdriver.SetActive(false);
    }

    public static void input (char input) // gets input
    {
        inputs += input.ToString();
        bool noMatch = true;
        int lowerValue;
        for (int i = 0; i < codes.Count; i++)
        {
            bool matches = true;
            // Compare only up to the shorter length so indexing stays in range; for example,
            // buffer VBB against VBVVBV fails at index 2 and is reset to B.
            if (codes[i].Length < inputs.Length) { lowerValue = codes[i].Length; }
            else { lowerValue = inputs.Length; }
            for (int j = 0; j < lowerValue; j++)
            {
                if (inputs[j] != codes[i][j]) { matches = false; }
            }
            if (matches)
            {
                noMatch = false;
                if (codes[i].Length == inputs.Length) //if complete match
                {
                    if (i == 0) // ventilation
                    {
                        VentDie.ventNotDie();
                        Controller.AudioSource.PlayOneShot(Controller.VentSound);
                        Controller.AudioSource.PlayOneShot(Controller.VentSound);
                        Controller.AudioSource.PlayOneShot(Controller.VentSound);
                        screwdriver.SetActive(true);
                        Controller.screwdriverActive = true;
                        Controller.startScene(39,false);
                        Controller.switchDialogSet();
                        inputs = "";
                    }
                    else { Debug.Log("code input switch fell through"); }
                }
                 
            }
        }
        if (noMatch)
        {
            inputs = "";
            inputs += input.ToString();
        }
        
    }
}
