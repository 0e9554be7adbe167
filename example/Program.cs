/*
 * Drives the level scene from a console. Main builds the level, runs one frame, then reads one
 * command per line; Run sends the matching message to a named object and steps frames, and Report
 * prints one status line. When a command leaves Application.levelAsked set, LoadScene clears
 * Engine.objects and rebuilds the level, but only for _Loading; any other scene ends the run.
 * Commands and reports find objects by the names BuildLevel gives them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The host's part that the game's scenes and main menu play in the engine: it builds the level,
// sends the player's clicks, touches and hits, runs frames and loads the scenes asked for.
public static class Host
{
    // A frame of 1/64 s keeps the sums of frame times exact.
    public const float FrameTime = 1 / 64f;

    // The names that OnButtonClk dispatches on; every other object carries its field's name.
    static readonly Dictionary<string, string> buttonNames = new Dictionary<string, string> {
        { "PlayBtn", "playBtn" }, { "cameraView", "cameraBtn" }, { "MainMenuBtn", "mainmenu" }, { "mainmenuAll", "mainmenu" },
        { "soundoffBtn", "soundOffBtn" }, { "soundonBtn", "soundOnBtn" }, { "NextBtn", "NextButton" }, { "ReloadBtn", "tryagain" },
        { "MoreGames", "MoreGBtn" }, { "moreGamesBtn2", "MoreGBtn" }, { "moregamesAll", "MoreGBtn" } };

    /// <summary>
    /// Matched on field names, not object names, so PlayBtn hides the object named playBtn. These
    /// start inactive, so GameObject.Find skips them and Run answers "not shown" until the level
    /// shows them.
    /// </summary>
    static readonly string[] hidden = { "PlayBtn", "CanvasPanel", "GameOverPanel", "TimeOutpanel", "gameOverpanel", "FinishPanel", "NextBtn", "alllevels", "downtxt" };

    static readonly string[] sounds = { "musicBg", "gameOver", "levelComp", "timeOut", "engineSound" };

    // The level's scene: an object with NewBehaviourScript1 whose every field is joined to an object of its own.
    public static NewBehaviourScript1 BuildLevel()
    {
        NewBehaviourScript1 level = new GameObject("level").AddComponent<NewBehaviourScript1>();
        foreach (FieldInfo field in typeof(NewBehaviourScript1).GetFields())
        {
            // Two fields can share a name: MainMenuBtn and mainmenuAll both become mainmenu.
            // GameObject.Find then returns whichever active one was added to Engine.objects first.
            GameObject go = new GameObject(buttonNames.TryGetValue(field.Name, out string name) ? name : field.Name);
            // A UILabel or Camera field gets that component. Any other field gets the GameObject
            // itself, so its type must accept one or SetValue throws.
            if (field.FieldType == typeof(UILabel)) field.SetValue(level, go.AddComponent<UILabel>());
            else if (field.FieldType == typeof(Camera)) field.SetValue(level, go.AddComponent<Camera>());
            else field.SetValue(level, go);
            if (sounds.Contains(field.Name)) go.AddComponent<AudioSource>();
            if (hidden.Contains(field.Name)) go.SetActive(false);
        }
        // The stub camera maps world to screen unchanged, so this is also the wheel's screen
        // point. The touch points in LevelTests lie 50 units from it.
        level.wheel.transform.position = new Vector3(100, 100, 0);
        level.wheel.AddComponent<rotateSteer>().camera = level.Cameras1;
        level.aircraft.AddComponent<PlayerCollisionDetect>();
        new GameObject("finish").AddComponent<gamefinishScripts>();
        return level;
    }

    // Drops the old scene's objects, then builds the one asked for; false for the main menu, which
    // is not part of this project.
    public static bool LoadScene(string scene)
    {
        // Clears the objects and coroutines and marks a pending LoadLevelAsync done before the new
        // scene is added, so nothing of the old level reports or runs.
        Engine.NewScene();
        Application.levelAsked = null;
        if (scene != "_Loading") return false;
        new GameObject("loading").AddComponent<Show_Ad>().Black_Screen = new GameObject("Black_Screen");
        BuildLevel();
        return true;
    }

    public static int Main(string[] args)
    {
        // The level to play comes from the first argument, or is 1 if there is none; a non-number
        // makes int.Parse throw.
        MenuPage.levelClicked = args.Length > 0 ? int.Parse(args[0]) : 1;
        new GameObject("ads").AddComponent<Ad>();
        BuildLevel();
        Engine.Frame(FrameTime);
        Report();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (!Run(words)) continue;
            // A request made during the command's frames is handled here. The new scene gets one
            // frame so that its Start runs before the report.
            if (Application.levelAsked != null)
            {
                Console.WriteLine("scene " + Application.levelAsked + " asked for");
                if (!LoadScene(Application.levelAsked))
                {
                    Console.WriteLine("the main menu is not part of this project: end of the run");
                    return 0;
                }
                Engine.Frame(FrameTime);
            }
            Report();
        }
        return 0;
    }

    // Runs one command and its frames; false when it is said and skipped.
    static bool Run(string[] words)
    {
        string command = words[0];
        float[] numbers = new float[2];
        // Every word after the command must parse as a float, and at most two may come. For drag
        // 150 100, numbers is {150, 100}; a third word fails i < 2. Missing numbers stay 0. click
        // skips this, as its word is a name.
        bool parsed = command == "click" || words.Skip(1).Select((w, i) => i < 2 && float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])).All(ok => ok);
        string name = command == "click" && words.Length > 1 ? words[1] : command == "crash" ? "aircraft" : command == "finish" ? "finish"
            : command == "press" || command == "drag" || command == "release" ? "wheel" : null;
        // wait and throttle take no target; every other command must map to a name.
        if (!parsed || (name == null && command != "wait" && command != "throttle"))
        {
            Console.WriteLine("unknown command: " + string.Join(" ", words));
            return false;
        }
        GameObject target = name == null ? null : GameObject.Find(name);
        if (name != null && target == null)
        {
            Console.WriteLine("not shown: " + name);
            return false;
        }
        switch (command)
        {
            case "wait":
                // Counts down in 1/64 s frames: wait 1 runs 64, wait 0.01 still runs one, and wait
                // 0 or a bare wait runs none. It returns before the shared frame below.
                for (float left = numbers[0]; left > 0; left -= FrameTime) Engine.Frame(FrameTime);
                return true;
            case "throttle": UISlider.values = numbers[0]; break;
            case "click": target.SendMessage("OnClick"); break;
            case "crash": target.SendMessage("OnCollisionEnter", new Collision()); break;
            case "finish": target.SendMessage("OnTriggerEnter", new Collider()); break;
            case "release": target.SendMessage("OnPress", false); break;
            default:
                // The delta is taken from the previous touch: press 100 150 then drag 150 100
                // sends (50, -50). lastTouchPosition already holds the new point when the message
                // arrives.
                Vector2 from = UICamera.lastTouchPosition;
                UICamera.lastTouchPosition = new Vector2(numbers[0], numbers[1]);
                if (command == "press") target.SendMessage("OnPress", true);
                else target.SendMessage("OnDrag", new Vector2(numbers[0] - from.x, numbers[1] - from.y));
                break;
        }
        Engine.Frame(FrameTime);
        return true;
    }

    static void Report()
    {
        // Named throws if engineSound, Timer, levels or levelComp2 is missing. Every scene that
        // reports needs these objects, which BuildLevel makes from the level's fields.
        AudioSource engine = Named("engineSound").GetComponent<AudioSource>();
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "timer {0} | {1} | completed \"{2}\" | timeScale {3} | volume {4} | engine {5} volume {6} pitch {7} | wheelRow {8:0.00} | shown: {9}",
            Label("Timer"), Label("levels"), Label("levelComp2"), Time.timeScale, AudioListener.volume,
            engine.enabled ? "on" : "off", engine.volume, engine.pitch, rotateSteer.wheelRow,
            string.Join(" ", Engine.objects.Where(o => o.activeSelf).Select(o => o.name))));
    }

    static string Label(string name)
    {
        return Named(name).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Unlike GameObject.Find, this also finds inactive objects, so hidden labels can still be
    /// reported.
    /// </summary>
    static GameObject Named(string name)
    {
        return Engine.objects.First(o => o.name == name);
    }
}
