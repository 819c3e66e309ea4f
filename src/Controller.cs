using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// Runs the game scene: starts the static handlers, plays the dialogue scenes, keeps the volts and
/// goals, and handles every click of the console. Shared state is static so the other scripts can
/// reach it without a reference.
/// </summary>
public class Controller : MonoBehaviour
{
    public static Controller self;
    public static AudioSource AudioSource;

    public static AudioClip VentSound;
    public static AudioClip gaugeLowPressureSound;
    public static AudioClip dialogueButtonSound;
    public static AudioClip SwitchSound;
    public static AudioClip UnscrewSound;
    public static AudioClip buttonUpgradeSound;
    public static AudioClip buttonUpgradeFailSound;
    private static AudioClip buttonClickSound;

    public static Sprite LightGreen;
    public static Sprite LightGold;
    private static Sprite LightOff;
    public static Sprite UpgradeMax;
    public static Sprite UpgradeOn;
    public static Sprite UpgradeOff;
    public static Sprite UpgradeBoostOn;
    public static Sprite UpgradeBoostOff;

    public static GameObject SparkleParticle;
    private static GameObject NumberParticle;

    public static Canvas NewspaperCanvas;
    private static Canvas PauseCanvas;
    private static Canvas EndingCanvas;
    private static GameObject ParticleCanvas;
    private static TextMeshProUGUI VoltsDisplay;

    public static bool screwdriverActive;
    public static bool devToolsEnabled;
    public static bool paused;
    public static int endingTriggered = 0;
    public static HashSet<int> linesPlayed = new HashSet<int>();

    private static int noteScene = 1;

    public static int volts = 0;
    /// <summary>
    /// Each goal reached plays the next goal scene; the last one stays queued, since the cost bar
    /// scales against it.
    /// </summary>
    public static Queue<int> mainGoal = new Queue<int>(new int[] { 20, 200, 2000, 20000, 200000, 2000000 });

    public static float BaseButtonScalar = 1;
    public static float TankScalar = 1;
    public static float TankEfficiency = 1;

    public static int GaugeCapacity = 100;
    private static int gaugePuzzleTimer;

    private static List<Image> alternatingLights;
    private static int alternatingIndex;

    private static Image TankFill;
    private static float tankCharge;

    void Start()
    {
        self = this;
        AudioSource = gameObject.GetComponent<AudioSource>();

        VentSound = Resources.Load<AudioClip>("Audio/VentSound");
        gaugeLowPressureSound = Resources.Load<AudioClip>("Audio/gaugeLowPressureSound");
        dialogueButtonSound = Resources.Load<AudioClip>("Audio/dialogueButtonSound");
        SwitchSound = Resources.Load<AudioClip>("Audio/SwitchSound");
        UnscrewSound = Resources.Load<AudioClip>("Audio/UnscrewSound");
        buttonUpgradeSound = Resources.Load<AudioClip>("Audio/buttonUpgradeSound");
        buttonUpgradeFailSound = Resources.Load<AudioClip>("Audio/buttonUpgradeFailSound");
        buttonClickSound = Resources.Load<AudioClip>("Audio/ButtonClickSound");

        LightGreen = Resources.Load<Sprite>("Sprites/LightGreen");
        LightGold = Resources.Load<Sprite>("Sprites/LightGold");
        LightOff = Resources.Load<Sprite>("Sprites/LightOff");
        UpgradeMax = Resources.Load<Sprite>("Sprites/UpgradeMax");
        UpgradeOn = Resources.Load<Sprite>("Sprites/UpgradeOn");
        UpgradeOff = Resources.Load<Sprite>("Sprites/UpgradeOff");
        UpgradeBoostOn = Resources.Load<Sprite>("Sprites/UpgradeBoostOn");
        UpgradeBoostOff = Resources.Load<Sprite>("Sprites/UpgradeBoostOff");

        SparkleParticle = Resources.Load<GameObject>("Prefabs/SparkleParticle");
        NumberParticle = Resources.Load<GameObject>("Prefabs/NumberParticle");

        NewspaperCanvas = GameObject.Find("NewspaperCanvas").GetComponent<Canvas>();
        PauseCanvas = GameObject.Find("PauseCanvas").GetComponent<Canvas>();
        EndingCanvas = GameObject.Find("EndingCanvas").GetComponent<Canvas>();
        ParticleCanvas = GameObject.Find("ParticleCanvas");
        VoltsDisplay = GameObject.Find("VoltsDisplay").GetComponent<TextMeshProUGUI>();

        // The handlers find their objects before anything hides them; the switch needs SwitchSound.
        DialogueBox.onStart();
        UpgradeHandler.init();
        ProgSwitch.initSwitch();
        PuzzleHandler.Start();
        CodeInputHandler.Start();
        UpgradeHandler.updateUpgradeData();

        GameObject.Find("Fade").GetComponent<Fade>().fadeIn();
        startScene(0, false);
    }

    void Update()
    {
        DialogueBox.onUpdate();
        PuzzleHandler.Update();

        foreach (char letter in Input.inputString)
            CodeInputHandler.input(char.ToUpper(letter));

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            paused = !paused;
            PauseCanvas.enabled = paused;
        }

        tankCharge = Mathf.Min(tankCharge + TankEfficiency * Time.deltaTime, 100f);
        TankFill.fillAmount = tankCharge / 100f;
    }

    /// <summary>
    /// Plays a dialogue set; unless repeat is set, a set is played once. toggle flips its active
    /// state when the dialogue closes.
    /// </summary>
    public static void startScene(int id, bool repeat, GameObject toggle = null)
    {
        if (!repeat && linesPlayed.Contains(id))
            return;
        linesPlayed.Add(id);

        if (toggle != null)
            DialogueBox.buttonsToToggle.Enqueue(toggle);
        DialogueBox.startDialogue(id);
    }

    public void delayedStartScene(float seconds, int id, bool repeat)
    {
        StartCoroutine(delayedScene(seconds, id, repeat));
    }

    private IEnumerator delayedScene(float seconds, int id, bool repeat)
    {
        yield return new WaitForSeconds(seconds);
        startScene(id, repeat);
    }

    /// <summary>
    /// The note's hint changes once the vent is open.
    /// </summary>
    public static void switchDialogSet()
    {
        noteScene = 2;
    }

    public static void maxStageDialog()
    {
        startScene(8, false);
    }

    public static void increaseCounter(int amount, Vector3 position, int tier, bool playSound)
    {
        volts += amount;
        VoltsDisplay.text = volts.ToString();

        // Higher tiers show a larger number.
        TextMeshProUGUI number = createParticle(position, NumberParticle).GetComponent<TextMeshProUGUI>();
        number.text = (amount < 0 ? "" : "+") + amount;
        number.fontSize = 18 + 6 * tier;

        if (playSound)
            AudioSource.PlayOneShot(buttonClickSound);
        UpgradeHandler.updateUpgradeData();

        // The goal scenes 3 to 7 reveal the base upgrades, then the gauge, alternating, tank and gridshot
        // slots, once their scene closes.
        while (volts >= mainGoal.Peek() && mainGoal.Count > 1)
        {
            mainGoal.Dequeue();
            int reached = 5 - mainGoal.Count;
            if (reached == 0)
                startScene(3, false, UpgradeHandler.buttonData[0].upgradeButton);
            else
                startScene(3 + reached, false, UpgradeHandler.buttonData[reached].button.transform.parent.gameObject);
        }

        if (volts >= mainGoal.Peek() && endingTriggered == 0)
        {
            endingTriggered = 1;
            EndingDim();
            AudioController.toggleMusic(false);
            startScene(9, false);
            self.StartCoroutine(self.fadeOutAfterScene());
        }
    }

    public static GameObject createParticle(Vector3 position, GameObject prefab, float spread = 0)
    {
        Vector3 offset = new Vector3(Random.Range(-spread, spread), Random.Range(-spread, spread), 0);
        return Instantiate(prefab, position + offset, Quaternion.identity, ParticleCanvas.transform);
    }

    /// <summary>
    /// Dispatches every click of the game scene on the clicked object's name.
    /// </summary>
    public void clickHandler(GameObject source, PointerEventData eventData)
    {
        if (source.name.StartsWith("GridshotCell"))
        {
            PuzzleHandler.GridshotPuzzleInput(source.transform.localPosition);
            // A lit cell pays and its light moves to another unlit cell.
            if (source.GetComponent<Image>().sprite == LightGold)
            {
                addGridshotCell();
                source.GetComponent<Image>().sprite = LightOff;
                pay(4, BaseButtonScalar * UpgradeHandler.buttonData[4].upgrades, eventData);
            }
            return;
        }

        switch (source.name)
        {
            case "DialogueButton":
                DialogueBox.onButtonPressed();
                break;
            case "Note":
                startScene(noteScene, true);
                break;
            case "SecretButton":
                if (endingTriggered == 3)
                {
                    startScene(10, false);
                    StartCoroutine(fadeOutAfterScene());
                }
                break;
            case "BaseButton":
                pay(0, BaseButtonScalar * UpgradeHandler.buttonData[0].upgrades, eventData);
                break;
            case "GaugeButton":
                // Pumping near the top stresses the gauge; the gap since the last pump feeds the puzzle.
                GaugeBehavior.pressure = Mathf.Min(GaugeBehavior.pressure + 5, GaugeCapacity);
                if (GaugeBehavior.pressure > GaugeCapacity - 10)
                    GaugeBehavior.stress++;
                PuzzleHandler.GaugePuzzleInput(gaugePuzzleTimer);
                gaugePuzzleTimer = 0;
                break;
            case "AlternatingButton":
                // Only the click that wraps back to the first light pays.
                alternatingIndex = (alternatingIndex + 1) % alternatingLights.Count;
                lightAlternating();
                if (alternatingIndex == 0)
                    pay(2, 2 * BaseButtonScalar * UpgradeHandler.buttonData[2].upgrades, eventData);
                break;
            case "TankParent":
                int charge = (int)tankCharge;
                PuzzleHandler.TankPuzzleInput(charge);
                tankCharge = 0;
                pay(3, charge * TankScalar * UpgradeHandler.buttonData[3].upgrades, eventData);
                break;
            default:
                UpgradeHandler.upgrade(source, eventData);
                break;
        }
    }

    private static void pay(int button, float amount, PointerEventData eventData)
    {
        increaseCounter((int)amount, eventData.position, UpgradeHandler.buttonData[button].upgradeStage + 1, true);
    }

    /// <summary>
    /// Counts up once every 0.02 s while the game runs; a gauge click reads and resets it.
    /// </summary>
    public IEnumerator GaugePuzzleTimerInc()
    {
        while (true)
        {
            if (!paused)
                gaugePuzzleTimer++;
            yield return new WaitForSeconds(0.02f);
        }
    }

    public void breakGauge()
    {
        GaugeBehavior.broken = true;
        startScene(31, false);
    }

    public static void initAlternatingLights(buttonData data)
    {
        alternatingLights = new List<Image>();
        for (int i = 0; i < data.button.transform.childCount; i++)
            alternatingLights.Add(data.button.transform.GetChild(i).GetComponent<Image>());
        alternatingIndex = 0;
        lightAlternating();
    }

    public static void removeAlternatingLights()
    {
        Destroy(alternatingLights[alternatingLights.Count - 1].gameObject);
        alternatingLights.RemoveAt(alternatingLights.Count - 1);
        alternatingIndex = 0;
        lightAlternating();
    }

    private static void lightAlternating()
    {
        for (int i = 0; i < alternatingLights.Count; i++)
            alternatingLights[i].sprite = i == alternatingIndex ? LightGold : LightOff;
    }

    public static void initTank()
    {
        TankFill = GameObject.Find("TankFill").GetComponent<Image>();
    }

    /// <summary>
    /// Lays the nine cells on a 3 x 3 grid, child 0 top left and then row by row, with one lit.
    /// </summary>
    public static void initGridshotPos()
    {
        Transform grid = GameObject.Find("GridshotButton").transform;
        PuzzleHandler.GridshotLights = new List<GameObject>();
        for (int i = 0; i < grid.childCount; i++)
        {
            grid.GetChild(i).localPosition = new Vector3(-76 + 74 * (i % 3), 93 - 74 * (i / 3), 0);
            grid.GetChild(i).GetComponent<Image>().sprite = LightOff;
            PuzzleHandler.GridshotLights.Add(grid.GetChild(i).gameObject);
        }
        addGridshotCell();
    }

    public static void addGridshotCell()
    {
        List<GameObject> unlit = PuzzleHandler.GridshotLights.FindAll(cell => cell.GetComponent<Image>().sprite != LightGold);
        if (unlit.Count > 0)
            unlit[Random.Range(0, unlit.Count)].GetComponent<Image>().sprite = LightGold;
    }

    /// <summary>
    /// Once every screw is out, the panel falls and is removed 10 s later.
    /// </summary>
    public void ScrewCheck()
    {
        foreach (GameObject screw in GameObject.FindGameObjectsWithTag("Screw"))
        {
            if (!screw.GetComponent<ScrewBehavior>().isRemoved())
                return;
        }
        GameObject panel = GameObject.Find("ScrewPanel");
        panel.GetComponent<Rigidbody2D>().simulated = true;
        Destroy(panel, 10);
    }

    public IEnumerator startMusic()
    {
        while (DialogueBox.writing)
            yield return null;
        AudioController.toggleMusic(true);
    }

    public static void EndingDim()
    {
        EndingCanvas.enabled = true;
    }

    /// <summary>
    /// Waits until the ending's scene has been read, then fades out and quits.
    /// </summary>
    private IEnumerator fadeOutAfterScene()
    {
        while (DialogueBox.writing)
            yield return null;
        GameObject.Find("Fade").GetComponent<Fade>().fadeOut();
    }
}
