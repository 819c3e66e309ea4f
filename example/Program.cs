// The host example: does the Unity player's part. It builds the three scenes and the particle
// prefabs as objects, runs frames, turns typed commands into pointer and key input, and prints what
// a player would see.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Parses the options, registers the particle prefabs, loads the first scene and runs one
    /// frame, then treats each line of standard input as a command until input ends.
    /// </summary>
    public static void Main(string[] args)
    {
        // Sets the invariant culture so that float.Parse on command arguments and the "0.##"
        // formats in look use a dot as the decimal separator on any machine.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        int first = 0;
        for (int i = 0; i < args.Length; i++)
        {
            // "--scene N" takes the next argument as the index of the first scene, which defaults
            // to 0; "--dev" sets Controller.devToolsEnabled before any scene exists.
            if (args[i] == "--scene")
                first = int.Parse(args[++i]);
            else if (args[i] == "--dev")
                Controller.devToolsEnabled = true;
        }

        // The low-pressure particle's speed is set on the prefab object itself, before it is
        // registered.
        GameObject steam = new GameObject("LowPressureParticle", typeof(Image), typeof(SteamParticleBehavior));
        steam.GetComponent<SteamParticleBehavior>().speed = 1;
        // These paths are the ones Resources.Load<GameObject> looks up in Engine.prefabs, so
        // Controller.Start gets these objects for SparkleParticle and NumberParticle.
        Engine.registerPrefab("Prefabs/LowPressureParticle", steam);
        Engine.registerPrefab("Prefabs/NumberParticle", new GameObject("NumberParticle", typeof(TextMeshProUGUI), typeof(NumberParticleBehavior)));
        Engine.registerPrefab("Prefabs/SparkleParticle", new GameObject("SparkleParticle", typeof(Image), typeof(Rigidbody2D), typeof(SparkleParticleBehavior)));
        // build is assigned before the first load and receives the scene index.
        Engine.buildScene = build;
        Engine.load(first);
        frame();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Anything after '#' is dropped, so a line can carry a note. Blank or note-only lines
            // give no words and are skipped; for example, "click Start 3 # thrice" becomes click,
            // Start, 3.
            string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0)
                run(words);
        }
    }

    /// <summary>
    /// words[1] is the object name or the single argument. words[2] and words[3] form a position,
    /// used only by down and move, or a repeat count for click.
    /// </summary>
    static void run(string[] words)
    {
        string name = words.Length > 1 ? words[1] : null;
        // A position exists only when there are at least four words; for example, "down
        // GaugeNeedle 10 20" gives (10, 20). Otherwise it is null and send uses the object's own
        // position.
        Vector2? at = words.Length > 3 ? new Vector2(float.Parse(words[2]), float.Parse(words[3])) : null;
        switch (words[0])
        {
            case "click":
                // The target is looked up once, so every repeat presses the same object even if it
                // stops taking the pointer partway through.
                GameObject clicked = target(name);
                // The count defaults to 1. Each repetition runs two frames, one for the press and
                // one for the release.
                for (int i = words.Length > 2 ? int.Parse(words[2]) : 1; i > 0 && clicked != null; i--)
                {
                    send<IPointerDownHandler>(clicked, null, (h, e) => h.OnPointerDown(e));
                    send<IPointerUpHandler>(clicked, null, (h, e) => h.OnPointerUp(e));
                }
                break;
            case "down":
                send<IPointerDownHandler>(target(name), at, (h, e) => h.OnPointerDown(e));
                break;
            case "move":
                send<IPointerMoveHandler>(target(name), at, (h, e) => h.OnPointerMove(e));
                break;
            case "up":
                send<IPointerUpHandler>(target(name), null, (h, e) => h.OnPointerUp(e));
                break;
            case "hover":
                // Hover and leave run no frame, so their effect shows only after the next command
                // that does.
                send<IPointerEnterHandler>(target(name), null, (h, e) => h.OnPointerEnter(e), false);
                break;
            case "leave":
                send<IPointerExitHandler>(target(name), null, (h, e) => h.OnPointerExit(e), false);
                break;
            case "key":
                // The key name must match a KeyCode member exactly. Single-character names such as
                // "A" also type their lower-case letter, which Controller.Update upper-cases
                // again; every other key types nothing.
                KeyCode key = Enum.Parse<KeyCode>(name);
                Engine.press(key, name.Length == 1 ? name.ToLower() : "");
                frame();
                break;
            case "wait":
                // The seconds are turned into a frame count as round(seconds / Engine.Step). A
                // time under half a step runs no frame.
                for (int i = (int)Math.Round(float.Parse(name) / Engine.Step); i > 0; i--)
                    frame();
                break;
            case "look":
                look(name);
                break;
            default:
                Console.WriteLine("unknown command " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Runs one engine frame. If anything set Engine.quit during it, as Application.Quit does, the
    /// host prints quit and exits with code 0, so later commands are never read.
    /// </summary>
    static void frame()
    {
        Engine.frame();
        if (Engine.quit)
        {
            Console.WriteLine("quit");
            Environment.Exit(0);
        }
    }

    /// <summary>
    /// The active object NAME, unless a hidden canvas, its own image or the fade overlay stops the
    /// pointer.
    /// </summary>
    static GameObject target(string name)
    {
        // The overlay is looked up by the name "Fade", which both built scenes use.
        GameObject go = GameObject.Find(name);
        Image fade = GameObject.Find("Fade")?.GetComponent<Image>();
        if (go == null)
            Console.WriteLine(name + " is not there");
        else if (!shown(go) || go.GetComponent<Image>()?.raycastTarget == false || (fade != null && fade.raycastTarget))
            Console.WriteLine(name + " does not take the pointer");
        else
            return go;
        return null;
    }

    /// <summary>
    /// Sends a pointer event to every component of the object that handles it, while the object is
    /// active; a press is also the left mouse button going down. A press or release runs a frame.
    /// </summary>
    static void send<T>(GameObject go, Vector2? at, Action<T, PointerEventData> handle, bool runsFrame = true)
    {
        if (go == null)
            return;
        // The button is always the left one.
        PointerEventData data = new PointerEventData { position = at ?? go.transform.position, button = PointerEventData.InputButton.Left };
        // An inactive object gets no handler calls, but a press still goes through the Mouse0
        // press and the frame below.
        foreach (T handler in go.activeInHierarchy ? go.GetComponents<T>() : new T[0])
        {
            try
            {
                handle(handler, data);
            }
            catch (Exception e)
            {
                // A handler's exception is reported rather than thrown, so the remaining handlers
                // and the command loop keep running.
                Engine.report(e);
            }
        }
        // Mouse0 is pressed after the handlers run, so Input.GetKeyDown(Mouse0) is true during the
        // frame that follows.
        if (typeof(T) == typeof(IPointerDownHandler))
            Engine.press(KeyCode.Mouse0, "");
        if (runsFrame)
            frame();
    }

    /// <summary>Active, and under no disabled canvas.</summary>
    static bool shown(GameObject go)
    {
        // Walks from the object itself up to its root. For example, MusicVolumeUp stays hidden
        // while SettingsCanvas, disabled in build, is off.
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            if (t.GetComponent<Canvas>()?.enabled == false)
                return false;
        }
        return go.activeInHierarchy;
    }

    static void look(string name)
    {
        if (name != null)
        {
            // Searches Engine.objects by name and takes the first match, and reports it whether it
            // is active or not.
            GameObject go = Engine.objects.FirstOrDefault(o => o.name == name);
            if (go == null)
            {
                Console.WriteLine(name + " is not there");
                return;
            }
            string state = name + (go.activeInHierarchy ? " active" : " inactive") + " at " + go.transform.position + " rotation " + go.transform.rotation.eulerAngles.z.ToString("0.#");
            if (go.TryGetComponent(out Image image))
                state += (image.enabled ? "" : " hidden") + " sprite " + (image.sprite?.name ?? "none") + " color " + image.color.r.ToString("0.##") + " " + image.color.g.ToString("0.##") + " " + image.color.b.ToString("0.##")
                    + " alpha " + image.color.a.ToString("0.##") + " fill " + image.fillAmount.ToString("0.##") + (image.raycastTarget ? "" : " no-raycast");
            if (go.TryGetComponent(out TextMeshProUGUI text))
                state += " text \"" + text.text + "\" size " + text.fontSize;
            if (go.TryGetComponent(out Canvas canvas))
                state += " canvas " + (canvas.enabled ? "on" : "off") + " order " + canvas.sortingOrder;
            // This only reports the simulated flag; ScrewCheck switches it on when the last screw
            // is out.
            if (go.TryGetComponent(out Rigidbody2D body))
                state += body.simulated ? " falling" : " resting";
            Console.WriteLine(state);
            return;
        }

        Console.WriteLine("scene " + Engine.scene);
        // Without a name, look lists the scene, the shown canvases and the shown non-empty texts.
        foreach (GameObject go in Engine.objects.Where(o => shown(o) && o.GetComponent<Canvas>() != null))
            Console.WriteLine("canvas " + go.name + " order " + go.GetComponent<Canvas>().sortingOrder);
        // Texts are grouped by name plus content, so identical ones, such as several "+1" number
        // particles, print once with a count.
        foreach (IGrouping<string, GameObject> texts in Engine.objects.Where(o => shown(o) && o.GetComponent<TextMeshProUGUI>()?.text.Length > 0)
            .GroupBy(o => o.name + ": " + o.GetComponent<TextMeshProUGUI>().text))
            Console.WriteLine("text " + texts.Key + (texts.Count() > 1 ? " (x" + texts.Count() + ")" : ""));
        // Resources.Load returns the same cached object for a path, so values set on the mixer
        // elsewhere appear here.
        AudioMixer mixer = Resources.Load<AudioMixer>("Audio/AudioMixer");
        Console.WriteLine("mixer " + string.Join(", ", mixer.values.Select(v => v.Key + " " + v.Value)));
        AudioSource music = GameObject.Find("AudioController")?.GetComponent<AudioSource>();
        if (music != null)
            Console.WriteLine("music " + (music.isPlaying ? "playing" : "stopped") + " volume " + music.volume);
        Console.WriteLine("sounds " + string.Join(", ", Engine.sounds.GroupBy(s => s).Select(g => g.Key + (g.Count() > 1 ? " x" + g.Count() : ""))));
        // Clearing after printing means each full look lists only the sounds played since the
        // previous one; a look at a single object leaves them in place.
        Engine.sounds.Clear();
    }

    /// <summary>
    /// A null parent leaves the object at the root. The position is local, so children are offset
    /// from their parent.
    /// </summary>
    static GameObject add(string name, GameObject parent, float x, float y, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject button(string name, GameObject parent, float x, float y, params Type[] types)
    {
        // Image is added first and the tag is Menu for every button; callers pass only their extra
        // components.
        GameObject go = add(name, parent, x, y, types.Prepend(typeof(Image)).ToArray());
        go.tag = "Menu";
        return go;
    }

    /// <summary>
    /// Index 0 is the splash, 1 is the title menu, and any other index builds the game scene.
    /// </summary>
    static void build(int scene)
    {
        if (scene == 0)
        {
            add("Splash", null, 0, 0, typeof(Image), typeof(MirerelIntro));
            return;
        }

        add("AudioController", null, 0, 0, typeof(AudioSource), typeof(AudioController));
        if (scene == 1)
        {
            add("Title", null, 0, 200, typeof(Image));
            // Menu entries stack downward at y 0, -60, -120 and -180.
            string[] menu = { "Start", "Settings", "Credits", "Quit" };
            for (int i = 0; i < menu.Length; i++)
                button(menu[i], null, 0, -60 * i, typeof(AudioSource), typeof(TitleButtons));
            GameObject quit = add("QuitConfirmation", null, 0, 0, typeof(Image));
            button("QuitYes", quit, -60, 0, typeof(AudioSource), typeof(TitleButtons));
            button("QuitNo", quit, 60, 0, typeof(AudioSource), typeof(TitleButtons));
            GameObject settings = add("SettingsCanvas", null, 0, 0, typeof(Canvas), typeof(SettingsManager));
            // With the canvas off, its buttons fail the shown test in target until something
            // enables it.
            settings.GetComponent<Canvas>().enabled = false;
            add("MusicVolumeDisplay", settings, 0, 50, typeof(TextMeshProUGUI));
            add("SFXVolumeDisplay", settings, 0, -50, typeof(TextMeshProUGUI));
            foreach (string volume in new[] { "MusicVolumeUp", "MusicVolumeDown", "SFXVolumeUp", "SFXVolumeDown" })
                button(volume, settings, volume.EndsWith("Up") ? 60 : -60, volume.StartsWith("Music") ? 50 : -50, typeof(AudioSource), typeof(TitleButtons));
            GameObject credits = add("CreditsCanvas", null, 0, 0, typeof(Canvas));
            credits.GetComponent<Canvas>().enabled = false;
            add("CreditsBackground", credits, 0, 0, typeof(Image));
            button("CreditsNext", credits, 300, -300, typeof(AudioSource), typeof(TitleButtons));
            button("CreditsBack", credits, -300, -300, typeof(AudioSource), typeof(TitleButtons));
            Image fade = add("Fade", null, 0, 0, typeof(Image)).GetComponent<Image>();
            fade.color = new Color(0, 0, 0, 0);
            // The title overlay is transparent and takes no raycasts, so it does not block the
            // menu.
            fade.raycastTarget = false;
            return;
        }

        add("Controller", null, 0, 0, typeof(AudioSource), typeof(Controller));
        GameObject dialogue = add("Dialogue", null, 0, 0, typeof(Canvas));
        add("DialogPanel", dialogue, 0, 0, typeof(Image));
        add("DialogueText", add("DialogueBox", dialogue, 0, -250), 0, 0, typeof(TextMeshProUGUI));
        add("DialogueButton", dialogue, 350, -300, typeof(Image), typeof(CustomButton));
        GameObject screwdriver = add("Screwdriver", add("ScrewdriverCanvas", null, 0, 0, typeof(Canvas)), 500, -300, typeof(Image), typeof(BoxCollider2D), typeof(Screwdriver));
        // Overlap is tested on world positions against half the summed sizes. The 20-wide
        // screwdriver and a 16-wide screw therefore touch when their centres are closer than 18 on
        // both axes.
        screwdriver.GetComponent<BoxCollider2D>().size = new Vector2(20, 20);
        foreach (string overlay in new[] { "NewspaperCanvas", "PauseCanvas", "EndingCanvas" })
            add(overlay, null, 0, 0, typeof(Canvas)).GetComponent<Canvas>().enabled = false;
        add("ParticleCanvas", null, 0, 0, typeof(Canvas));
        add("VoltsDisplay", null, 0, 300, typeof(TextMeshProUGUI));
        // The vent cover and the panel start unsimulated, so look reports them as resting.
        add("VentCover", null, -400, 200, typeof(Image), typeof(Rigidbody2D)).GetComponent<Rigidbody2D>().simulated = false;
        add("Note", null, -250, 450, typeof(Image), typeof(NoteBehavior), typeof(CustomButton));
        GameObject panel = add("ScrewPanel", null, 300, -100, typeof(Image), typeof(Rigidbody2D));
        panel.GetComponent<Rigidbody2D>().simulated = false;
        for (int i = 0; i < 4; i++)
        {
            // Screws go at (-40, 40), (40, 40), (-40, -40) and (40, -40) from the panel. For
            // example, Screw1 sits at world (260, -60). ScrewCheck finds them by the Screw tag.
            GameObject screw = add("Screw" + (i + 1), panel, i % 2 == 0 ? -40 : 40, i < 2 ? 40 : -40, typeof(Image), typeof(BoxCollider2D), typeof(ScrewBehavior));
            screw.tag = "Screw";
            screw.GetComponent<BoxCollider2D>().size = new Vector2(16, 16);
        }
        add("SecretButton", null, 450, 300, typeof(Image), typeof(CustomButton));
        add("ProgSwitch", null, 100, -300, typeof(Image), typeof(ProgSwitch));
        add("UpgradeCostBar", null, 0, 0, typeof(Image));
        add("GaugePuzzleLight", null, 200, 350, typeof(Image));
        add("TankPuzzleLight", null, 250, 350, typeof(Image));
        add("GridshotPuzzleLight", null, 300, 350, typeof(Image));

        add("BaseButton", add("BaseSlot", null, 0, 0), 0, 0, typeof(Image), typeof(CustomButton));
        // The slot order from Base (0) to Gridshot (4) matches the buttonData indices that
        // Controller.clickHandler pays from.
        upgradeParts("Base", null, 0);
        GameObject gauge = add("GaugeSlot", null, 200, 100);
        add("GaugeButton", gauge, 0, -60, typeof(Image), typeof(CustomButton));
        add("GaugeNeedle", gauge, 0, 0, typeof(Image), typeof(GaugeBehavior));
        upgradeParts("Gauge", gauge, 1);
        GameObject alternatingSlot = add("AlternatingSlot", null, -200, 100);
        GameObject alternating = add("AlternatingButton", alternatingSlot, 0, 0, typeof(Image), typeof(CustomButton));
        for (int i = 0; i < 4; i++)
            add("AlternatingLight" + i, alternating, -45 + 30 * i, 40, typeof(Image));
        upgradeParts("Alternating", alternatingSlot, 2);
        GameObject tank = add("TankSlot", null, 200, -100);
        // Controller.initTank finds the fill by the name TankFill.
        add("TankFill", add("TankParent", tank, 0, 0, typeof(Image), typeof(CustomButton)), 0, 0, typeof(Image));
        upgradeParts("Tank", tank, 3);
        GameObject gridshotSlot = add("GridshotSlot", null, -200, -150);
        GameObject grid = add("GridshotButton", gridshotSlot, 0, 0);
        // All nine cells start at the origin; Controller.initGridshotPos places them by child
        // order.
        for (int i = 0; i < 9; i++)
            add("GridshotCell" + i, grid, 0, 0, typeof(Image), typeof(CustomButton));
        upgradeParts("Gridshot", gridshotSlot, 4);

        Image cover = add("Fade", null, 0, 0, typeof(Image), typeof(Fade)).GetComponent<Image>();
        // The game overlay starts opaque black, and Controller.Start calls fadeIn on it.
        cover.color = Color.black;
    }

    /// <summary>
    /// The upgrade button (its child's child is the fill), with its six tier lights and cost display.
    /// </summary>
    static void upgradeParts(string kind, GameObject slot, int index)
    {
        // Upgrade buttons stack at x -550 and y 250 - 100 * index, giving y 250, 150, 50, -50 and
        // -150.
        GameObject upgrade = button(kind + "UpgradeButton", slot, -550, 250 - 100 * index, typeof(CustomButton));
        add(kind + "UpgradeFill", add(kind + "UpgradeFrame", upgrade, 0, 0), 0, 0, typeof(Image));
        GameObject lights = add(kind + "TierLights", upgrade, 60, 0);
        for (int i = 0; i < 6; i++)
            add(kind + "TierLight" + i, lights, 15 * i, 0, typeof(Image));
        add(kind + "CostDisplay", upgrade, 0, -30, typeof(TextMeshProUGUI));
    }
}
