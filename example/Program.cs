using System;
using System.Globalization;
using System.Linq;
using Survival;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the scenes and the UISounds prefab as the editor's files would
/// hold them (art is blank), reads one command a line and prints a text screen after each.
/// </summary>
public static class Program {
    const float FrameSeconds = 0.02f;

    public static void Main() {
        Register();
        Engine.Start("MainMenu");
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
            Command(line);
            Console.WriteLine(Engine.quit ? "quit" : Screen());
            if (Engine.quit) {
                break;
            }
        }
    }

    public static void Register() {
        var sounds = new GameObject("UISounds");
        sounds.AddComponent<UISounds>().audioSource = sounds.AddComponent<AudioSource>();
        Engine.Prefab(sounds, "UISounds");
        Engine.AddScene("MainMenu", BuildMainMenu);
        Engine.AddScene("Loading", BuildLoading);
        Engine.AddScene("Game", BuildGame);
    }

    /// <summary>wait S, click NAME, key NAME, move X Z; all but wait then run one frame.</summary>
    public static void Command(string line) {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault()) {
            case "wait":
                for (int i = (int)Math.Round(Number(w[1]) / FrameSeconds); i > 0 && !Engine.quit; i--) {
                    Engine.Frame(FrameSeconds);
                }
                return;
            case "click":
                Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == w[1]);
                if (button == null) {
                    Console.WriteLine("no button " + w[1]);
                    return;
                }
                Engine.Click(button);
                break;
            case "key":
                if (!Enum.TryParse(w[1], out KeyCode key)) {
                    Console.WriteLine("no key " + w[1]);
                    return;
                }
                Engine.PressKey(key);
                break;
            case "move":
                if (PlayerController.Instance == null) {
                    Console.WriteLine("no player");
                    return;
                }
                PlayerController.Instance.transform.position = new Vector3(Number(w[1]), 0, Number(w[2]));
                break;
        }
        Engine.Frame(FrameSeconds);
    }

    public static string Screen() {
        string s = "scene=" + Engine.scene;
        if (Engine.scene == "MainMenu") {
            return s + " sound=" + (Object.FindObjectsOfType<MainMenu>()[0].soundButtonOn.activeSelf ? "on" : "off");
        }
        if (Engine.scene == "Loading") {
            return s + " bar=" + Fill(Object.FindObjectsOfType<Loading>()[0].loadingBar.fillAmount);
        }
        Game g = Game.Instance;
        GameObject gui = new[] { g.gameGUI, g.pauseGUI, g.loseGUI, g.actionGUI }.FirstOrDefault(o => o.activeSelf);
        Zombie[] zombies = Object.FindObjectsOfType<Zombie>();
        int dead = zombies.Count(z => z.GetComponent<ThirdPersonCharacter>() == null);
        return s + " state=" + g.state + " timeScale=" + Time.timeScale.ToString(CultureInfo.InvariantCulture)
            + " gui=" + (gui == null ? "none" : gui.name) + " health=" + Fill(g.healthBar.fillAmount)
            + " satiety=" + Fill(g.satietyBar.fillAmount) + " red=" + Fill(g.redRect.color.a)
            + " highlights=" + OnOff(g.healthBarHighlight) + "/" + OnOff(g.satietyBarHighlight)
            + " attack=" + (g.attackButton.gameObject.activeSelf ? "shown" : "hidden")
            + " zombies=" + (zombies.Length - dead) + " dead=" + dead;
    }

    static float Number(string s) {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    static string Fill(float f) {
        return f.ToString("0.00", CultureInfo.InvariantCulture);
    }

    static string OnOff(GameObject g) {
        return g.activeSelf ? "on" : "off";
    }

    static void BuildMainMenu() {
        MainMenu menu = Make("MainMenu").AddComponent<MainMenu>();
        GameObject canvas = Make("Canvas");
        AddButton("Play", canvas, menu.OnPlayButton);
        menu.soundButtonOn = AddButton("SoundOn", canvas, menu.OnSoundOnButton).gameObject;
        menu.soundButtonOff = AddButton("SoundOff", canvas, menu.OnSoundOffButton).gameObject;
    }

    static void BuildLoading() {
        Loading loading = Make("Loading").AddComponent<Loading>();
        loading.loadingBar = Make("LoadingBar", Make("Canvas")).AddComponent<Image>();
        loading.loadingBar.fillAmount = 0;
    }

    static void BuildGame() {
        Game game = Make("Game").AddComponent<Game>();
        GameObject canvas = Make("Canvas");
        game.gameGUI = Make("gameGUI", canvas);
        game.attackButton = AddButton("Attack", game.gameGUI);
        game.healthButton = AddButton("Health", game.gameGUI);
        game.satietyButton = AddButton("Satiety", game.gameGUI);
        AddButton("Pause", game.gameGUI, game.Pause);
        game.healthBar = AddBar("HealthBar", game.gameGUI, UITween.Type.alpha, out game.healthBarHighlight, out game.healthBarTweener);
        game.satietyBar = AddBar("SatietyBar", game.gameGUI, UITween.Type.size, out game.satietyBarHighlight, out game.satietyBarTweener);
        game.pauseGUI = Make("pauseGUI", canvas);
        AddButton("Resume", game.pauseGUI, game.Play);
        AddButton("Restart", game.pauseGUI, game.Restart);
        AddButton("Menu", game.pauseGUI, game.LoadMenu);
        game.loseGUI = Make("loseGUI", canvas);
        AddButton("Restart", game.loseGUI, game.Restart);
        AddButton("Menu", game.loseGUI, game.LoadMenu);
        game.actionGUI = Make("actionGUI", canvas);
        foreach (GameObject hidden in new[] { game.pauseGUI, game.loseGUI, game.actionGUI }) {
            hidden.SetActive(false);
        }
        game.redRect = Make("redRect", canvas).AddComponent<Image>();
        game.redRect.color = new Color(1, 1, 1, 0);
        game.joystick = Make("Joystick", canvas).AddComponent<EasyJoystick>();

        GameObject p = Make("Player");
        PlayerController player = p.AddComponent<PlayerController>();
        player.maxHealth = 100;
        player.damage = 40;
        player.zombieLayer = 8;
        player.anim = p.AddComponent<Animator>();
        player.anim.AddEvent("ShovelAttack", 0.2f, "HitTarget");
        player.shovel = Make("Shovel", p, 0, 1, 0.5f);
        player.sphereForCast = player.shovel.AddComponent<SphereCollider>();
        player.sphereForCast.radius = 0.3f;
        p.AddComponent<Rigidbody>();
        AddCollider<CapsuleCollider>(p, 0.5f, false);

        level spawner = Make("Level").AddComponent<level>();
        foreach (Vector3 point in new[] { new Vector3(0, 0, 70), new Vector3(-4, 0, 18), new Vector3(3, 0, 12), new Vector3(0, 0, 6) }) {
            Make("SpawnPoint", spawner.gameObject, point.x, point.y, point.z);
        }
        spawner.zombiePref = BuildZombie();

        foreach (float x in new[] { -10f, 10f }) {
            GameObject food = Make("Food", null, x, 0, 0);
            food.tag = "Food";
            food.AddComponent<Food>();
            AddCollider<SphereCollider>(food, 0.5f, true);
        }
    }

    static GameObject BuildZombie() {
        var z = new GameObject("Zombie") { layer = 8 };
        Zombie zombie = z.AddComponent<Zombie>();
        zombie.maxHealth = 100;
        zombie.aggressionDistance = 20;
        zombie.destroyCorpseDistance = 30;
        zombie.skinTextures = new[] { new Texture(), new Texture() };
        z.AddComponent<ThirdPersonCharacter>();
        Animator anim = z.AddComponent<Animator>();
        anim.AddEvent("Hitting", 0.4f, "HitTarget");
        anim.AddEvent("Hitting", 0.8f, "EndHitting");
        z.AddComponent<Rigidbody>();
        AddCollider<CapsuleCollider>(z, 0.4f, false);
        z.AddComponent<NavMeshAgent>().stoppingDistance = 1;
        zombie.skin = z.AddComponent<SkinnedMeshRenderer>();
        return Engine.Prefab(z);
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
        var g = new GameObject(name);
        if (parent != null) {
            g.transform.parent = parent.transform;
        }
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static Button AddButton(string name, GameObject parent, UnityAction click = null) {
        Button button = Make(name, parent).AddComponent<Button>();
        if (click != null) {
            button.onClick.AddListener(click);
        }
        return button;
    }

    /// <summary>A bar with its hidden highlight, which the bar's tween pulses.</summary>
    static Image AddBar(string name, GameObject parent, UITween.Type type, out GameObject highlight, out UITween tween) {
        Image bar = Make(name, parent).AddComponent<Image>();
        highlight = Make(name + "Highlight", bar.gameObject);
        Image glow = highlight.AddComponent<Image>();
        glow.rectTransform.sizeDelta = new Vector2(120, 30);
        highlight.SetActive(false);
        tween = bar.gameObject.AddComponent<UITween>();
        tween.type = type;
        tween.speed = 2;
        tween.sprites = new[] { glow };
        return bar;
    }

    static void AddCollider<T>(GameObject g, float radius, bool trigger) where T : Collider, new() {
        T c = g.AddComponent<T>();
        c.radius = radius;
        c.center = trigger ? new Vector3(0, 0.5f, 0) : Vector3.up;
        c.isTrigger = trigger;
    }
}
