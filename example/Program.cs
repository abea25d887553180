// The start, doing Unity's part: builds each scene as its scene file would, runs frames, passes
// typed clicks and the Back key on, and prints what the screen holds.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds each scene object by object, runs frames and reads commands, playing the part of the
/// engine and its scene files.
/// </summary>
public static class Scenes
{
    public static void Main(string[] args)
    {
        // With no argument the screen is 1080x1920; an argument such as "768x1024" splits at the x
        // into width 768 and height 1024.
        var size = (args.FirstOrDefault() ?? "1080x1920").Split('x');
        Start(int.Parse(size[0]), int.Parse(size[1]));
        // Start's own frame only switches to the menu and wakes it; this second frame runs the
        // menu's Start and first Update before any command is read.
        Engine.Frame();
        // Print sits in the loop's step, so it follows every line read, even one that matches
        // nothing; the loop ends when ReadLine gives null at the end of input.
        for (string line; (line = Console.ReadLine()?.Trim()) != null; Print())
        {
            // A number is seconds of play, e.g. "2" runs 120 frames.
            if (float.TryParse(line, out var seconds)) Play(seconds);
            else
            {
                // The key stays pressed only through the next frame, which clears it. A button
                // word must name a public MainMenu method while a menu is alive, so in a game
                // scene only numbers and back do anything.
                if (line == "back") Input.pressed = KeyCode.Escape;
                else if (MainMenu.Instance && typeof(MainMenu).GetMethod(line) != null) MainMenu.Instance.SendMessage(line);
                else Console.WriteLine("No menu button " + line);
                Engine.Frame();
            }
        }
    }

    /// <summary>
    /// Resets everything for a new run: the screen size, the objects kept across scenes, so that
    /// new managers are built, and the builder the scene switch calls.
    /// </summary>
    public static void Start(int width, int height)
    {
        (Screen.width, Screen.height) = (width, height);
        // ToList, because Destroy removes each object from kept while the loop walks it.
        foreach (var g in SceneManager.kept.ToList()) UnityEngine.Object.Destroy(g);
        // Any scene not named MainMenu, such as GameScene or Tutorial, gets the game layout.
        SceneManager.sceneLoaded = scene => { if (scene.name == "MainMenu") BuildMenu(); else BuildGame(); };
        // Only records the wanted scene; the frame below destroys the old roots, builds the menu
        // and wakes it.
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();
    }

    public static void Play(float seconds)
    {
        // Sixty frames a second, rounded: 0.6 s gives 36 frames, 1.1 s gives 66.
        for (int i = 0; i < Math.Round(seconds * 60); i++) Engine.Frame();
    }

    static void Print()
    {
        // After leaving a game the destroyed player counts as false, so the score shows only in a
        // game scene.
        Console.WriteLine("Scene " + SceneManager.GetActiveScene().name + (PlayerController.Instance ? ", score " + PlayerController.Instance.GetCurrentScore() : ""));
        // Kept objects are not scene roots, so the managers never print.
        foreach (var g in SceneManager.GetActiveScene().roots.Where(g => g.activeSelf)) Print(g.transform, "  ", 2);
    }

    static void Print(Transform t, string indent, int depth)
    {
        // Only a RectTransform has a size; a plain transform or a zero size prints none.
        var size = (t as RectTransform)?.sizeDelta ?? default;
        Console.WriteLine($"{indent}{t.gameObject.name} ({t.position.x:0.##}, {t.position.y:0.##})"
            + (t.localScale != new Vector2(1, 1) ? $" scale {t.localScale.x:0.##}" : "") + (size != default ? $" size {size.x}x{size.y}" : ""));
        // Depth counts down per level, so from a root at 2 the grandchildren print at 0 and
        // recursion stops.
        for (int i = 0; i < t.childCount && depth > 0; i++)
            if (t.GetChild(i).gameObject.activeSelf) Print(t.GetChild(i), indent + "  ", depth - 1);
    }

    // Managers first, then the menu, its settings buttons and the two popups.
    static void BuildMenu()
    {
        // AddComponent sends no Awake, so these fields are set before the scene switch wakes the
        // managers; SoundManager's Awake reads both sources.
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.googleAnalytcs = new GoogleAnalytics { bundleVersion = "1.0" };
        manager.LiveVersion = 1.1f;
        manager.androidDetails = new GameManager.AndroidDetails { market_link = "market://details?id=com.example.gates", pub_link = "market://search?q=pub:Example" };
        var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.musicSource = new GameObject("Music", sound.transform).AddComponent<AudioSource>();
        sound.soundSource = new GameObject("Sound", sound.transform).AddComponent<AudioSource>();
        (sound.introMusic, sound.buttonSound) = (new AudioClip { name = "Intro" }, new AudioClip { name = "Button" });
        new GameObject("AdsManager").AddComponent<AdsManager>();

        // As a UI root the menu gives RectTransforms to all below it; the tests read the menu's
        // scale from its own transform.
        var menu = new GameObject("Menu", null, true).AddComponent<MainMenu>();
        menu.mRootObject = menu.transform;
        new GameObject("Play", menu.transform);
        // The Settings children end up as Button, Frame, Sound, Music, so the Music button is
        // child 3.
        menu.SettingsBtnObject = new GameObject("Settings", menu.transform);
        new GameObject("Button", menu.SettingsBtnObject.transform);
        new GameObject("Frame", menu.SettingsBtnObject.transform);
        // Each handler is the On mark inside a button, not the button itself.
        menu.SoundHandler = SettingsButton("Sound", menu.SettingsBtnObject, -150);
        menu.MusicHandler = SettingsButton("Music", menu.SettingsBtnObject, -300);
        EventSystem.current.currentSelectedGameObject = menu.MusicHandler.transform.parent.gameObject;
        menu._patchSet = new GameObject("Patch", menu.transform);
        menu._patchSet.SetActive(false);
        // Index 0, the exit popup, is the one GameManager opens on Back; index 1 is the update
        // popup.
        menu.screens = new[] { Popup("ExitPopup"), Popup("UpdatePopup") };
        menu.screens[0].AddComponent<OnLoadRectBanner>();
        menu.exitMusicHandler = new GameObject("On", new GameObject("Music", menu.screens[0].transform).transform);
    }

    /// <summary>
    /// Returns the mark. The button starts inactive, so ButtonTween's Awake, which records the rest
    /// height, runs only when it is switched on, at local y 0.
    /// </summary>
    static GameObject SettingsButton(string name, GameObject settings, float moveY)
    {
        var button = new GameObject(name, settings.transform);
        button.AddComponent<ButtonTween>().moveY = moveY;
        button.SetActive(false);
        return new GameObject("On", button.transform);
    }

    static GameObject Popup(string name)
    {
        var popup = new GameObject(name, null, true);
        ((RectTransform)popup.transform).sizeDelta = new Vector2(600, 400);
        new GameObject("Yes", popup.transform);
        new GameObject("No", popup.transform);
        popup.SetActive(false);
        return popup;
    }

    // GameScene and Tutorial: gates and ground on a mover, the remover off the left edge, the player.
    static void BuildGame()
    {
        // Creating the Camera makes it Camera.main.
        var camera = new GameObject("Camera").AddComponent<Camera>().gameObject.AddComponent<OrthoCamSize>();
        camera.bg = new GameObject("Background");
        camera.bg.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Background", size = new Vector2(10, 20) };
        var hurdles = new GameObject("Mover").AddComponent<HurdleController>();
        hurdles.boards = Enumerable.Range(0, 5).Select(i => new Sprite { name = "Board " + i }).ToList();
        // Six gates under the mover, 3.84 apart from x 3.84 to 23.04.
        for (int i = 1; i <= 6; i++) hurdles.Hurdles.Add(Gate("Hurdle " + i, hurdles.transform, i * 3.84f));
        // Taken out of the roots, the template is never updated, collided or printed, and the
        // scene switch does not destroy it.
        hurdles.Hurdle = Gate("Hurdle", null, 0);
        hurdles.Hurdle.tag = "hurdle";
        SceneManager.GetActiveScene().roots.Remove(hurdles.Hurdle);
        // Under the mover, the ground scrolls with the gates.
        camera.ground = new GameObject("Ground", hurdles.transform).transform;
        camera.ground.localPosition = new Vector2(0, -5);
        // Pieces 10.24 wide at x 0, 10.24 and 20.48 meet edge to edge.
        for (int i = 0; i < 3; i++) hurdles.Grounds.Add(Box("Ground " + (i + 1), camera.ground, new Vector2(i * 10.24f, 0), new Vector2(10.24f, 1), false));
        // Outside the mover, the tall remover trigger stays still while gates reach it.
        Box("Remover", null, new Vector2(-16, 0), new Vector2(1, 100), true).AddComponent<HurdleRemover>();
        Box("Player", null, new Vector2(-2, 0), new Vector2(1, 1), false).AddComponent<PlayerController>();
        hurdles.mCanMove = true;
    }

    static GameObject Gate(string name, Transform mover, float x)
    {
        var gate = Box(name, mover, new Vector2(x, 0), new Vector2(1, 14), false);
        // Each gate's children are Top (index 0, y 3.5), Bottom (1, y -3.5) and Score (2), each
        // half holding six boards.
        foreach (var (half, y) in new[] { ("Top", 3.5f), ("Bottom", -3.5f) })
        {
            var boards = new GameObject("Boards", new GameObject(half, gate.transform).transform);
            boards.transform.parent.localPosition = new Vector2(0, y);
            for (int j = 0; j < 6; j++) new GameObject("Board", boards.transform).AddComponent<SpriteRenderer>();
        }
        Box("Score", gate.transform, new Vector2(0, 0), new Vector2(0.5f, 7), true);
        return gate;
    }

    static GameObject Box(string name, Transform parent, Vector2 position, Vector2 size, bool trigger)
    {
        // With a null parent the new object becomes a scene root.
        var box = new GameObject(name, parent).AddComponent<BoxCollider2D>();
        (box.transform.localPosition, box.size, box.isTrigger) = (position, size, trigger);
        return box.gameObject;
    }
}
