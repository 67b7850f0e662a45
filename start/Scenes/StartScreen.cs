// Scene 0, "startScreen": the music, the start button, the options with their sound, shadows and wipe buttons.
using UnityEngine;
using UnityEngine.UI;
using Make = Build;

/// <summary>
/// Builds the start scene in code. It makes a music object holding one looping AudioSource per
/// track, then a canvas of buttons. Each button gets a handler component added to its own object,
/// and that component's method is registered as the onClick listener. The sound, shadows and wipe
/// buttons are created inactive, and the options button's component is given references to them and
/// to the start button. Toggle picks a toggle's click handler from its type number and gives it two
/// sprites named after its icon.
/// </summary>
public static class StartScreen
{
    public static void Build()
    {
        MusicScript music = Make.Add<MusicScript>("Music");
        string[] tracks = { "MenuMusic", "LavaMusic", "SandMusic", "WaterMusic", "CityMusic" };
        // The array is filled in the order of tracks, so index 0 is always the menu track and
        // index 4 the city track.
        music.audioSources = new AudioSource[tracks.Length];
        for (int i = 0; i < tracks.Length; i++)
        {
            AudioSource s = Make.Add<AudioSource>(tracks[i], music.transform);
            s.loop = true;
            music.audioSources[i] = s;
        }

        Transform canvas = Make.Obj("Canvas").transform;
        Button start = MakeButton("startCompanyButton", canvas);
        startCompanyButton company = start.gameObject.AddComponent<startCompanyButton>();
        // The start button's component gets the canvas object and the name of the level to load.
        company.canvas = canvas.gameObject;
        company.levelName = "gameplay";
        start.onClick.AddListener(company.startCompanyMth);

        optionButtons sound = Toggle("soundButton", canvas, 1, "sound");
        optionButtons shadows = Toggle("shadowsButton", canvas, 0, "shadows");
        Button wipe = MakeButton("wipeButton", canvas);
        wipe.onClick.AddListener(wipe.gameObject.AddComponent<ClearAll>().Clear);
        // The wipe button starts hidden like the toggles; only its reference, passed to the
        // options component below, reaches it afterwards.
        wipe.gameObject.SetActive(false);

        Button options = MakeButton("optionsButton", canvas);
        optionsButton o = options.gameObject.AddComponent<optionsButton>();
        o.sound = sound.gameObject;
        o.shadows = shadows.gameObject;
        o.wipe = wipe.gameObject;
        o.startCompany = start.gameObject;
        options.onClick.AddListener(o.press);

        Button link = MakeButton("linkButton", canvas);
        OpenURLCustom url = link.gameObject.AddComponent<OpenURLCustom>();
        url.URL = "https://example.com/";
        link.onClick.AddListener(url.OpenURLCustomMth);
        Make.Add<HiddenButton>("hiddenButton", canvas);
    }

    static Button MakeButton(string name, Transform parent)
    {
        GameObject go = Make.Obj(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    static optionButtons Toggle(string name, Transform parent, int type, string icon)
    {
        Button b = MakeButton(name, parent);
        optionButtons t = b.gameObject.AddComponent<optionButtons>();
        t.buttonType = type;
        // Only the names are set on these sprites, giving for example "soundOn" and "soundOff" for
        // the sound icon.
        t.setOn = new Sprite { name = icon + "On" };
        t.setOff = new Sprite { name = icon + "Off" };
        // Type 1 gets soundPress; every other value, such as the 0 passed for shadows, gets
        // shadowsOnPress.
        if (type == 1)
        {
            b.onClick.AddListener(t.soundPress);
        }
        else
        {
            b.onClick.AddListener(t.shadowsOnPress);
        }
        b.gameObject.SetActive(false);
        return t;
    }
}
