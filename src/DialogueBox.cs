/*
 * Loads every dialogue set from one text resource, then types a chosen set out one character at a
 * time on a canvas. onStart parses the file and caches the UI objects, and must run before
 * startDialogue, onUpdate or onButtonPressed. startDialogue queues a set's lines and fades in the
 * backdrop. onUpdate then ticks a timer that calls WriteDialogue, and the button either completes
 * the current line or moves to the next. When the queue empties, endDialogue flips any queued
 * buttons and fades the canvas out. writing marks the whole sequence as open, while
 * writingInternal lets typing run only once the fade-in is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// One line of dialogue: speed comes from the line's first character and divides the base interval,
/// so higher speeds type faster.
/// </summary>
public struct DialogueLine
{
    public int speed;
    public string text;
    public DialogueLine(int Speed, string Text)
    {
        speed = Speed;
        text = Text;
    }

    public override string ToString()
    {
        return text;
    }
}

public class DialogueSet
{
    public int id;

    public List<DialogueLine> lines = new List<DialogueLine>();

    public DialogueSet(int ID, List<DialogueLine> Lines)
    {
        id = ID;
        // Items are copied into this set's own list, so the caller may clear its list afterwards,
        // which onStart does.
        foreach(DialogueLine item in Lines)
            lines.Add(item);
    }

    public List<DialogueLine> getLines()
    {
        return lines;
    }
}

public static class DialogueBox
{
    /// <summary>
    /// Keys are set positions in the file in order, 0, 1, 2 and so on.
    /// </summary>
    private static Dictionary<int, DialogueSet> dialogueDict;

    public static Canvas Canvas;
    private static Image Bg;
    private static GameObject DialogBox;
    private static GameObject DialogButton;
    private static TextMeshProUGUI Text;
    private static AudioClip textSound;

    private static float writeTimer;
    /// <summary>
    /// Seconds between typed characters for the front line: 0.4 divided by its speed, so speed 4
    /// gives 0.1 s.
    /// </summary>
    private static float interval;

    public static bool writing;
    /// <summary>
    /// Set only when fadeIn completes, so no characters are typed while the backdrop is still
    /// fading in.
    /// </summary>
    private static bool writingInternal;

    /// <summary>
    /// The front line is the one being typed, and it stays queued until the button is pressed on
    /// the finished line.
    /// </summary>
    private static Queue<DialogueLine> queuedLines;

    /// <summary>
    /// Each entry's active state is flipped when the dialogue ends, and then the queue is emptied.
    /// </summary>
    public static Queue<GameObject> buttonsToToggle;

    /// <summary>
    /// Visible prefix of the front line; its length is the index of the next character to type.
    /// </summary>
    private static string currentLine;

    private const float defaultTextInterval = 0.4f;

    private static bool DevAutoEnd;

    public static void onStart()
    {
        dialogueDict = new Dictionary<int, DialogueSet>();

        string text = Resources.Load<TextAsset>("Text/Dialogue").text;

        List<string> tempStrs = new List<string>();

        string line = "";

        // The text is split on '\n' by hand, so any '\r' stays at the end of a line's text.
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '\n')
            {
                tempStrs.Add(line);
                line = "";
            }
            else
                line += text[i].ToString();
        }
        // Adds the piece after the last newline, which is empty when the file ends with a newline.
        tempStrs.Add(line);

        int ID = 0;

        int speed;
        if (text[0] == '!')
            speed = 15;
        else
            speed = text[0] - 48;

        List<DialogueLine> tempLines = new List<DialogueLine>();

        foreach (string item in tempStrs)
        {
            // A blank line, such as a trailing one after the last newline, holds no speed or text.
            if (string.IsNullOrWhiteSpace(item))
                continue;
            // A line starting with a backslash closes the gathered lines as a set under the next
            // ID, so lines after the last backslash are not stored.
            if (item[0] == '\\')
            {
                dialogueDict.Add(ID, new DialogueSet(ID, tempLines));
                ID++;
                tempLines.Clear();
            }
            else
            {
                // '!' means speed 15, otherwise the ASCII digit minus 48, so '3' gives 3;
                // Substring(2) skips that character and one more, so a text line needs at least
                // two characters.
                if (item[0] == '!')
                    speed = 15;
                else
                    speed = item[0] - 48;
                tempLines.Add(new DialogueLine(speed, item.Substring(2)));
            }
        }

        Canvas = GameObject.Find("Dialogue").GetComponent<Canvas>();
        Bg = GameObject.Find("DialogPanel").GetComponent<Image>();
        Text = GameObject.Find("DialogueText").GetComponent<TextMeshProUGUI>();
        DialogBox = GameObject.Find("DialogueBox");
        // Hidden until fadeIn finishes.
        DialogBox.SetActive(false);
        DialogButton = GameObject.Find("DialogueButton");
        DialogButton.SetActive(false);
        textSound = Resources.Load<AudioClip>("Audio/TextSound");

        Canvas.enabled = false;
        Text.text = "";
        queuedLines = new Queue<DialogueLine>();
        buttonsToToggle = new Queue<GameObject>();
        writeTimer = 0;
        currentLine = "";
    }

    public static void onUpdate()
    {
        // Text is refreshed every frame from currentLine, so onButtonPressed only has to change
        // the string.
        Text.text = currentLine;

        if (writingInternal)
        {
            writeTimer += Time.deltaTime;
            // A frame types at most one character, so an interval shorter than a frame caps typing
            // at the frame rate.
            if (writeTimer > interval)
            {
                WriteDialogue();
                writeTimer = 0;
            }
        }

        // With dev tools on, the D key drops all queued lines and closes the dialogue.
        if(Input.GetKeyDown(KeyCode.D) && Controller.devToolsEnabled)
        {
            queuedLines.Clear();
            endDialogue();
            currentLine = "";
        }

        if(DevAutoEnd && Controller.devToolsEnabled)
        {
            queuedLines.Clear();
            endDialogue();
            currentLine = "";
        }
    }

    public static void startDialogue(int ID)
    {
        Canvas.enabled = true;
        writing = true;
        GameObject.Find("AudioController").GetComponent<AudioController>().dialogDim();
        GameObject.Find("ScrewdriverCanvas").GetComponent<Canvas>().sortingOrder = 9;

        // Lines are appended to the queue, so a set started while another is queued plays after
        // it.
        foreach (DialogueLine item in dialogueDict[ID].getLines())
            queuedLines.Enqueue(item);

        interval = defaultTextInterval / queuedLines.Peek().speed;

        // The sorting order is picked by state in priority order: paused gives 52, a visible
        // newspaper 20, an ending 15, and otherwise 10.
        if (Controller.paused)
            Canvas.sortingOrder = 52;
        else if (GameObject.Find("NewspaperCanvas").GetComponent<Canvas>().enabled)
            Canvas.sortingOrder = 20;
        else if (Controller.endingTriggered != 0)
            Canvas.sortingOrder = 15;
        else
            Canvas.sortingOrder = 10;

        Controller.self.StartCoroutine(fadeIn());
    }

    public static void endDialogue()
    {
        // The screwdriver canvas, lowered to 9 while the dialogue shows, goes back to 20 unless an
        // ending has begun.
        if(Controller.endingTriggered == 0 && !PuzzleHandler.endTriggered)
            GameObject.Find("ScrewdriverCanvas").GetComponent<Canvas>().sortingOrder = 20;

        writing = false;
        writingInternal = false;

        if(buttonsToToggle.Count > 0)
        {
            // Any UpgradeHandler entry whose button matches gets its upgradeButton set to the
            // state the button is about to take, and then the button itself flips.
            foreach (GameObject item in buttonsToToggle)
            {
                foreach (buttonData data in UpgradeHandler.buttonData)
                {
                    if (item == data.button)
                        data.upgradeButton.SetActive(!item.activeSelf);
                }

                item.SetActive(!item.activeSelf);
            }
            buttonsToToggle.Clear();
        }
        

        DialogBox.SetActive(false);
        DialogButton.SetActive(false);
        Controller.self.StartCoroutine(fadeOut());


    }

    private static void WriteDialogue()
    {
        // While paused no character is added, though onUpdate still resets the timer.
        if (Controller.paused)
            return;

        if (currentLine.Length < queuedLines.Peek().text.Length)
        {
            currentLine += queuedLines.Peek().text[currentLine.Length].ToString();
            // The character just added is at Length-1, and spaces are typed without the sound.
            if(queuedLines.Peek().text[currentLine.Length-1] != ' ')
                Controller.AudioSource.PlayOneShot(textSound, 0.18f);
            
        }
    }

    public static void onButtonPressed()
    {
        // A finished line is dismissed with a louder click and the next line starts empty at its
        // own interval; an unfinished line is completed at once with a quieter click.
        if(currentLine.Length == queuedLines.Peek().text.Length)
        {
            Controller.AudioSource.PlayOneShot(Controller.dialogueButtonSound, 0.5f);
            currentLine = "";
            queuedLines.Dequeue();
            if (queuedLines.Count == 0)
            {
                endDialogue();
                return;
            }
            interval = defaultTextInterval / queuedLines.Peek().speed;
        }
        else
        {
            Controller.AudioSource.PlayOneShot(Controller.dialogueButtonSound, 0.2f);
            currentLine = queuedLines.Peek().text;
        }
    }

    private static IEnumerator fadeIn()
    {
        Color color = new Color(0.1320755f, 0.1320755f, 0.1320755f, 0);

        // Alpha climbs 1.4 per second, so reaching 0.55 takes about 0.4 s.
        while(color.a < 0.55f)
        {
            color.a += Time.deltaTime * 1.4f;
            Bg.color = color;
            yield return null;
        }

        // The queue may have been read to its end, closing the box, while it faded in.
        if (queuedLines.Count == 0)
            yield break;

        writingInternal = true;
        DialogBox.SetActive(true);
        DialogButton.SetActive(true);
    }

    private static IEnumerator fadeOut()
    {
        Color color = new Color(0.1320755f, 0.1320755f, 0.1320755f, 0.55f);

        // Mirrors fadeIn from 0.55 down to 0, then disables the canvas.
        while (color.a > 0)
        {
            
            color.a -= Time.deltaTime*1.4f;
            Bg.color = color;
            yield return null;
        }
        Canvas.enabled = false;
    }
}
