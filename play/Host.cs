// The host: does Unity's part for this game on the stand-in in stubs/. The scene files are not in the repo, so it
// builds the title ("Menu") and game ("Game") scenes out of the real scripts, with the field values a scene file
// would hold, runs frames and takes typed commands as the player's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Maps a button's name to its object and to the action a click runs. Button fills it and Scene
    /// empties it for each new scene. A later button with the same name replaces the earlier one.
    /// </summary>
    static readonly Dictionary<string, (GameObject obj, Action use)> buttons = new Dictionary<string, (GameObject, Action)>();
    /// <summary>
    /// Holds the same for sliders, keeping the Slider component itself so Run can set its value
    /// before calling the action.
    /// </summary>
    static readonly Dictionary<string, (Slider obj, Action use)> sliders = new Dictionary<string, (Slider, Action)>();
    /// <summary>
    /// Set through Application.quitting. It stops both the read loop in Main and any wait command
    /// still running frames.
    /// </summary>
    static bool quit;

    public static void Main()
    {
        // Number formatting then uses a decimal point, as in 0.5, whatever the machine's locale,
        // so the output of Look and the stubs reads the same everywhere.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // In the stub, Application.Quit raises quitting. So a call to it from the game ends the
        // input loop once the current command returns.
        Application.quitting += () => quit = true;
        Start();
        // Reads one command per line until input ends or the game quits. Each command runs its own
        // frames, so nothing moves between commands.
        string line;
        while (!quit && (line = Console.ReadLine()) != null) Run(line);
    }

    // Loads the title scene into an empty world.
    public static void Start()
    {
        // Empties the world, input and pending load first, so calling Start again begins a fresh
        // run.
        Engine.Reset();
        // Builders are keyed by the names passed to LoadScene. Only these two scenes can load.
        SceneManager.builders["Menu"] = Menu;
        SceneManager.builders["Game"] = Game;
        // LoadScene only marks the scene as pending. The first Frame builds it at its end. The
        // second Frame runs Start and then Update on the new behaviours, so the title is live
        // before the first command is read.
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        Engine.Frame();
    }

    public static void Run(string line)
    {
        // Runs of spaces are dropped. An empty or blank line therefore gives no words and hits
        // case null, which runs no frame.
        var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Holds every word after the command, parsed as a float, or NaN where it is not a number.
        // So n.Length is the argument count, and name arguments such as keys or buttons are read
        // from word instead.
        var n = word.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : float.NaN).ToArray();
        switch (word.FirstOrDefault())
        {
            case null:
                break;
            // Seconds become whole frames of Engine.step: wait 1 runs 50 frames. Wait 0.01 gives
            // 0.5, which Math.Round takes to the even 0, so no frame runs. NaN fails n[0] >= 0 and
            // falls to the default case.
            case "wait" when n.Length == 1 && n[0] >= 0:
                for (int i = 0; i < Math.Round(n[0] / Engine.step) && !quit; i++) Engine.Frame();
                break;
            // Needs one argument naming a KeyCode. The parse is case sensitive and also accepts a
            // number, which IsDefined rejects when no key has it, as with press 7. The key counts
            // as down for this one frame only, since Input is cleared at the frame's end.
            case "press" when n.Length == 1 && Enum.TryParse(word[1], out KeyCode key) && Enum.IsDefined(key):
                Input.keysDown.Add(key);
                Engine.Frame();
                break;
            // Takes three frames: button down at the start point, then a frame at the end point
            // with neither flag set, then the release there. The pointer stays at the end point
            // afterwards.
            case "drag" when n.Length == 4 && !n.Any(float.IsNaN):
                Input.mousePosition = new Vector3(n[0], n[1]);
                Input.mouseDown = true;
                Engine.Frame();
                Input.mousePosition = new Vector3(n[2], n[3]);
                Engine.Frame();
                Input.mouseUp = true;
                Engine.Frame();
                break;
            case "click" when n.Length == 1:
                // Runs the wired action directly rather than through input, but only for a button
                // of the current scene whose whole parent chain is active. A frame runs either
                // way.
                if (buttons.TryGetValue(word[1], out var button) && button.obj.activeInHierarchy) button.use();
                else Console.WriteLine($"No button '{word[1]}' on the screen.");
                Engine.Frame();
                break;
            case "slide" when n.Length == 2 && !float.IsNaN(n[1]):
                // The value is stored as typed before the action runs, so the script reads the new
                // value.
                if (sliders.TryGetValue(word[1], out var slider) && slider.obj.gameObject.activeInHierarchy)
                {
                    slider.obj.value = n[1];
                    slider.use();
                }
                else Console.WriteLine($"No slider '{word[1]}' on the screen.");
                Engine.Frame();
                break;
            // Takes no argument and runs no frame.
            case "look" when n.Length == 0:
                Look();
                break;
            default:
                Console.WriteLine($"Not a command, or a bad number: {line}");
                break;
        }
    }

    /// <summary>
    /// Prints every active object left in the scene with its world position. Prefabs were taken out
    /// of the scene, so they never show.
    /// </summary>
    static void Look()
    {
        Console.WriteLine($"Screen: {Screen.fullScreenMode}");
        foreach (var g in Object.FindObjectsOfType<GameObject>())
        {
            var t = g.transform;
            var shown = $"{g.name} ({t.position.x:0.##}, {t.position.y:0.##})";
            var z = t.eulerAngles.z;
            // eulerAngles.z lies in [0, 360), so angles within 0.05 of either end, such as 359.96,
            // count as unturned.
            if (z > 0.05f && z < 359.95f) shown += $" turned {z:0.#}";
            if (t.localScale.x != 1 || t.localScale.y != 1) shown += $" scaled ({t.localScale.x:0.##}, {t.localScale.y:0.##})";
            var text = g.GetComponent<TMP_Text>();
            // Text with alpha 0 is left out of the line.
            if (text && text.color.a > 0) shown += $" \"{text.text}\"";
            if (g.GetComponent<Image>() is Image image && image) shown += $" [{image.sprite?.name}]";
            if (g.GetComponent<Slider>() is Slider s && s) shown += $" = {s.value:0.###}";
            Console.WriteLine(shown);
        }
    }

    /// <summary>
    /// New objects join the scene at once. The position is set before the parent, and the stub's
    /// parent setter keeps the world position, so x and y are always world coordinates.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.position = new Vector3(x, y);
        if (parent) g.transform.parent = parent.transform;
        return g;
    }

    // Stands in for Unity's serializer: adds the script and sets its fields by name.
    static T Add<T>(GameObject g, params object[] fields) where T : Component, new()
    {
        var c = g.AddComponent<T>();
        // Fields come as name, value pairs and may be private. A misspelled name makes GetField
        // give null, so SetValue throws. An odd count or a value of the wrong type throws too.
        for (int i = 0; i < fields.Length; i += 2)
            typeof(T).GetField((string)fields[i], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(c, fields[i + 1]);
        return c;
    }

    static TMP_Text Text(GameObject g, string text)
    {
        var t = g.AddComponent<TMP_Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Sets the public field named sprite by reflection, so one helper serves both SpriteRenderer
    /// and Image, which share no type declaring it. T must have such a field.
    /// </summary>
    static T Art<T>(GameObject g, string sprite) where T : Component, new()
    {
        var c = g.AddComponent<T>();
        c.GetType().GetField("sprite").SetValue(c, new Sprite(sprite));
        return c;
    }

    // A SoundManager on g whose sounds are AudioSources on children named for them; type 0 plain, 1 SFX, 2 music.
    static SoundManager Sounds(GameObject g, params (string name, int type)[] sounds) =>
        Add<SoundManager>(g, "audioList", sounds.Select(s => new AudioCombo { audio = Make(s.name, parent: g).AddComponent<AudioSource>(), soundType = s.type }).ToList());

    /// <summary>
    /// Makes the labelled object under the panel first. Wire then adds scripts to it and returns
    /// the action a click will run. The label shown by Look is the command's name.
    /// </summary>
    static void Button(string name, GameObject panel, float y, Func<GameObject, Action> wire)
    {
        var g = Make(name, 0, y, panel);
        Text(g, name);
        buttons[name] = (g, wire(g));
    }

    /// <summary>
    /// The Slider component exists before wire runs, so wire can fetch it from g, as the knife
    /// slider does.
    /// </summary>
    static void Slider(string name, GameObject panel, float y, Func<GameObject, Action> wire)
    {
        var g = Make(name, 0, y, panel);
        sliders[name] = (g.AddComponent<Slider>(), wire(g));
    }

    // What both scenes hold: the camera and the spawner of the Game Manager prefab.
    static void Scene()
    {
        // The previous scene's objects are already removed, so their buttons and sliders must not
        // stay clickable.
        buttons.Clear();
        sliders.Clear();
        // Tagged MainCamera so that Camera.main finds this camera.
        Add<SetupMetaTHings>(Make("Main Camera", tag: "MainCamera")).gameObject.AddComponent<Camera>();
        var gameManager = Make("Game Manager", tag: "Game Manager");
        gameManager.AddComponent<SettingsManager>();
        Sounds(gameManager, ("title music", 2));
        // Prefab takes the Game Manager and its title music child out of the scene, so the scene
        // holds neither. The object reaches only MetaSpawner's gameManager field.
        Add<MetaSpawner>(Make("MetaSpawner"), "gameManager", gameManager.Prefab());
    }

    static void Menu()
    {
        Scene();
        Make("SceneMusicManager").AddComponent<SceneMusicManager>();
        Art<SpriteRenderer>(Make("title", 0, 3), "title").gameObject.AddComponent<TerrainBobbing>();
        var press = Make("press", 0, 1.5f);
        Add<TextFlash>(press, "text", Text(press, "Press play"));

        var menus = Make("MenuHandler");
        var main = Make("main", parent: menus);
        var settings = Make("settings", parent: menus);
        // The settings panel starts hidden, so its sliders and back button count as off the screen
        // until OpenMenu shows it.
        settings.SetActive(false);
        // MenuHandler gets both panels. The settings and back buttons switch between them through
        // OpenMenu.
        var handler = Add<MenuHandler>(menus, "menus", new List<GameObject> { main, settings });
        Button("play", main, 0, g => Add<ButtonSceneSwitch>(g, "sceneName", "Game").SceneSwitch);
        Button("settings", main, -1, g => () => handler.OpenMenu(settings));
        Button("quit", main, -2, g => g.AddComponent<QuitButton>().endApp);

        Slider("music", settings, 0, g => Add<SoundSlider>(g, "musicSlider", true).changeSettings);
        Slider("sfx", settings, -1, g => Add<SoundSlider>(g, "sfxSlider", true).changeSettings);
        var knife = Art<Image>(Make("knife picture", 4, -2, settings), "knife");
        // ScaleKnifeToSize goes on the knife picture, not on the slider. It is handed the Slider
        // component found on g.
        Slider("knife", settings, -2, g => Add<ScaleKnifeToSize>(knife.gameObject, "sizeSlider", g.GetComponent<Slider>()).changeKnifeToScale);
        Button("back", settings, -3, g => () => handler.OpenMenu(main));
    }

    /// <summary>
    /// Builds an animated sprite named for its art and returns it as a prefab, outside the scene.
    /// </summary>
    static GameObject Effect(string name)
    {
        var g = Make(name);
        Art<SpriteRenderer>(g, name);
        g.AddComponent<SliceAnim>();
        return g.Prefab();
    }

    static void Game()
    {
        Scene();
        // Pause and end screens start hidden, and the buttons and texts under them are hidden with
        // them.
        var pause = Make("pause screen");
        pause.SetActive(false);
        Text(pause, "Paused");
        var end = Make("end screen");
        end.SetActive(false);
        var endScreen = Add<EndScreenChange>(end, "image", Art<Image>(Make("end picture", 0, 2, end), "chef"),
            "reasoning", Text(Make("reasoning", 0, 1, end), ""), "flavor", Text(Make("flavor", 0, 0.5f, end), ""),
            "smallFlavor", new List<string> { "The fruit didn't even notice.", "Maybe add a blade next time." },
            "bigFlavor", new List<string> { "The bowl never stood a chance.", "Overkill, chef." },
            "longFlavor", new List<string> { "The conveyor waits for no one.", "Fruit everywhere." },
            "smallReasoning", "Your knife was too small!", "bigReasoning", "Your knife was too big!", "longReasoning", "The fruit piled up!",
            "smallFailSprite", new Sprite("knife too small"), "bigFailSprite", new Sprite("knife too big"), "longFailSprite", new Sprite("fruit piled up"));
        var score = Text(Make("score", 0, -0.5f, end), "");
        var best = Text(Make("best score", 0, -1, end), "");

        var handle = Make("knife handle", 0, -1, tag: "Knife Handle");
        // Halving the x scale turns the handle's 1 by 1 collider box into 0.5 by 1.
        handle.transform.localScale = new Vector3(0.5f, 1);
        var partSounds = Sounds(Make("part sounds"), ("attach", 1), ("detach", 1), ("return", 1), ("pick up", 1));
        // Places three parts at y 3 and x -6, -4 and -2, all sharing one SoundManager. Size sets
        // both partSize and the height, so the last part's box is 0.5 by 2.
        foreach (var (name, x, size) in new[] { ("part1", -6f, 1), ("part2", -4f, 1), ("part3", -2f, 2) })
        {
            var part = Make(name, x, 3, tag: "Knife Part");
            part.transform.localScale = new Vector3(0.5f, size);
            Add<KnifePart>(part, "partSize", size, "soundManager", partSounds);
            Add<TerrainBobbing>(part, "maxMovement", 0.25f);
            part.AddComponent<Collider2D>();
            // FreezeAll keeps the stub's physics from moving the parts.
            part.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        }

        var fruits = new List<GameObject>();
        foreach (var size in new[] { 2, 3, 4 })
        {
            var fruit = Make($"fruit {size}");
            // i - 0.5 puts the front half at local x -0.5 and the back half at 0.5.
            var halves = new[] { "front", "back" }.Select((half, i) => Make(half, i - 0.5f, 0, fruit)).ToList();
            foreach (var half in halves)
            {
                half.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
                Art<SpriteRenderer>(half, $"fruit {size} {half.name}");
            }
            var indicator = Art<SpriteRenderer>(Make("indicator", 0, 1, fruit), $"size {size}").gameObject;
            Add<SliceObject>(fruit, "size", size, "front", halves[0], "back", halves[1], "indicator", indicator);
            // Each finished fruit becomes a prefab outside the scene. Only the list handed to
            // ObjectLine holds them.
            fruits.Add(fruit.Prefab());
        }

        var chef = Make("chef", -2, -1).AddComponent<Animator>();
        var bowl = Make("bowl", 2, -4).AddComponent<Animator>();
        var flash = Make("flash");
        // The flash starts with alpha 0, so it is fully transparent.
        Art<SpriteRenderer>(flash, "flash").color = new Color(1, 1, 1, 0);
        flash.AddComponent<Flash>();
        var music = Make("game music");
        // Unlike the other SoundManagers, the music's AudioSource sits on the object itself, with
        // type 2.
        Add<SoundManager>(music, "audioList", new List<AudioCombo> { new AudioCombo { audio = music.AddComponent<AudioSource>(), soundType = 2 } });
        var begin = Make("begin", 0, 2);
        Text(begin, "Build a knife to fit the fruit, then press Space");
        var accept = Make("accept line", 2, -3);
        // A copy of the size 2 fruit, named fruit 2(Clone), starts at the accept line (2, -3). It
        // is the first entry of both line lists.
        var first = Object.Instantiate(fruits[0], accept.transform.position, Quaternion.identity);
        // The line runs along y -3, with the fail line at x -8, the accept line at 2 and the start
        // line at 9.
        var line = Add<ObjectLine>(Make("conveyor", 0, -3), "objectList", fruits, "line", new List<GameObject> { first },
            "newAcceptLine", new List<GameObject> { first }, "failLine", Make("fail line", -8, -3), "acceptLine", accept,
            "startLine", Make("start line", 9, -3), "endScreen", endScreen, "soundManager", Sounds(Make("line sounds"), ("split", 1), ("smoke", 1)),
            "beginText", begin, "sliceObject", Effect("slice"), "smokeObject", Effect("smoke"), "playerAnim", chef, "handle", handle, "musicPlayer", music);

        // Slicing shares the chef animator, the end screen script and the music object with the
        // conveyor.
        var slicing = Add<Slicing>(handle, "knife", handle.AddComponent<Knife>(), "objLine", line, "animator", chef, "bowlAnimator", bowl,
            "endScreen", endScreen, "flashObject", flash, "musicPlayer", music,
            "soundManager", Sounds(Make("slice sounds"), ("slice", 1), ("bowl break", 1), ("knife throw", 1)));
        Add<TerrainBobbing>(handle, "maxMovement", 0.25f);
        handle.AddComponent<Collider2D>();
        // Kinematic, so the stub's physics never moves the handle.
        handle.AddComponent<Rigidbody2D>().isKinematic = true;

        // The endScreen field here gets the end screen object, while ObjectLine and Slicing get
        // its EndScreenChange script.
        var state = Add<GameStateManager>(Make("Meta", tag: "Meta"), "endScreen", end, "pauseScreen", pause, "gameSlice", slicing,
            "objLine", line, "currentScoreLine", score, "maxScoreLine", best, "soundManager", Sounds(Make("meta sounds"), ("menu sound", 0)));
        // Resume is called directly on the GameStateManager, with no script on the button.
        Button("resume", pause, -1, g => state.Resume);
        // Retry loads Game again, and menu loads Menu. Both load through ButtonSceneSwitch.
        Button("retry", end, -2, g => Add<ButtonSceneSwitch>(g, "sceneName", "Game").SceneSwitch);
        Button("menu", end, -3, g => Add<ButtonSceneSwitch>(g, "sceneName", "Menu").SceneSwitch);
    }
}
