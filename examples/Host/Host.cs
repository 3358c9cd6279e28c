// The start: a console program that plays Unity's part. It builds the game's two scenes in code
// (Scenes.cs), runs the frame loop and takes typed commands, one a line.
using System;
using System.Globalization;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// Layer 5 is Unity's built-in UI layer: Scenes puts every canvas widget on it, and Show prints
    /// objects on it as UI lines with no position.
    /// </summary>
    public const int UILayer = 5;
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
    /// <summary>
    /// Holds the state of the last hover or leave command, so that Click can put
    /// EventSystem.pointerOverUI back to it after forcing it true for one frame.
    /// </summary>
    bool hovering;

    static void Main()
    {
        var host = new Host();
        string line;
        // The loop ends at end of input or once the game has quit. Only parse and index errors are
        // caught and printed, so a bad line is skipped, while any other exception ends the
        // program.
        while (!Application.quitting && (line = Console.ReadLine()) != null)
        {
            try { host.Command(line); }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine($"can't read '{line}': {e.Message}");
            }
        }
    }

    /// <summary>Starts the game afresh at a build index, as a new run of the program would.</summary>
    public Host(int buildIndex = 0)
    {
        // Static state that a new scene load would not touch is reset here. The random seed is
        // fixed at 1, so the same commands give the same run. The scenes are registered before the
        // load is queued.
        Engine.Reset();
        PauseMenu.GameIsPaused = false;
        RuntimeManager.instances.Clear();
        UnityEngine.Random.InitState(1);
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(buildIndex);
        // The load happens at the end of the first frame; the second starts the scene's scripts.
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Runs one command; each is followed by one frame, wait by as many as its seconds take.</summary>
    public void Command(string line)
    {
        // Empty entries are dropped, so repeated spaces are harmless. The argument is the
        // remaining words joined by single spaces, so a name like "Main Camera" survives
        // splitting.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (word.Length == 0) return;
        string arg = word.Length > 1 ? string.Join(" ", word.Skip(1)) : "";
        switch (word[0])
        {
            case "wait":
                // Seconds become frames by dividing by the fixed step and rounding. At 0.02 s a
                // frame, "wait 1" runs 50 frames and "wait 0.005" runs none. A quit stops the loop
                // early.
                for (int i = (int)Math.Round(float.Parse(arg, Invariant) / Time.fixedDeltaTime); i > 0 && !Application.quitting; i--) Engine.Frame();
                return;
            // A missing coordinate gives IndexOutOfRangeException, and a non-number gives
            // FormatException; Main reports both.
            case "mouse": Input.mousePosition = new Vector3(float.Parse(word[1], Invariant), float.Parse(word[2], Invariant), 0); break;
            case "press": Input.Press(Key(arg)); break;
            case "hold": Input.Hold(Key(arg)); break;
            case "release": Input.Release(Key(arg)); break;
            case "scroll": Input.mouseScrollDelta = new Vector2(0, float.Parse(arg, Invariant)); break;
            case "axis": Input.SetAxis(word[1], float.Parse(word[2], Invariant)); break;
            // These two return without the trailing frame: Click runs its own frame, and show only
            // prints.
            case "button": Click(arg); return;
            case "hover": Hover(arg, true); break;
            case "leave": Hover(arg, false); break;
            case "show": Show(); return;
            default:
                Console.WriteLine("commands: wait S, mouse X Y, press K, hold K, release K, scroll N, axis NAME V, button NAME, hover NAME, leave NAME, show");
                return;
        }
        Engine.Frame();
    }

    /// <summary>
    /// The match ignores case, so "space" and "Space" both work. An unknown name throws
    /// ArgumentException, which Main reports.
    /// </summary>
    static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);

    void Click(string name)
    {
        // Names need not be unique, so this takes the first object with that name that carries a
        // Button.
        Button button = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button == null) { Console.WriteLine($"no active button {name}"); return; }
        if (!button.interactable) { Console.WriteLine($"button {name} is not interactable"); return; }
        // The click runs inside Engine.Frame as its UI event, after the frame's Starts. For that
        // frame the pointer counts as over the UI, then goes back to the hover state.
        EventSystem.pointerOverUI = true;
        Engine.Frame(button.onClick.Invoke);
        EventSystem.pointerOverUI = hovering;
    }

    void Hover(string name, bool enter)
    {
        GameObject target = GameObject.Find(name);
        if (target == null) { Console.WriteLine($"no active object {name}"); return; }
        // The pointer state and the hover memory change together, so a later Click restores this
        // value.
        EventSystem.pointerOverUI = hovering = enter;
        var data = new PointerEventData();
        // Every component implementing the matching handler is called, such as the Hover wiring
        // that Scenes adds to build buttons.
        foreach (Component c in target.GetComponents<Component>())
        {
            if (enter && c is IPointerEnterHandler e) e.OnPointerEnter(data);
            if (!enter && c is IPointerExitHandler x) x.OnPointerExit(data);
        }
    }

    /// <summary>The scene, time and timeScale; objects, UI, animators and sounds.</summary>
    public static void Show()
    {
        var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        Console.WriteLine($"scene {scene.name} ({scene.buildIndex}), time {Time.time.ToString("F2", Invariant)}, timeScale {Time.timeScale.ToString(Invariant)}");
        Camera cam = Camera.main;
        foreach (GameObject g in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            if (g.layer == UILayer)
            {
                string text = g.GetComponent<Text>()?.text, state = "";
                if (text != null) state += $" \"{text}\"";
                Image image = g.GetComponent<Image>();
                if (image != null) state += $" fill {image.fillAmount.ToString("F2", Invariant)}";
                Button button = g.GetComponent<Button>();
                if (button != null) state += button.interactable ? " [button]" : " [button, not interactable]";
                Console.WriteLine($"  ui {g.name}{state}");
                continue;
            }
            string pixel = "";
            if (cam != null)
            {
                // The z value of the screen point is depth in front of the camera. Objects behind
                // it get no pixel; the pixels shown can be fed back to the mouse command.
                Vector3 p = cam.WorldToScreenPoint(g.transform.position);
                if (p.z > 0) pixel = $" pixel {Math.Round(p.x)} {Math.Round(p.y)}";
            }
            Console.WriteLine($"  {g.name} [{g.tag}] {g.transform.position}{pixel}");
            LineRenderer beam = g.GetComponent<LineRenderer>();
            // A beam is listed only while enabled, as its first and second positions.
            if (beam != null && beam.enabled) Console.WriteLine($"    beam {beam.positions[0]} to {beam.positions[1]}");
            Animator animator = g.GetComponent<Animator>();
            if (animator != null)
                Console.WriteLine("    animator" + string.Concat(animator.bools.Select(b => $" {b.Key}={b.Value}")));
        }
        foreach (var sound in RuntimeManager.instances) Console.WriteLine($"  sound {sound}");
    }
}
