// The start screen as the start program builds it, pressed through its buttons' onClick.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartScreenTests
{
    static GameObject Named(string name)
    {
        // Unlike the reward tests, inactive objects are found too, so tests can assert that a
        // button is hidden through activeSelf.
        return Engine.Live().FirstOrDefault(g => g.name == name);
    }

    /// <summary>
    /// Asserts the button is active before invoking it, since invoking onClick directly would also
    /// work on a hidden button; two frames are stepped afterwards so a scene load or toggle takes
    /// effect.
    /// </summary>
    static void Click(string name)
    {
        GameObject go = Named(name);
        Assert.True(go != null && go.activeInHierarchy, name + " is not active");
        go.GetComponent<Button>().onClick.Invoke();
        TestScenes.Step(2);
    }

    static bool Playing(string name)
    {
        return GameObject.Find(name).GetComponent<AudioSource>().isPlaying;
    }

    [Fact]
    public void StartLoadsGameplay()
    {
        TestScenes.Load(0);
        // Ten frames pass before the first check so that the scene has fully started before the
        // start button is pressed.
        TestScenes.Step(10);
        Assert.Equal(0, Engine.ActiveScene);
        Click("startCompanyButton");
        Assert.Equal("gameplay", Engine.SceneName(Engine.ActiveScene));
        Assert.NotNull(GameObject.Find("Player"));
    }

    [Fact]
    public void OptionsShowAndHide()
    {
        TestScenes.Load(0);
        TestScenes.Step();
        Click("optionsButton");
        Assert.True(Named("soundButton").activeSelf && Named("shadowsButton").activeSelf && Named("wipeButton").activeSelf);
        Assert.False(Named("startCompanyButton").activeSelf);
        Click("optionsButton");
        Assert.False(Named("soundButton").activeSelf || Named("shadowsButton").activeSelf || Named("wipeButton").activeSelf);
        Assert.True(Named("startCompanyButton").activeSelf);
    }

    [Fact]
    public void SoundFlipsPrefIconAndVolume()
    {
        TestScenes.Load(0);
        TestScenes.Step();
        Click("optionsButton");
        optionButtons sound = Named("soundButton").GetComponent<optionButtons>();
        // Sound starts in its setOn look; the first press sets "SoundOn" to 1 and the volume to 0,
        // so a stored 1 means muted.
        Assert.Same(sound.setOn, sound.ownImage.sprite);
        Click("soundButton");
        Assert.Equal(1, PlayerPrefs.GetInt("SoundOn", 0));
        Assert.Same(sound.setOff, Named("soundButton").GetComponent<Image>().sprite);
        Assert.Equal(0f, AudioListener.volume);
        Click("soundButton");
        Assert.Equal(0, PlayerPrefs.GetInt("SoundOn", 1));
        Assert.Same(sound.setOn, sound.ownImage.sprite);
        Assert.Equal(1f, AudioListener.volume);
        // A muted pref written by hand followed by a reload of scene 0 must give volume 0 again,
        // which shows the scene applies the pref each time it loads and not only when the button
        // is pressed.
        PlayerPrefs.SetInt("SoundOn", 1);
        AudioListener.volume = 1f;
        Engine.LoadNow(0);
        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact]
    public void ShadowsOffReachesGameplayLight()
    {
        TestScenes.Load(0);
        TestScenes.Step();
        Click("optionsButton");
        optionButtons shadows = Named("shadowsButton").GetComponent<optionButtons>();
        Click("shadowsButton");
        Assert.Equal(0, PlayerPrefs.GetInt("shadowsOn", 1));
        Assert.Same(shadows.setOff, shadows.ownImage.sprite);
        Click("optionsButton");
        Click("startCompanyButton");
        TestScenes.Step();
        // The pref written on the start screen reaches the gameplay scene's main light; resetting
        // it to 1 and reloading must bring shadows back.
        Assert.Equal(LightShadows.None, GameObject.Find("LvlController").GetComponent<LvlController>().mainLight.shadows);
        PlayerPrefs.SetInt("shadowsOn", 1);
        Engine.LoadNow(1);
        TestScenes.Step();
        Assert.NotEqual(LightShadows.None, GameObject.Find("LvlController").GetComponent<LvlController>().mainLight.shadows);
    }

    [Fact]
    public void WipeClearsPrefsAndReloads()
    {
        TestScenes.Load(0);
        TestScenes.Step();
        // These values are set beforehand so the asserts below can tell a wipe apart: after it the
        // keys are gone and the given defaults come back.
        PlayerPrefs.SetInt("lavaCheck", 2);
        PlayerPrefs.SetInt("shadowsOn", 0);
        GameObject before = Named("optionsButton");
        Click("optionsButton");
        Click("wipeButton");
        Assert.Equal(0, PlayerPrefs.GetInt("lavaCheck", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("shadowsOn", 1));
        Assert.Equal(0, Engine.ActiveScene);
        // The options button captured before the wipe compares equal to null afterwards, which
        // shows the scene was really reloaded and not just reset.
        Assert.True(before == null);
        Assert.True(Named("startCompanyButton").activeSelf);
    }

    [Fact]
    public void MusicFollowsSceneAndZone()
    {
        TestScenes.Load(0);
        TestScenes.Step();
        Assert.True(Playing("MenuMusic"));
        Click("startCompanyButton");
        TestScenes.Step(2);
        Assert.False(Playing("MenuMusic"));
        Assert.True(Playing("LavaMusic") && Playing("Lava"));
        // Changing currentLvl directly is enough to switch the zone music from lava to sand on the
        // next frame.
        GameObject.Find("LvlController").GetComponent<LvlController>().currentLvl = 1;
        TestScenes.Step();
        Assert.True(Playing("SandMusic") && Playing("Sand"));
        Assert.False(Playing("LavaMusic") || Playing("Lava"));
        GameObject old = Named("Music");
        Engine.LoadNow(0);
        TestScenes.Step(2);
        Assert.True(old == null);
        // After returning to the menu the old Music object is gone and exactly one MusicScript is
        // live, so music objects do not pile up across scene loads.
        Assert.Single(Engine.Live(), g => g.GetComponent<MusicScript>() != null);
        Assert.True(Playing("MenuMusic"));
    }
}
