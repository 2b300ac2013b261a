/*
 * Drives the example the way a player would: typed commands through Program.Command ("click Name",
 * "wait seconds", "key Name", "move x z") and assertions on the status line from Program.Screen
 * and on everything printed to the console. Each test gets a fresh instance, whose constructor
 * captures the console, turns sound on and starts again at MainMenu. ToGame, Run, Heard and
 * Zombies are shared helpers. The engine's state is static, so the tests only hold when run one
 * after another.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Survival;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job through the example's scenes, typed commands and text screen.</summary>
public class GameTests {
    /// <summary>
    /// Stays the console's writer for the whole test, so Heard clears its buffer rather than
    /// replacing it.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Runs once, before the first test instance, so Register happens once however many tests run.
    /// </summary>
    static GameTests() {
        Program.Register();
    }

    public GameTests() {
        Console.SetOut(output);
        // Reset on every test because some tests switch sound off, and the setting is static.
        Sounds.SoundEnabled = true;
        Engine.Start("MainMenu");
    }

    /// <summary>
    /// With no commands, this just reads the current screen, as at 589.
    /// </summary>
    static string Run(params string[] commands) {
        foreach (string c in commands) {
            Program.Command(c);
        }
        return Program.Screen();
    }

    /// <summary>What was printed since the last call.</summary>
    string Heard() {
        string s = output.ToString();
        output.GetStringBuilder().Clear();
        return s;
    }

    /// <summary>Plays on until the game scene is built, before its first frame; the zombies of a
    /// calm game never chase.</summary>
    static void ToGame(bool calm = false) {
        Run("click Play");
        // Steps in 0.02 s frames and stops at the first frame where the scene reads Game.
        while (Engine.scene != "Game") {
            Engine.Frame(0.02f);
        }
        if (calm) {
            // Set on the prefab, so zombies copied from it afterwards get the value through
            // Instantiate's member-wise copy. Zombies already spawned keep their own value.
            Object.FindObjectsOfType<level>()[0].zombiePref.GetComponent<Zombie>().aggressionDistance = 0;
        }
    }

    static Zombie[] Zombies() {
        return Object.FindObjectsOfType<Zombie>();
    }

    [Fact]
    public void SoundSwitchFlipsTheButtonsStoresTheSettingAndClicksOnlyWhenOn() {
        // A UISounds placed in the scene plays in place of the lazily loaded one.
        var placed = new GameObject("UISounds");
        placed.AddComponent<UISounds>().audioSource = placed.AddComponent<AudioSource>();
        Run("wait 0.02");
        Assert.EndsWith("sound=off", Run("click SoundOn"));
        // Off is stored as -1 and on as 1. The default of 0 would show that nothing was stored.
        Assert.Equal(-1, PlayerPrefs.GetInt("SoundEnabled", 0));
        Assert.DoesNotContain("sound:", Heard());
        Assert.EndsWith("sound=on", Run("click SoundOff"));
        Assert.Equal(1, PlayerPrefs.GetInt("SoundEnabled", 0));
        Assert.Contains("sound: click", Heard());
    }

    [Fact]
    public void PlayGoesThroughARisingLoadingBarToTheGameAndEscapeOnTheMenuQuits() {
        Assert.Equal("scene=Loading bar=0.00", Run("click Play"));
        // The screen ends "bar=value", so the last piece after splitting on '=' is the bar's fill.
        // For example, "scene=Loading bar=0.35" gives 0.35.
        float early = float.Parse(Run("wait 0.3").Split('=').Last());
        Assert.True(float.Parse(Run("wait 0.3").Split('=').Last()) > early && early > 0);
        // At this point 1.1 s has passed since Play.
        Assert.StartsWith("scene=Game state=Game", Run("wait 0.5"));
        Engine.Start("MainMenu");
        Run("key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void EscapePausesAndResumesAndRestartAndMenuLoadTheirScenes() {
        ToGame(calm: true);
        Assert.Contains("state=Pause timeScale=0 gui=pauseGUI", Run("key Escape", "wait 0.02"));
        Assert.Contains("state=Game timeScale=1 gui=gameGUI", Run("key Escape", "wait 0.02"));
        Assert.Contains("state=Pause timeScale=0", Run("click Pause", "wait 0.02"));
        Assert.Contains("state=Game timeScale=1", Run("click Resume", "wait 0.02"));
        Assert.StartsWith("scene=Loading", Run("click Pause", "click Restart"));
        Assert.StartsWith("scene=Game state=Game", Run("wait 1.1"));
        Assert.StartsWith("scene=MainMenu", Run("click Pause", "click Menu"));
    }

    [Fact]
    public void LevelSpawnsTwoSecondsApartNearestPointFirstThenGoesAndTheFarZombieHides() {
        ToGame(calm: true);
        var spawns = new System.Collections.Generic.List<(string at, int frame)>();
        // Records where the newest zombie stands each time the count rises. The cap of 500 frames
        // bounds the wait at 10 s of game time.
        for (int frame = 1; spawns.Count < 4 && frame < 500; frame++) {
            Engine.Frame(0.02f);
            if (Zombies().Length > spawns.Count) {
                Vector3 p = Zombies().Last().transform.position;
                spawns.Add(($"{p.x},{p.y},{p.z}", frame));
            }
        }
        Assert.Equal(new[] { "0,1,6", "3,1,12", "-4,1,18", "0,1,70" }, spawns.Select(s => s.at));
        // Zip pairs each spawn with the one before it. Two seconds at 0.02 s a frame is 100
        // frames, so 99 to 101 allows one frame either way.
        Assert.All(spawns.Skip(1).Zip(spawns, (b, a) => b.frame - a.frame), gap => Assert.InRange(gap, 99, 101));
        Assert.Single(Object.FindObjectsOfType<level>());
        Run("wait 2.1");
        Assert.Empty(Object.FindObjectsOfType<level>());
        Assert.Equal(new[] { false, false, false, true }, Zombies().Select(z => z.character.isHidded));
    }

    [Fact]
    public void HealthRegrowsSatietyFallsAndLowBarsHighlightAndPulse() {
        ToGame(calm: true);
        Run("wait 0.1");
        PlayerController player = PlayerController.Instance;
        Game game = Game.Instance;
        player.GetHit(80);
        float health = game.healthBar.fillAmount, satiety = game.satietyBar.fillAmount;
        Assert.Contains("highlights=on/off", Run("wait 5.1"));
        // The wait was 5.1 s. The bounds accept 4 to 5 seconds of regrowth at 0.0044 to 0.0045 a
        // second, which is 0.0176 to 0.0225.
        Assert.InRange(game.healthBar.fillAmount - health, 4 * 0.0044f, 5 * 0.0045f);
        // Satiety should fall by 1/300 a second over 4 to 5 seconds. The extra 0.0001 absorbs
        // float rounding.
        Assert.InRange(satiety - game.satietyBar.fillAmount, 4 / 300f, 5 / 300f + 0.0001f);
        Image glow = game.healthBarHighlight.GetComponent<Image>();
        float alpha = glow.color.a;
        Run("wait 0.1");
        // A changed alpha 0.1 s later shows that the highlight is pulsing.
        Assert.NotEqual(alpha, glow.color.a);

        player.Satiety = 0.3f;
        glow = game.satietyBarHighlight.GetComponent<Image>();
        Assert.Contains("highlights=on/on", Run("wait 0.1"));
        // For the satiety highlight, the pulse shows as a change in width rather than in alpha.
        float width = glow.rectTransform.sizeDelta.x;
        Run("wait 0.1");
        Assert.NotEqual(width, glow.rectTransform.sizeDelta.x);
    }

    [Fact]
    public void AttackShowsAfterTwoSecondsHitsTheZombieInFrontAndWaitsOutItsDelay() {
        ToGame();
        PlayerController.Instance.maxHealth = 10000;
        Assert.Contains("attack=hidden", Run("wait 1.9"));
        Assert.Contains("attack=shown", Run("wait 0.2"));
        Zombie first = Zombies()[0];
        Heard();
        // Two swings 0.3 s apart, yet only one hit sound is expected, because the second falls
        // inside the attack delay. One hit leaves the zombie between 52 and 68 health.
        Run("click Attack", "wait 0.3", "click Attack", "wait 0.3");
        Assert.InRange(first.Health, 52, 68);
        Assert.Single(Regex.Matches(Heard(), "sound: hit_"));

        // With damage 1, thirty swings leave the zombie alive while all three hit clips get a
        // chance to play.
        PlayerController.Instance.damage = 1;
        for (int swing = 0; swing < 30; swing++) {
            Run("click Attack", "wait 0.5");
        }
        string heard = Heard();
        Assert.All(new[] { "hit_0", "hit_1", "hit_2" }, clip => Assert.Contains("sound: " + clip, heard));
        // After stepping 50 back, no zombie is in front, so the swing plays the plain attack
        // sound.
        Run("move 0 -50", "click Attack", "wait 0.3");
        Assert.Contains("sound: attack", Heard());
    }

    [Fact]
    public void ZombieChasesHitsDiesAndItsCorpseGoesOnceThePlayerIsFarAway() {
        ToGame();
        Run("wait 1");
        Zombie first = Zombies()[0];
        Assert.True(first.transform.position.z < 4);
        // Waits until the chasing zombie first lowers the health bar, for at most 100 frames,
        // which is 2 s.
        for (int frame = 0; Game.Instance.healthBar.fillAmount == 1 && frame < 100; frame++) {
            Engine.Frame(0.02f);
        }
        Assert.DoesNotContain("health=1.00", Run());
        Assert.DoesNotContain("red=0.00", Run());
        Assert.Contains("sound: bag", Heard());
        for (int swings = 0; first.Health > 0 && swings < 8; swings++) {
            Run("click Attack", "wait 0.5");
        }
        // The dead count is 1 near the body. After a further 80 back, the corpse is gone and the
        // count is 0.
        Assert.Contains("dead=1", Run("move 0 -20"));
        Assert.Contains("dead=0", Run("move 0 -80"));
    }

    [Fact]
    public void AtZeroHealthDeathPlaysThenTheLoseScreenShowsAndEscapeGoesToTheMenu() {
        ToGame(calm: true);
        Run("wait 0.1");
        PlayerController.Instance.GetHit(1000);
        Assert.Contains("state=Action", Run("wait 0.02"));
        Assert.Contains("sound: death", Heard());
        // 2.92 s after the hit, the death still shows the action GUI. The lose screen follows 0.2
        // s later.
        Assert.Contains("gui=actionGUI", Run("wait 2.9"));
        Assert.Contains("state=Lose timeScale=1 gui=loseGUI", Run("wait 0.2"));
        Assert.StartsWith("scene=MainMenu", Run("key Escape"));
    }

    [Fact]
    public void RewardedVideoRefillsHealthOrSatietyBackInTheGame() {
        ToGame(calm: true);
        Run("wait 0.1");
        PlayerController.Instance.GetHit(50);
        PlayerController.Instance.Satiety = 0.2f;
        // The Health video refills health only, and satiety stays at 0.20.
        Assert.Contains("state=Game timeScale=1 gui=gameGUI health=1.00 satiety=0.20", Run("click Health"));
        Assert.Contains("ad: rewardedVideoZone", Heard());
        string screen = Run("click Satiety");
        Assert.Contains("health=1.00 satiety=1.00", screen);
        Assert.Contains("highlights=off/off", screen);
        Assert.Contains("ad: rewardedVideoZone", Heard());
    }

    [Fact]
    public void WalkingOntoFoodFeedsOnceUpToFullAndTheItemGoes() {
        ToGame(calm: true);
        Run("wait 0.1");
        PlayerController.Instance.Satiety = 0.2f;
        // 0.2 plus the food's share gives 0.80. The second item stops at 1.00 rather than going
        // over.
        Assert.Contains("satiety=0.80", Run("move 10 0"));
        Assert.Single(Regex.Matches(Heard(), "sound: food"));
        Assert.Single(Object.FindObjectsOfType<Food>());
        Assert.Contains("satiety=1.00", Run("move -10 0"));
        Assert.Empty(Object.FindObjectsOfType<Food>());
    }

    [Fact]
    public void WithSoundOffNothingPlays() {
        // Sound is switched off on the menu. The run then covers swings, a miss, food and death,
        // and none of them may print a sound.
        Run("click SoundOn");
        ToGame();
        Run("wait 2.5", "click Attack", "wait 0.5", "move 0 -50", "click Attack", "move 10 0");
        PlayerController.Instance.GetHit(1000);
        Run("wait 0.1");
        Assert.DoesNotContain("sound:", Heard());
    }
}
