// The engine's part of starting the game: builds the three scenes in code, runs one frame for each
// line of standard input and prints what the game shows.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Prints only changes, each line led by its frame number: "name shown" or "name hidden" when an
/// object's activeInHierarchy flips, and "name: text color" when a label's text or color changes.
/// After the input ends it prints the plane's and the camera's final positions.
/// </summary>
public static class Program
{
    /// <summary>
    /// Holds the last state printed for each object or Text component, keyed by reference. It is
    /// static, so entries from earlier runs stay, but they never match the objects of a newly built
    /// scene.
    /// </summary>
    static readonly Dictionary<Object, string> shown = new Dictionary<Object, string>();

    public static void Main() => Run(System.Console.In, System.Console.Out);

    /// <summary>
    /// Runs one frame for each line of input, in the format that README.md gives.
    /// </summary>
    public static void Run(TextReader input, TextWriter output)
    {
        (Time.timeScale, Application.hasQuit) = (1, false);
        // Index 0 builds the menu, and indexes 1 and 2 both build a level. The index passed to
        // BuildLevel decides where that level's Next button leads.
        SceneManager.buildSettings.Clear();
        SceneManager.buildSettings.AddRange(new System.Action<int>[] { BuildMenu, BuildLevel, BuildLevel });
        SceneManager.LoadScene(0);
        int frame = 0;
        // LoadScene only marks the menu as pending. Frame 0 destroys whatever an earlier run left,
        // builds the menu at the end of PlayerLoop.Frame, and then records every new object's
        // state without printing it.
        RunFrame(output, frame, new string[0]);
        // Reading stops at the end of input or as soon as a frame sets hasQuit, so lines after a
        // quit are never read.
        for (string line; !Application.hasQuit && (line = input.ReadLine()) != null;)
        {
            // A comment line runs no frame at all, while an empty line runs one frame with nothing
            // held.
            if (line.StartsWith("#"))
                continue;
            string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            (int count, IEnumerable<string> held) = words.Length > 0 && int.TryParse(words[0], out int n) ? (n, words.Skip(1)) : (1, words);
            for (int i = 0; i < count && !Application.hasQuit; i++)
                RunFrame(output, ++frame, held.Where(w => i == 0 || !w.StartsWith("click=")));
        }
        // The implicit bool conversion drops missing components, so a run that ends in the menu
        // prints neither line.
        foreach (Component c in new Component[] { Object.FindObjectOfType<Airplane>(), Object.FindObjectOfType<CameraFollow>() }.Where(c => c))
            output.WriteLine($"{c.gameObject.name} at {c.transform.position} forward {c.transform.forward}");
    }

    /// <summary>
    /// Order within a frame: the mouse position is set, clicks are invoked, keys are held, and then
    /// PlayerLoop.Frame runs. A scene that a click loads is therefore built at the end of that same
    /// frame.
    /// </summary>
    static void RunFrame(TextWriter output, int frame, IEnumerable<string> words)
    {
        foreach (string word in words.Where(w => w.StartsWith("mouse=")))
        {
            // "mouse=100,0" sets the mouse to (100, 0, 0). The value persists in
            // Input.mousePosition until another mouse word sets it.
            float[] xy = word.Substring(6).Split(',').Select(float.Parse).ToArray();
            Input.mousePosition = new Vector3(xy[0], xy[1], 0);
        }
        foreach (string word in words.Where(w => w.StartsWith("click=")))
        {
            // Takes the first object with that name that is active in the hierarchy. A hidden or
            // missing button prints, for example, "7 no active button Next".
            Button button = PlayerLoop.objects.FirstOrDefault(g => g.name == word.Substring(6) && g.activeInHierarchy)?.GetComponent<Button>();
            if (button)
                button.onClick.Invoke();
            else
                output.WriteLine($"{frame} no active button {word.Substring(6)}");
        }
        // Words without '=' are key, button or mouse-button names such as Space, Pitch or Mouse0.
        // Each frame's Hold replaces the last one, so any name not listed is released.
        Input.Hold(words.Where(w => !w.Contains('=')));
        PlayerLoop.Frame();
        foreach (GameObject g in PlayerLoop.objects)
        {
            // Object and Text are separate keys, so a label can print both a "hidden" line and a
            // text line in the same frame.
            Show(output, frame, g, g.name + (g.activeInHierarchy ? " shown" : " hidden"));
            Text text = g.GetComponent<Text>();
            if (text)
                Show(output, frame, text, $"{g.name}: {text.text.Replace('\t', ' ').Replace("\n", " | ")} {text.color}");
        }
    }

    static void Show(TextWriter output, int frame, Object key, string state)
    {
        // The first sighting of a key is only recorded, so objects built by a scene load print
        // nothing until they change.
        if (shown.TryGetValue(key, out string last) && last != state)
            output.WriteLine(frame + " " + state);
        shown[key] = state;
    }

    /// <summary>
    /// A null parent makes a root object. The position is stored as given, whatever the parent.
    /// </summary>
    static GameObject Child(string name, Transform parent, Vector3 position = default)
    {
        GameObject g = new GameObject(name);
        (g.transform.parent, g.transform.position) = (parent, position);
        return g;
    }

    static GameObject AddButton(string name, Transform parent, System.Action click)
    {
        GameObject g = Child(name, parent);
        // The object's name is what a click= word looks up.
        g.AddComponent<Button>().onClick.AddListener(click);
        return g;
    }

    static Text Label(string name, Transform parent = null) => Child(name, parent).AddComponent<Text>();

    /// <summary>
    /// size is the box's full width, height and depth, centered on the object's position.
    /// </summary>
    static Collider Box(GameObject g, Vector3 size, bool isTrigger = false)
    {
        Collider box = g.AddComponent<Collider>();
        (box.size, box.isTrigger) = (size, isTrigger);
        return box;
    }

    static MoveEffect Effect(string name, Transform parent)
    {
        GameObject g = Child(name, parent);
        MoveEffect effect = g.AddComponent<MoveEffect>();
        (effect.particles, effect.sound) = (g.AddComponent<ParticleSystem>(), g.AddComponent<AudioSource>());
        effect.sound.clip = new AudioClip();
        return effect;
    }

    static void BuildMenu(int index)
    {
        Action action = new GameObject("Scene").AddComponent<Action>();
        MainMenu menu = new GameObject("Menu").AddComponent<MainMenu>();
        // The stage buttons and Clear are children of Menu, so hiding Menu hides all of them.
        menu.stages = new[] { AddButton("Stage1", menu.transform, () => action.StartScene(1)), AddButton("Stage2", menu.transform, () => action.StartScene(2)) };
        AddButton("Clear", menu.transform, menu.ClearSave);
        // Start is a root object, not a child of Menu, so it can be shown while Menu is hidden. It
        // starts hidden.
        menu.start = AddButton("Start", null, () => action.StartScene(1));
        menu.start.SetActive(false);
    }

    static void BuildLevel(int index)
    {
        // The plane's starting position, (0, 20, 0), is where the tests expect it after a restart.
        GameObject plane = Child("Plane", null, new Vector3(0, 20, 0));
        plane.tag = "Player";
        // In each physics step, Step multiplies angular velocity by 1 - 0.02 × 2 = 0.96.
        plane.AddComponent<Rigidbody>().angularDrag = 2;
        Box(plane, new Vector3(2, 1, 2));
        Airplane airplane = plane.AddComponent<Airplane>();
        (airplane.thrustSpeed, airplane.liftStrength, airplane.rotateSpeed) = (50, 1, 5);
        airplane.levelVector = Child("LevelArrow", plane.transform).transform;
        airplane.velocityVector = Child("VelocityArrow", plane.transform).transform;
        airplane.fuelVector = Child("FuelArrow", plane.transform).transform;
        airplane.rotRender = Child("WingState", plane.transform).AddComponent<Renderer>();
        (airplane.thrust, airplane.thrustF) = (Effect("Thrust", plane.transform), Effect("FuelBurst", plane.transform));
        (airplane.hurt, airplane.wind) = (Effect("Hurt", plane.transform), Effect("Wind", plane.transform));
        airplane.wings = new[] { Effect("WingLeft", plane.transform), Effect("WingRight", plane.transform) };
        airplane.stateSound = plane.AddComponent<AudioSource>();
        airplane.stateSound.clip = new AudioClip();
        (airplane.textSpeed, airplane.textHeight) = (Label("Speed"), Label("Height"));
        (airplane.textFuel, airplane.textTimer) = (Label("Fuel"), Label("Timer"));
        airplane.restartText = Label("RestartText").gameObject;
        airplane.restartText.SetActive(false);

        airplane.fuelParent = Child("Fuels", null).transform;
        // Fuel1 starts just ahead of and below the plane. Fuel4, at z 1000, lies past the finish
        // at z 450.
        Vector3[] pickups = { new Vector3(0, 19, 15), new Vector3(0, 18, 160), new Vector3(0, 29, 300), new Vector3(0, 40, 1000) };
        for (int i = 0; i < pickups.Length; i++)
        {
            GameObject pickup = Child("Fuel" + (i + 1), airplane.fuelParent, pickups[i]);
            pickup.tag = "Pickup";
            Box(pickup, new Vector3(8, 8, 8), true);
            Fuel fuel = pickup.AddComponent<Fuel>();
            // Only the second pickup, Fuel2, is super fuel.
            fuel.superFuel = i == 1;
            // A pitch of -5 degrees tilts each pickup's forward about 5 degrees upward. A test
            // expects the plane to take on Fuel2's forward.
            pickup.transform.rotation = Quaternion.Euler(new Vector3(-5, 0, 0));
            // Hiding the pickup on OnGet is what prints the "FuelN hidden" lines that the tests
            // search for.
            fuel.OnGet.AddListener(() => pickup.SetActive(false));
        }
        // A box 2 high centered at y -1 puts the ground's top face at y 0.
        Box(Child("Ground", null, new Vector3(0, -1, 0)), new Vector3(2000, 2, 4000));

        GameObject finish = Child("Finish", null, new Vector3(0, 20, 450));
        // A trigger 60 × 60 wide but only 4 deep along z.
        Box(finish, new Vector3(60, 60, 4), true);
        Action action = finish.AddComponent<Action>();
        action.OnPlayerHit.AddListener(action.FinishLevel);

        // The camera starts 10 behind and 2 above the plane, matching distance 10.
        CameraFollow follow = Child("Camera", null, new Vector3(0, 22, -10)).AddComponent<CameraFollow>();
        (follow.target, follow.distance, follow.mouse) = (plane.transform, 10, true);

        GameObject win = Child("WinPanel", null);
        win.SetActive(false);
        airplane.textStats = Label("Stats", win.transform);
        // Next leads to index + 1: stage 1 leads to 2, and stage 2 asks for scene 3, which lies
        // outside buildSettings.
        AddButton("Next", win.transform, () => action.StartScene(index + 1));
        AddButton("Menu", win.transform, () => action.StartScene(0));
        airplane.OnWin.AddListener(() => win.SetActive(true));
    }
}
