// Does Unity's part as host, for this project: builds the game's two scenes in code with the
// game's own classes, registers them with the stand-in for Unity's engine, loads the first and
// plays it from commands typed one a line: wait S, press NAME, click X Y, show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The scenes' values, as Unity's inspector holds them.
/// </summary>
public class SceneValues
{
    /// <summary>
    /// Each value goes, in BuildMain, into the component field named beside it; Set converts it to
    /// that field's primitive type, so a float here can fill an int field, and a fractional one is
    /// rounded by Convert with halves to even: 2.5 gives 2.
    /// </summary>
    public float timerBeforePlaying = 1, shipSpeed = 0.4f, shipDistance = 5.5f, shipHumans = 3;
    public int numberOfHumansMax = 40, poolSize = 40;
    public float humanSpeed = 0.5f, humanForwardTime = 3, humanIdleTime = 2, humanDistance = 5.2f, humanRadius = 0.3f;
    public float chanceToCthulu = 1, chanceToRadio = 1, chanceToScientist = 1, chanceToNothing = 7;
    public float spawnTimeMin = 4, spawnTimeMax = 8, buildingRadius = 0.5f;
    public float cthulhuSpeed = 1, cthulhuWalkTime = 3, cthulhuLifeTime = 10, cthulhuDistance = 5.4f, cthulhuRadius = 0.6f;
    public float gazLifeTime = 5, gazRadius = 1.2f;
    public float ufoSpeed = 3, ufoDistance = 6.5f, ufoWalkTime = 2, ufoWaitTime = 3, ufoLifeTime = 10, ufoRadius = 0.5f;
    public float coolDown = 3, shockwaveScale = 0.1f, shockwaveRadius = 2.5f, shockwaveSpeed = 4, shakeTime = 0.5f, shakeAmount = 0.3f;
    public float earthRotationSpeed = 2, sunRotationSpeed = 10, scrollSpeed = 0.05f;
    public float soundLength = 1, musicLength = 60, introLength = 6, jingleLength = 3, studioNameLength = 2;
}

public static class Host
{
    /// <summary>
    /// Set by Start and read by BuildLoading and BuildMain each time a scene loads, so the values
    /// given to the last Start also shape every reload of Main.
    /// </summary>
    static SceneValues p_myValues;

    /// <summary>
    /// Maps each button object to the action its onClick would run. press and Show look buttons up
    /// here rather than in the scene, and BuildMain clears it before adding the new scene's eight.
    /// </summary>
    static readonly Dictionary<GameObject, Action> p_myButtons = new Dictionary<GameObject, Action>();

    /// <summary>
    /// SceneManager.AddScene appends at the next index, so without this guard a second Start would
    /// add Loading and Main again at 2 and 3. With it, Loading stays at 0, which is what
    /// LoadScene(0) opens.
    /// </summary>
    static bool p_myRegistered;

    static void Main()
    {
        Start();
        Console.WriteLine("commands: wait S, press NAME, click X Y, show");
        string line;
        // Reading stops at the end of input or once the game has quit, since Quit clears
        // isPlaying.
        while (Application.isPlaying && (line = Console.ReadLine()) != null)
        {
            Console.Write(Run(line));
        }
    }

    /// <summary>
    /// Registers the scenes and loads the first one, as the player does.
    /// </summary>
    public static void Start(SceneValues values = null)
    {
        // No values gives the defaults above; a later Start with other values replaces them for
        // every scene built afterwards.
        p_myValues = values ?? new SceneValues();
        if (!p_myRegistered)
        {
            SceneManager.AddScene("Loading", BuildLoading);
            SceneManager.AddScene("Main", BuildMain);
            p_myRegistered = true;
        }
        // Set again here, since a Quit during an earlier play leaves it false, which would stop
        // wait and Main's loop at once.
        Application.isPlaying = true;
        // Index 0 is Loading, added first; LoadScene only records it, and the scene is built at
        // the end of the next RunFrame.
        SceneManager.LoadScene(0);
        // The first frame loads the scene, the second starts it.
        Application.RunFrame();
        Application.RunFrame();
    }

    public static string Run(string line)
    {
        // An empty or all-space line gives no words, so FirstOrDefault is null and falls to the
        // default case, which prints the command list.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
                // One frame lasts Time.unscaledDeltaTime, 0.02 s, so wait 1 runs 50 frames and
                // wait 0.5 runs 25. Waiting stops early if a frame quits the game. The time scale
                // does not change the count, only how far game time moves.
                for (int i = 0; i < Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.unscaledDeltaTime) && Application.isPlaying; i++)
                {
                    Application.RunFrame();
                }
                break;
            case "press":
                // The rest of the line is the name, rejoined with single spaces, so press Start
                // finds the button named Start.
                string name = string.Join(" ", words.Skip(1));
                // Two buttons are named Quit, one on Menu and one on End; only the one whose panel
                // is active matches. A button in a hidden panel counts as off screen.
                GameObject button = p_myButtons.Keys.FirstOrDefault(b => b != null && b.name == name && b.activeInHierarchy);
                if (button == null)
                {
                    return "no button " + name + " is on screen\n";
                }
                // The click comes in a frame's Update, after the Start of what just loaded; a scene
                // that it loads starts in the frame after the one that loads it.
                Application.RunFrame();
                p_myButtons[button]();
                Application.RunFrame();
                Application.RunFrame();
                break;
            case "click":
                // X and Y are screen pixels, read with the invariant culture so 12.5 parses the
                // same everywhere. The one frame that follows is the only one in which
                // GetMouseButtonDown sees the press, since RunFrame clears it at its end.
                Input.Click(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                Application.RunFrame();
                break;
            case "show":
                return Show();
            default:
                return "commands: wait S, press NAME, click X Y, show\n";
        }
        // After wait, press or click, an empty string means the game still runs.
        return Application.isPlaying ? "" : "the game has quit\n";
    }

    /// <summary>
    /// What the screen shows, one line a kind, as the stand-in for the renderer.
    /// </summary>
    static string Show()
    {
        StringBuilder text = new StringBuilder();
        // Visible buttons are grouped by their panel, the parent object's name, giving e.g. Menu
        // [Start, Endless, Credits, Quit] on the menu.
        IEnumerable<string> panels = p_myButtons.Keys.Where(b => b != null && b.activeInHierarchy).GroupBy(b => b.transform.parent.gameObject.name)
            .Select(panel => panel.Key + " [" + string.Join(", ", panel.Select(b => b.name)) + "]");
        text.AppendLine("panels: " + string.Join(" ", panels));
        // Texts left empty are skipped, so only texts with something written appear.
        text.AppendLine("texts: " + string.Join(" | ", Object.FindObjectsOfType<Text>().Select(t => t.text).Where(t => t != "")));
        // Only Main has an object tagged Earth, so on the Loading scene the report gives panels
        // and texts, then sounds and time scale.
        GameObject earth = GameObject.FindGameObjectWithTag("Earth");
        if (earth != null)
        {
            // Main builds a single sun, so the first SunScript is it.
            Transform sun = Object.FindObjectsOfType<SunScript>()[0].transform;
            // Child 0 of Earth is Planet mesh, the only child BuildMain gives it.
            text.AppendLine("planet: " + earth.transform.GetChild(0).GetComponent<Renderer>().sharedMaterial.color + ", centre at " + At(earth.transform));
            text.AppendLine($"scenery: planet turned {earth.transform.eulerAngles.y:F0}, sun turned {sun.eulerAngles.y:F0} and coloured {sun.GetChild(0).GetComponent<Renderer>().sharedMaterial.color}"
                + $", background offset {Object.FindObjectsOfType<ParallaxEffect>()[0].GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_MainTex").x:F2}");
            List(text, "humans", Object.FindObjectsOfType<HumanScript>(), true);
            // The ship carries a BuildingScript too but is tagged Ship, so the tag test leaves it
            // out of the buildings, and it is listed on its own below.
            List(text, "buildings", Object.FindObjectsOfType<BuildingScript>().Where(b => b.tag == "Building"), true);
            List(text, "monsters", Object.FindObjectsOfType<CthulhuScript>());
            List(text, "gas clouds", Object.FindObjectsOfType<GazScript>());
            List(text, "saucers", Object.FindObjectsOfType<UFOScript>());
            List(text, "shockwaves", Object.FindObjectsOfType<EarthquakeDestruction>());
            List(text, "ship", new[] { GameObject.FindGameObjectWithTag("Ship").transform });
        }
        // Each playing source is named after its object, as Sound names them, e.g. Menu music.
        text.AppendLine("sounds: " + string.Join(", ", Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.gameObject.name)));
        text.AppendLine("time scale: " + Time.timeScale);
        return text.ToString();
    }

    /// <summary>
    /// Writes one line per kind: its count, then for each item its visible models, when asked, and
    /// its screen position, e.g. humans (2): Nothing (x,y) Radio (x,y).
    /// </summary>
    static void List(StringBuilder text, string kind, IEnumerable<Component> items, bool models = false)
    {
        text.AppendLine($"{kind} ({items.Count()}): " + string.Join(" ", items.Select(item => (models ? Model(item.transform) + " " : "") + At(item.transform))));
    }

    /// <summary>
    /// The names of the model children that show.
    /// </summary>
    static string Model(Transform transform)
    {
        // Only children active by themselves count, joined with +, e.g. Nothing+Radio; with none
        // active the result is empty.
        return string.Join("+", Enumerable.Range(0, transform.childCount).Select(transform.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.gameObject.name));
    }

    static string At(Transform transform)
    {
        // Positions go through the main camera to screen pixels, rounded to whole ones, so a point
        // shown can be typed back as click X Y.
        Vector3 point = Camera.main.WorldToScreenPoint(transform.position);
        return $"({point.x:F0},{point.y:F0})";
    }

    static void BuildLoading()
    {
        GameObject loading = new GameObject("Loading");
        Add<LoadingScript>(loading, "p_myAudioSource", Sound(loading, "Jingle", p_myValues.jingleLength), "p_myName", Sound(loading, "Studio name", p_myValues.studioNameLength));
    }

    static void BuildMain()
    {
        SceneValues v = p_myValues;
        // A reload builds new buttons, so the entries for the old scene's destroyed buttons are
        // dropped first.
        p_myButtons.Clear();

        // The MainCamera tag is what makes this Camera.main, which At and the click raycast in
        // ControllerManager use.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -20);
        camera.AddComponent<Camera>();
        camera.AddComponent<_TestScript>();
        Add<ScreenShakeManager>(camera, "p_myTime", v.shakeTime, "p_myAmount", v.shakeAmount);

        GameObject earth = new GameObject("Earth") { tag = "Earth" };
        // This collider is what a click's ray can hit on the planet; ControllerManager passes the
        // hit point to the chosen power.
        earth.AddComponent<Collider>().radius = 5;
        Add<EarthRotationScript>(earth, "p_myRotationSpeed", v.earthRotationSpeed);
        // Show reads this as Earth's child 0, so it must stay the first child.
        Child(earth, "Planet mesh").AddComponent<Renderer>();

        GameObject sun = new GameObject("Sun");
        sun.transform.position = new Vector3(30, 15, 40);
        Add<SunScript>(sun, "p_myRotationSpeed", v.sunRotationSpeed);
        GameObject sunMesh = Child(sun, "Sun mesh");
        sunMesh.AddComponent<Renderer>();
        // Show reads the sun's colour from this child, the sun's child 0.
        Add<ColorMaterial>(sunMesh, "p_myColor", new Color(1, 0.85f, 0.3f));
        GameObject background = new GameObject("Background");
        background.transform.position = new Vector3(0, 0, 60);
        background.AddComponent<Renderer>();
        Add<ParallaxEffect>(background, "p_myScrollSpeed", v.scrollSpeed);

        // The children's order is the one the scripts read.
        GameObject sound = new GameObject("Sound") { tag = "Sound" };
        // Earthquake gets effects[3], the ship effects[4], and the canvas and UI manager
        // effects[6], so a name added before those shifts which sound each one plays.
        AudioSource[] effects = new[] { "Human arrives", "Building rises", "Monster", "Earthquake", "Ship lands", "Saucer", "Click", "Gas" }
            .Select(name => Sound(sound, name, v.soundLength)).ToArray();
        AudioSource menuMusic = Sound(sound, "Menu music", v.musicLength, true);
        AudioSource gameMusic = Sound(sound, "Game music", v.musicLength, true);
        AudioSource endlessIntro = Sound(sound, "Endless intro", v.introLength);
        AudioSource endlessLoop = Sound(sound, "Endless loop", v.musicLength, true);
        GameObject cries = Child(sound, "Death cries");
        for (int i = 1; i <= 4; i++)
        {
            Sound(cries, "Death cry " + i, v.soundLength);
        }

        // Human and building list the same four models in different orders, so a child index means
        // a different model in each.
        GameObject human = Prefab("Human", v.humanRadius, "Nothing", "Scientist", "Radio", "Cthulu");
        GameObject building = Prefab("Building", v.buildingRadius, "Nothing", "Radio", "Cthulu", "Scientist");
        GameObject gaz = Prefab("Gaz", v.gazRadius);
        GameObject cthulhu = Prefab("Cthulhu", v.cthulhuRadius);
        GameObject ufo = Prefab("UFO", v.ufoRadius);
        GameObject shockwave = Prefab("Shockwave", 1);
        // The human and building prefabs name each other, so both are made before either script is
        // filled in.
        Add<HumanScript>(human, "p_mySpeed", v.humanSpeed, "p_myForwardTime", v.humanForwardTime, "p_myIdleTime", v.humanIdleTime, "p_myDistanceWithEarth", v.humanDistance,
            "p_myBuildingPrefab", building, "p_myChanceToCthulu", v.chanceToCthulu, "p_myChanceToRadio", v.chanceToRadio,
            "p_myChanceToScientist", v.chanceToScientist, "p_myChanceToNothing", v.chanceToNothing);
        Add<BuildingScript>(building, "p_myTimeToSpawnMin", v.spawnTimeMin, "p_myTimeToSpawnMax", v.spawnTimeMax, "p_myHumanPrefab", human,
            "p_myGaz", gaz, "p_myCthulhu", cthulhu, "p_myUFO", ufo);
        Add<GazScript>(gaz, "p_myLifeTime", v.gazLifeTime);
        Add<CthulhuScript>(cthulhu, "p_mySpeed", v.cthulhuSpeed, "p_myWalkTime", v.cthulhuWalkTime, "p_myLifeTime", v.cthulhuLifeTime, "p_myDistanceWithEarth", v.cthulhuDistance);
        ufo.AddComponent<Renderer>();
        Add<UFOScript>(ufo, "p_mySpeed", v.ufoSpeed, "p_myDistance", v.ufoDistance, "p_myWalkTime", v.ufoWalkTime, "p_myWaitTime", v.ufoWaitTime, "p_myLifeTime", v.ufoLifeTime);
        // Set on the prefab, so each shockwave made from it starts at this scale.
        shockwave.transform.localScale = Vector3.one * v.shockwaveScale;
        Add<EarthquakeDestruction>(shockwave, "p_myRadius", v.shockwaveRadius, "p_mySpeed", v.shockwaveSpeed);

        GameObject ship = new GameObject("Spaceship") { tag = "Ship" };
        ship.transform.position = new Vector3(0, 1.5f, -14);
        Add<SpaceShipScript>(ship, "p_mySpeed", v.shipSpeed, "p_myDistance", v.shipDistance, "p_myHumans", v.shipHumans, "p_myHumanPrefab", human, "p_myAudioSource", effects[4]);
        // While disabled, this second BuildingScript gets neither Start nor Update from the frame
        // loop until something turns it on. Unlike the building's, it has no gaz, cthulhu or UFO
        // prefab.
        Add<BuildingScript>(ship, "p_myTimeToSpawnMin", v.spawnTimeMin, "p_myTimeToSpawnMax", v.spawnTimeMax, "p_myHumanPrefab", human).enabled = false;

        GameObject canvas = new GameObject("Canvas") { tag = "Canvas" };
        GameObject menu = Child(canvas, "Menu");
        GameObject inGame = Child(canvas, "InGame");
        GameObject credits = Child(canvas, "Credits");
        GameObject end = Child(canvas, "End");
        Child(inGame, "Population", "Population").AddComponent<Text>().text = "Population : 0 human";
        Child(credits, "Credits text").AddComponent<Text>().text = "A small planet that fills itself, and you";
        Text endText = Child(end, "End text").AddComponent<Text>();
        CanvasScript canvasScript = Add<CanvasScript>(canvas, "p_myTimerBeforePlaying", v.timerBeforePlaying, "p_mySpaceShip", ship, "p_myAudioSource", effects[6],
            "p_myMenuAudio", menuMusic, "p_myInGameAudio", gameMusic, "p_myInfinityIntro", endlessIntro, "p_myInfinityLoop", endlessLoop, "p_myText", endText);

        GameObject pool = new GameObject("Pool") { tag = "Pool" };
        // Pool is not a component, so Set fills it directly: two pools, one of humans and one of
        // buildings, each of poolSize copies.
        Add<PoolManager>(pool, "listPool", new List<Pool> { Set(new Pool(), "p_myPrefab", human, "p_myNumber", v.poolSize), Set(new Pool(), "p_myPrefab", building, "p_myNumber", v.poolSize) });

        GameObject manager = new GameObject("Manager");
        Add<HumanManager>(manager, "p_myNumberOfHumansMax", v.numberOfHumansMax);
        manager.AddComponent<ControllerManager>();
        Earthquake earthquake = Add<Earthquake>(manager, "p_myPrefabEarthQuake", shockwave, "p_myAudioSource", effects[3], "p_myCoolDown", v.coolDown);
        UIManager uiManager = Add<UIManager>(manager, "p_myEarthquake", earthquake, "p_myAudioSource", effects[6]);

        // What each button's onClick calls.
        Button(menu, "Start", canvasScript.StartGame);
        Button(menu, "Endless", canvasScript.Infinity);
        Button(menu, "Credits", canvasScript.Credits);
        Button(menu, "Quit", canvasScript.Quit);
        // The Earthquake button passes its power's name to the UI manager instead of calling a
        // method of its own.
        Button(inGame, "Earthquake", () => uiManager.ButtonPressed("Earthquake"));
        Button(credits, "Back", canvasScript.Back);
        Button(end, "Restart", canvasScript.Reload);
        Button(end, "Quit", canvasScript.Quit);
    }

    static GameObject Child(GameObject parent, string name, string tag = "Untagged")
    {
        // Each call makes a new object, placed at the parent's origin; children given no tag get
        // Untagged.
        GameObject child = new GameObject(name) { tag = tag };
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        return child;
    }

    static void Button(GameObject panel, string name, Action onClick)
    {
        // Keyed by the new object, so two buttons that share a name, like both Quit ones, stay
        // separate entries.
        p_myButtons[Child(panel, name)] = onClick;
    }

    static AudioSource Sound(GameObject parent, string name, float length, bool loop = false)
    {
        AudioSource source = Child(parent, name).AddComponent<AudioSource>();
        source.clipLength = length;
        source.loop = loop;
        return source;
    }

    /// <summary>
    /// An object with a collider and blank model children, taken out of the scene.
    /// </summary>
    static GameObject Prefab(string tag, float radius, params string[] models)
    {
        // The tag doubles as the name, so Show and tag lookups both see e.g. Human.
        GameObject prefab = new GameObject(tag) { tag = tag };
        prefab.AddComponent<Collider>().radius = radius;
        foreach (string model in models)
        {
            Child(prefab, model);
        }
        // Taken out of the scene's object list before any script is added, so a load neither wakes
        // nor destroys it and it stays a template.
        SceneManager.Prefab(prefab);
        return prefab;
    }

    static T Add<T>(GameObject gameObject, params object[] values) where T : Component, new()
    {
        return Set(gameObject.AddComponent<T>(), values);
    }

    /// <summary>
    /// Sets serialized fields by name, as the inspector does.
    /// </summary>
    static T Set<T>(T target, params object[] values)
    {
        // values alternate name and value, so pairs are read two at a time.
        for (int i = 0; i < values.Length; i += 2)
        {
            FieldInfo field = null;
            // GetField does not return private fields declared on a base class, so the search
            // climbs the type chain until one declares the name.
            for (Type type = target.GetType(); field == null; type = type.BaseType)
            {
                field = type.GetField((string)values[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            // Primitive fields take a converted value, e.g. the int 40 into a float field as 40f.
            // Others, such as GameObject, List or Color, must already be of the field's type.
            field.SetValue(target, field.FieldType.IsPrimitive ? Convert.ChangeType(values[i + 1], field.FieldType) : values[i + 1]);
        }
        return target;
    }
}
