// The console host: it plays the engine's part only. It builds scene 0 (the menu) and scenes 1 to 5
// (the level) in code from the game's scripts, wires their public fields as the inspector would,
// runs frames and turns typed lines into button presses, input and trigger contacts.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Number of Engine.Logged lines already printed; Print starts after it.
    /// </summary>
    static int printed;

    /// <summary>
    /// Runs commands until end of input or a line that trims to quit. A failing command only prints
    /// its message, and the log is printed after every line, failed or not.
    /// </summary>
    public static void Main()
    {
        Setup();
        Print();
        for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
        {
            try { Do(line); }
            catch (Exception e) { Console.WriteLine($"cannot do '{line}': {e.Message}"); }
            Print();
        }
    }

    /// <summary>
    /// Scenes 1 to 5 share the one level builder, so every level is the same scene. The extra frame
    /// runs the menu's Start methods before the first command; the tests call this from their
    /// constructor for the same state.
    /// </summary>
    public static void Setup()
    {
        Engine.Scenes[0] = Menu;
        for (int i = 1; i <= 5; i++) Engine.Scenes[i] = Level;
        Engine.Load(0);
        Engine.Frame();
    }

    // What happened since the last print, each line once with how often it happened.
    static void Print()
    {
        // GroupBy keeps first-seen order and merges equal lines anywhere in the batch, not only
        // neighbours: a batch a, b, a prints "a (x2)" then "b".
        foreach (var g in Engine.Logged.Skip(printed).GroupBy(l => l))
            Console.WriteLine(g.Count() > 1 ? $"{g.Key} (x{g.Count()})" : g.Key);
        printed = Engine.Logged.Count;
    }

    // One typed line. Each event runs one frame, in which the scripts see it.
    public static void Do(string line)
    {
        // An empty line leaves w empty, so w[0] throws and Main reports it.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "show": Show(); return;
            case "frames": for (int n = int.Parse(w[1]); n > 0; n--) Engine.Frame(); return;
            // Falls through to the shared frame at the end, where scripts see the press; Input
            // clears it after that frame.
            case "down": case "up": Input.Set(w[1], w[0] == "down"); break;
            case "touch":
                // "touch end" takes the one touch already down (Single throws if there are none or
                // several) and ends it; any other form begins a touch at pixel x y. The list is
                // replaced, so only one typed touch exists at a time, and a begun touch stays down
                // until ended.
                var touch = w[1] == "end" ? Input.touches.Single() : new Touch { position = new Vector2(float.Parse(w[1]), float.Parse(w[2])) };
                touch.phase = w[1] == "end" ? TouchPhase.Ended : TouchPhase.Began;
                Input.touches.Clear();
                Input.touches.Add(touch);
                break;
            case "mouse":
                // Any word but move sets mouse0, and every word but down releases it; a bare
                // "mouse up" keeps the last position.
                if (w.Length > 2) Input.mousePosition = new Vector3(float.Parse(w[2]), float.Parse(w[3]), 0);
                if (w[1] != "move") Input.Set("mouse0", w[1] == "down");
                break;
            case "enter":
                // First throws if no active object has that tag. The contact reaches every script
                // on Player during the frame's event step.
                var other = Engine.Objects.First(o => o.activeSelf && o.tag == w[1]).GetComponent<Collider>();
                Engine.Frame(() => Engine.Contact(GameObject.Find("Player"), other));
                return;
            default:
                // Any other word is script.method, optionally followed by one integer argument, as
                // in mainmenuscript.selectLevel 1; without a dot the word names both the script
                // and the method.
                var name = w[0].Split('.');
                var script = Engine.Objects.Where(o => o.activeSelf).Select(o => o.GetComponent(name[0])).FirstOrDefault(c => c != null)
                    ?? throw new ArgumentException("no such command, nor an active script " + name[0]);
                // GetMethod with no flags finds public methods only and throws
                // AmbiguousMatchException when the name is overloaded.
                var method = script.GetType().GetMethod(name[^1]) ?? throw new MissingMethodException(name[0], name[^1]);
                // Only the second word is parsed; the method must take exactly that one int, or
                // nothing.
                var args = w.Length > 1 ? new object[] { int.Parse(w[1]) } : null;
                // DoNotWrapExceptions lets the script's own exception reach Main rather than a
                // TargetInvocationException. Returning skips the trailing frame, since this call
                // already ran one.
                Engine.Frame(() => method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null));
                return;
        }
        Engine.Frame();
    }

    /// <summary>
    /// Runs no frame. Sliders are listed whether shown or hidden; the player line appears only
    /// while an active Player exists.
    /// </summary>
    static void Show()
    {
        Console.WriteLine($"level {Application.loadedLevel}, time scale {Time.timeScale}, saved selectedlevel {PlayerPrefs.GetInt("selectedlevel")}");
        Console.WriteLine("shown: " + string.Join(", ", Engine.Objects.Where(o => o.activeSelf).Select(o => o.name)));
        foreach (var s in Engine.Objects.Select(o => o.GetComponent<Slider>()).Where(s => s != null))
            Console.WriteLine($"{s.name} {s.value:0.###}");
        var player = GameObject.Find("Player");
        if (player != null)
            Console.WriteLine($"player at {player.transform.position} facing {player.transform.yaw:0.#}, hit count {playerScript.health}");
    }

    /// <summary>
    /// The GameObject constructor already registers the object. Hiding it while a scene is built
    /// logs nothing, because Engine.Log drops lines during a load.
    /// </summary>
    static GameObject Obj(string name, bool active = true)
    {
        var o = new GameObject(name);
        o.SetActive(active);
        return o;
    }

    static T Add<T>(string name, bool active = true) where T : Component, new() => Obj(name, active).AddComponent<T>();

    /// <summary>
    /// A new Slider holds 0, so bars that start full are set to 1.
    /// </summary>
    static Slider Full(string name)
    {
        var s = Add<Slider>(name);
        s.value = 1;
        return s;
    }

    static void Menu()
    {
        var m = Add<mainmenuscript>("MainMenu");
        m.levelScreen = Obj("levelScreen", false);
        m.playmode = Obj("playmode");
        m.levelmodebut = Obj("levelmodebut");
        m.freemodebut = Obj("freemodebut");
        m.levels = Obj("levels", false);
        m.loading = Obj("loading", false);
        m.button = Add<AudioSource>("button");
        // Range(2, 4) yields 2 to 5: four objects, lock2 to lock5, in that order.
        m.unlock = Enumerable.Range(2, 4).Select(n => Obj("lock" + n)).ToArray();
        var venom = Obj("Venom");
        venom.AddComponent<mainmenuvenom>().anim = venom.AddComponent<Animation>();
        Add<ScreenShotScript>("ScreenShot").venom = venom;
        Add<GoogleMobileAdsDemoScript>("Admob");
    }

    static void Level()
    {
        var player = Obj("Player");
        var ps = player.AddComponent<playerScript>();
        ps.anim = player.AddComponent<Animation>();
        player.AddComponent<CharacterController>();
        player.AddComponent<CharacterMotorC>();
        player.AddComponent<RadarSystem>();
        // Zombie 0 stands within punch reach in front of the player; the others are far off.
        ps.zombie = Enumerable.Range(0, 7).Select(i => Obj("zombie" + i)).ToArray();
        // source[i] is zombie i's transform, in the same order.
        ps.source = ps.zombie.Select(z => z.transform).ToArray();
        for (int i = 0; i < 7; i++)
        {
            ps.zombie[i].AddComponent<Animation>();
            ps.source[i].position = i == 0 ? new Vector3(0, 0, 1.5f) : new Vector3(10 * i, 0, 20);
        }
        ps.healthbar = Full("healthslider");
        ps.levelcomp = Obj("levelcomp", false);
        ps.levelfailde = Obj("levelfailde", false);
        ps.energy1 = Obj("energy1particle", false);
        ps.energy2 = Obj("energy2particle", false);
        ps.checkpointparticle = Obj("checkpointparticle", false);
        ps.rain = Add<AudioSource>("rain");
        ps.energy = Add<AudioSource>("energy");
        ps.pun = Add<AudioSource>("pun");
        ps.levelfaildsfx = Add<AudioSource>("levelfaildsfx");
        ps.volcano = Add<AudioSource>("volcano");
        // Each pickup gets its tag and a Collider, so that "enter tag" can find it.
        foreach (var tag in new[] { "energy1", "energy2", "checkpoint" })
        {
            var pickup = Obj(tag + "pickup");
            pickup.tag = tag;
            pickup.AddComponent<Collider>();
        }

        // The on-screen joystick, at viewport (0.15, 0.3): pulled below 0.27 it walks back.
        var controls = Obj("controls");
        // The GUITexture box spans viewport 0.05 to 0.25 across and 0.2 to 0.4 up: pixels 40 to
        // 200 and 96 to 192 on an 800 by 480 screen. A touch at (120, 170) is viewport (0.15,
        // 0.354), inside the box and above its centre.
        controls.transform.position = new Vector3(0.15f, 0.3f, 0);
        controls.AddComponent<GUITexture>();
        var stick = controls.AddComponent<joystick>();
        stick.slider = Full("runslidr");
        stick.player = new[] { player.transform };
        stick.walkSound = Add<AudioSource>("walkSound");
        stick.runSound = Add<AudioSource>("runSound");
        // joystick and joystickmouse hold the same array, so both steer the same transform.
        controls.AddComponent<joystickmouse>().player = stick.player;

        var ms = Add<mainScript>("GameManager");
        ms.pauseScreen = Obj("pauseScreen", false);
        ms.PauseBut = Obj("PauseBut");
        ms.attackbutton = Obj("attackbutton");
        ms.runbutton = Obj("runbutton");
        ms.mapgo = Obj("map", false);
        ms.mapbtn = Obj("mapbtn");
        ms.mapclosebtn = Obj("mapclosebtn", false);
        ms.objscreen = Obj("objscreen");
        ms.btnsound = Add<AudioSource>("btnsound");
        // The chained assignments give mainScript and playerScript the same objects, so a change
        // made through either one is seen by both.
        ms.controls = ps.controls = controls;
        ms.runslidr = ps.runslidr = stick.slider.gameObject;
        ms.healthslider = ps.healthslider = ps.healthbar.gameObject;
        ms.player = ps.player = player;
        Add<GoogleMobileAdsDemoScript>("Admob");
    }
}
