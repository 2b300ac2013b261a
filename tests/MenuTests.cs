using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests {
    [Fact]
    public void SoundButtonsFlipTheSettingAndOnlyClickWhenSoundIsOn() {
        var output = new StringWriter();
        Console.SetOut(output);
        var sounds = new GameObject("UISounds");
        sounds.AddComponent<UISounds>().audioSource = sounds.AddComponent<AudioSource>();
        Engine.Prefab(sounds, "UISounds");
        MainMenu menu = null;
        Engine.AddScene("MainMenu", () => {
            menu = new GameObject("MainMenu").AddComponent<MainMenu>();
            menu.soundButtonOn = new GameObject("SoundOn");
            menu.soundButtonOn.AddComponent<Button>().onClick.AddListener(menu.OnSoundOnButton);
            menu.soundButtonOff = new GameObject("SoundOff");
            menu.soundButtonOff.AddComponent<Button>().onClick.AddListener(menu.OnSoundOffButton);
        });
        Sounds.SoundEnabled = true;
        Engine.Start("MainMenu");
        Engine.Frame(0.02f);
        Assert.True(menu.soundButtonOn.activeSelf);

        Engine.Click(menu.soundButtonOn.GetComponent<Button>());
        Assert.False(menu.soundButtonOn.activeSelf);
        Assert.True(menu.soundButtonOff.activeSelf);
        Assert.Equal(-1, PlayerPrefs.GetInt("SoundEnabled", 0));
        Assert.DoesNotContain("sound: click", output.ToString());

        Engine.Click(menu.soundButtonOff.GetComponent<Button>());
        Assert.True(menu.soundButtonOn.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("SoundEnabled", 0));
        Assert.Contains("sound: click", output.ToString());
    }
}
