// Scene 1, "gameplay": the level controller with its prefabs, the player, the camera rig, lights, the placed coins and
// cat, the ambient sounds and the UI (HUD, control buttons, tutorial, pause, wasted, story and final panels).
using UnityEngine;
using UnityEngine.UI;
using EZCameraShake;
using B = Build;
using P = GameplayPrefabs;

public static class GameplayScene
{
    public static void Build()
    {
        // Each zone starts at the previous zone's end id, so the four ranges cover 0 to 410
        // without gaps.
        LvlController lvl = B.Add<LvlController>("LvlController");
        lvl.lavaLvlStartId = 0;
        lvl.lavaLvlEndId = 110;
        lvl.sandLvlStartId = 110;
        lvl.sandLvlEndLvlId = 210;
        lvl.waterLvlStartId = 210;
        lvl.waterLvlEndId = 310;
        lvl.cityLvlStartId = 310;
        lvl.cityLvlEndId = 410;
        lvl.textureChangeDelay = 0.08f;
        lvl.waterName = "tile_";
        // Four zone roots, lava, sand, water and city, in the same order as the id ranges.
        lvl.lvls = new[] { B.Obj("LavaLvl"), B.Obj("SandLvl"), B.Obj("WaterLvl"), B.Obj("CityLvl") };
        lvl.waterMaterial = new Material { name = "waterFrames" };
        lvl.lavaTextureMaterial = new Material { name = "lava" };
        lvl.waterTextureMaterial = new Material { name = "water" };
        lvl.sleekSettings = new SleekRender.SleekRenderSettings();
        // The GameplayPrefabs arrays are filled first; HazardPrefabs.Fill then runs on the same
        // controller.
        P.Fill(lvl);
        HazardPrefabs.Fill(lvl);

        // Built before the camera rig, whose border objects take the player's transform, and
        // before the lights.
        PlayerController player = Player();
        CameraRig(player);
        Lights(lvl);

        GameObject cat = B.Obj("Zalupa_anim", null, new Vector3(-1f, 0f, 116f));
        CatZalupaScript catScript = cat.AddComponent<CatZalupaScript>();
        catScript.explosionForce = 600f;
        catScript.explosionRadios = 5f;
        catScript.rotationSpeed = 10f;
        AnimationClip see = new AnimationClip { name = "seePlayer" };
        // Two keys at 0.5 s make run a step: 0 for the first half second, then 1.
        see.SetCurve("", typeof(CatZalupaScript), "run", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0f), new Keyframe(0.5f, 1f)));
        AnimationClip idle = new AnimationClip { name = "idle" };
        // Holds run at 0.
        idle.SetCurve("", typeof(CatZalupaScript), "run", new AnimationCurve(new Keyframe(0f, 0f)));
        cat.AddComponent<Animator>().clips = new[] { see, idle };
        // Kinematic, so physics forces do not move it; its trigger sits 0.3 up with its base on
        // the ground.
        cat.AddComponent<Rigidbody>().isKinematic = true;
        P.Box(P.Mesh(cat), new Vector3(0.6f, 0.6f, 0.6f), new Vector3(0f, 0.3f, 0f), true);
        // Made through the cat branch of QiwiCoin, so this copy is a scene object linked to the
        // cat.
        P.QiwiCoin(cat).transform.position = new Vector3(0f, 0.3f, 207f);

        // The final coin sits at z 415, with the hidden qiwiBird at z 417.
        GameObject final = B.Obj("finalCoin", null, new Vector3(0f, 0.3f, 415f));
        FinalQiwiCoin finalCoin = B.Add<FinalQiwiCoin>("finalCoinMesh", final.transform);
        finalCoin.parentGO = final;
        // As with the prefab coins, particles and parentGO are on the root and the trigger is on
        // the mesh child.
        finalCoin.syst = P.Particles(final, 0.5f);
        finalCoin.qiwiBird = P.Mesh(B.Obj("qiwiBird", null, new Vector3(0f, 1f, 417f)));
        finalCoin.qiwiBird.SetActive(false);
        P.Box(P.Mesh(finalCoin.gameObject), new Vector3(0.6f, 0.6f, 0.6f), Vector3.zero, true);

        // Placed at x -8, z 95 and given the player object and a distance of 5.
        ShakeByDistance volcano = B.Add<ShakeByDistance>("volcano", null, new Vector3(-8f, 0f, 95f));
        volcano.Player = player.gameObject;
        volcano.Distance = 5f;

        P.Sound(B.Obj("CoinCollect"), "coin", 0.4f);
        foreach (string ambient in new[] { "Lava", "Sand", "Ocean", "City" })
        {
            // Looping 10-second clips named lavaAmbient, sandAmbient, oceanAmbient and cityAmbient
            // on objects named Lava, Sand, Ocean and City.
            P.Sound(B.Obj(ambient), ambient.ToLowerInvariant() + "Ambient", 10f, true);
        }
        Ui(lvl, player, finalCoin);
    }

    static PlayerController Player()
    {
        // Tagged Player through the fourth argument.
        GameObject go = B.Obj("Player", null, Vector3.zero, "Player");
        // Kinematic and without gravity, so physics does not pull it; its trigger is 0.8 tall with
        // its base at y 0.
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        P.Box(go, new Vector3(0.6f, 0.8f, 0.6f), new Vector3(0f, 0.4f, 0f), true);
        PlayerController pc = go.AddComponent<PlayerController>();
        go.AddComponent<PlayerCheckPointUpdate>();
        pc.playerHeight = 0f;
        pc.flightTime = 0.2f;
        pc.flightHeight = 0.4f;
        pc.movementTime = 0.2f;
        pc.jumpDelay = 0.1f;
        pc.rotationPointPlayer = B.Obj("rotationPoint", go.transform).transform;
        // The model sits under rotationPoint, so turning that point turns the body and the head.
        GameObject model = B.Obj("model", pc.rotationPointPlayer);
        model.AddComponent<Animator>();
        pc.meshObjectsToSetOff = new[] { P.Mesh(B.Obj("body", model.transform)), P.Mesh(B.Obj("head", model.transform, new Vector3(0f, 0.6f, 0f))) };
        pc.firePs = P.Particles(B.Obj("firePs", go.transform), 3f);
        pc.explodePs = P.Particles(B.Obj("explodePs", go.transform), 1f);
        pc.ruinedPs = P.Particles(B.Obj("ruinedPs", go.transform), 1f);
        pc.rocketPs = P.Particles(B.Obj("rocketPs", go.transform), 0.5f);
        pc.jumpSound = P.Sound(B.Obj("jumpSound", go.transform), "jump", 0.2f);
        pc.explodeSound = P.Sound(B.Obj("explodeSound", go.transform), "explode", 1f);
        pc.splashSound = P.Sound(B.Obj("splashSound", go.transform), "splash", 0.5f);
        pc.splashSound2 = P.Sound(B.Obj("splashSound2", go.transform), "bigSplash", 1f);
        // The drowning and bite effects are prefabs rather than children of the player.
        pc.lavaDrownedPs = Effect("lavaSplash");
        pc.waterDrownedPs = Effect("waterSplash");
        pc.sharkAtackPs = Effect("sharkBite");

        RocketEngine rocket = B.Add<RocketEngine>("rocket", go.transform);
        rocket.player = pc;
        rocket.ownTransform = go.transform;
        rocket.rotationPoint = pc.rotationPointPlayer;
        // The rocket shares the player's rocketPs instead of owning one.
        rocket.rocketPs = pc.rocketPs;
        rocket.flightTime = 2f;
        rocket.flightHeight = 5f;
        rocket.rotationTime = 1f;
        pc.rocketEngine = rocket;
        pc.rocketEngineGo = rocket.gameObject;
        // Inactive at the start; the player holds both the component and its GameObject.
        rocket.gameObject.SetActive(false);
        return pc;
    }

    static GameObject Effect(string name)
    {
        GameObject go = B.Prefab(name);
        P.Particles(go, 1f);
        return go;
    }

    // The camera follows its point from the root; the lens below it carries the Camera and the shaker, which moves
    // its own local position and so does not undo the follow.
    static void CameraRig(PlayerController player)
    {
        GameObject rig = B.Obj("Main Camera", null, new Vector3(2.45f, 5f, 3.5f));
        CameraFollow follow = rig.AddComponent<CameraFollow>();
        GameObject lens = B.Obj("cameraLens", rig.transform);
        // Pitched down 50 degrees and turned -20 about y relative to the rig.
        lens.transform.localRotation = Quaternion.Euler(50f, -20f, 0f);
        follow.mainCam = lens.AddComponent<Camera>();
        follow.mainCam.orthographicSize = 5f;
        lens.AddComponent<CameraShaker>();
        lens.AddComponent<AudioListener>();
        // A separate root object, not a child of the rig.
        follow.suspectPoint = B.Obj("cameraFollowPoint");
        follow.suspectPoint.AddComponent<cameraFollowPoint>();
        B.Obj("CameraPoint", rig.transform);
        // One border on each side, at x -5.5 and 5.5, both holding the player's transform.
        foreach (float x in new[] { -5.5f, 5.5f })
        {
            BoardersController border = B.Add<BoardersController>(x < 0 ? "leftBorder" : "rightBorder", null, new Vector3(x, 0f, 0f));
            border.playerTransfrom = player.transform;
        }
    }

    static void Lights(LvlController lvl)
    {
        // Order matters: index 2, the directional light, is the one given shadows and the
        // controller.
        lvl.lights_Array = new[] { B.Add<Light>("fillLight"), B.Add<Light>("rimLight"), B.Add<Light>("Directional Light") };
        Light main = lvl.lights_Array[2];
        main.shadows = LightShadows.Soft;
        // The Animator is added disabled.
        main.gameObject.AddComponent<Animator>().enabled = false;
        MainLightController c = main.gameObject.AddComponent<MainLightController>();
        // colors, rotations and intensities each have four entries, the same count as lvl.lvls.
        c.colors = new[] { new Color(1f, 0.55f, 0.4f), new Color(1f, 0.92f, 0.75f), new Color(0.75f, 0.9f, 1f), new Color(1f, 1f, 1f) };
        c.rotations = new[] { new Vector3(50f, -30f, 0f), new Vector3(55f, -20f, 0f), new Vector3(60f, 10f, 0f), new Vector3(45f, 30f, 0f) };
        c.intensities = new[] { 0.8f, 1.1f, 1f, 0.9f };
    }

    /// <summary>
    /// Every button gets an Image as well as its Button.
    /// </summary>
    static Button MakeButton(string name, Transform parent)
    {
        GameObject go = B.Obj(name, parent);
        go.AddComponent<Image>();
        return go.AddComponent<Button>();
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = B.Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// The active flag decides whether the panel starts shown.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active)
    {
        GameObject go = B.Obj(name, parent);
        go.AddComponent<Image>();
        go.SetActive(active);
        return go;
    }

    static ControlButton Control(string name, Transform parent, bool tutorial)
    {
        GameObject go = B.Obj(name, parent);
        go.AddComponent<Image>();
        ControlButton c = go.AddComponent<ControlButton>();
        PointerEvents p = go.AddComponent<PointerEvents>();
        // These are the handlers Program's tap and swipe commands reach through PointerEvents; the
        // tutorial button gets the tutorial pair.
        p.down = tutorial ? c.MouseDownTutorial : c.MouseDown;
        p.up = tutorial ? c.MouseUpTutorial : c.MouseUp;
        return c;
    }

    static void Ui(LvlController lvl, PlayerController player, FinalQiwiCoin finalCoin)
    {
        Transform canvas = B.Obj("Canvas").transform;
        Text coinText = Label("coinText", canvas);
        // Given both the text it writes to and the level controller.
        coinTextColler coins = coinText.gameObject.AddComponent<coinTextColler>();
        coins.thisText = coinText;
        coins.lvlcontroller = lvl;

        ControlButton control = Control("ControlButton", canvas, false);
        ControlButton tutorial = Control("ControlButtonTutorial", canvas, true);
        GameObject tutorialPanel = Panel("tutorialPanel", canvas, false);
        tutorial.fingerTutorial = Label("fingerTutorial", tutorialPanel.transform, "tap to hop").gameObject;
        tutorial.arrowsTutorial = Label("arrowsTutorial", tutorialPanel.transform, "swipe to turn").gameObject;
        tutorial.arrowsTutorial.SetActive(false);
        // The tutorial button starts inactive, so a tap or swipe from Program finds only the plain
        // control button.
        tutorial.gameObject.SetActive(false);
        player.controllButton = control.gameObject;
        player.controllButtonTutorial = tutorial.gameObject;
        player.tutorialPanel = tutorialPanel;

        Button pause = MakeButton("pauseButton", canvas);
        pauseButton pauser = pause.gameObject.AddComponent<pauseButton>();
        // The continue button on the pause panel calls continueGameMth on this same pauser.
        pause.onClick.AddListener(pauser.PauseGameMth);
        Button hidden = MakeButton("hiddenButton", canvas);
        hidden.gameObject.AddComponent<HiddenButton>();
        // The hidden button's click goes to nextLvlButton.press, with endOfGame left unset, unlike
        // the final panel's.
        hidden.onClick.AddListener(hidden.gameObject.AddComponent<nextLvlButton>().press);

        // Unlike the other panels, created active.
        GameObject pausePanel = Panel("pausePanel", canvas, true);
        MakeButton("continueButton", pausePanel.transform).onClick.AddListener(pauser.continueGameMth);
        LevelButtons(pausePanel.transform);

        lvl.wastedPanel = Panel("wastedPanel", canvas, false);
        lvl.wastedPanel.AddComponent<WastedAnalytics>();
        lvl.wastedPanelText = Label("wastedText", lvl.wastedPanel.transform, "WASTED");
        Button restart = MakeButton("restartButton", lvl.wastedPanel.transform);
        restart.onClick.AddListener(restart.gameObject.AddComponent<RestartButton>().restartLvl);
        LevelButtons(lvl.wastedPanel.transform);

        lvl.stotyTellingPanels = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            GameObject panel = Panel("storyPanel" + i, canvas, false);
            Animator anim = panel.AddComponent<Animator>();
            TextShower shower = Label("storyText", panel.transform).gameObject.AddComponent<TextShower>();
            // Panels 0 to 4 start their text at parts 0, 4, 8, 12 and 16.
            shower.textPartId = i * 4;
            shower.panel = panel;
            shower.anim = anim;
            shower.anim2 = B.Add<Animator>("narrator", panel.transform);
            // Only the last panel is tied to the final coin.
            shower.coin = i == 4 ? finalCoin : null;
            Button next = MakeButton("storyContinueButton", panel.transform);
            next.onClick.AddListener(shower.continueButtonMth);
            // The last panel has no skip button; the four others pass chapters 0 to 3.
            if (i < 4)
            {
                Button skip = MakeButton("storyTellingNoMoreButton", panel.transform);
                storyTellingNoMoreButton noMore = skip.gameObject.AddComponent<storyTellingNoMoreButton>();
                noMore.chapter = i;
                noMore.currentStoryTellingPanel = panel;
                skip.onClick.AddListener(noMore.Press);
            }
            lvl.stotyTellingPanels[i] = panel;
        }

        lvl.finalPanel = Panel("finalPanel", canvas, false);
        lvl.coinFinalText = Label("coinFinalText", lvl.finalPanel.transform);
        lvl.coinFinalText2 = Label("coinFinalText2", lvl.finalPanel.transform);
        // The claim block lives on the final panel.
        lvl.cript = Claim(lvl.finalPanel.transform);
        Button again = MakeButton("nextLvlButton", lvl.finalPanel.transform);
        nextLvlButton nextLvl = again.gameObject.AddComponent<nextLvlButton>();
        // Marks this as the end-of-game use of the same press handler.
        nextLvl.endOfGame = true;
        again.onClick.AddListener(nextLvl.press);
    }

    // Restart the level from its start (RestartCurrentLvl) and back to the menu (loadLvl), on the pause and wasted panels.
    static void LevelButtons(Transform parent)
    {
        Button restartCurrent = MakeButton("restartCurrentButton", parent);
        restartCurrent.onClick.AddListener(restartCurrent.gameObject.AddComponent<RestartCurrentLvl>().RestartCurrent);
        Button menu = MakeButton("menuButton", parent);
        loadLvl load = menu.gameObject.AddComponent<loadLvl>();
        // Scene 0, which Program lists as startScreen.
        load.scene = 0;
        menu.onClick.AddListener(load.press);
    }

    // The reward claim on the final panel: the phone field with its OK button, the code field with its confirm button,
    // the error text and the ok and not-client panels, wired as the scene's buttons call them.
    static CriptoScript Claim(Transform parent)
    {
        CriptoScript cript = B.Add<CriptoScript>("claim", parent);
        cript.key = "local-campaign-key";
        Transform c = cript.transform;
        Text label = Label("claimText", c, "Enter your phone");
        cript.textParent = label.gameObject;

        inputFieldMask phone = Field("phoneInput", cript, "+# ### ### ####", true);
        InputFieldMover mover = cript.phoneInputField = phone.gameObject.AddComponent<InputFieldMover>();
        // phoneTarget sits 300 above the claim's origin, while the field itself starts 300 below
        // it.
        mover.endPos = Rect("phoneTarget", c, 300f);
        // The label also gets a RectTransform so the mover can send it to awayTarget at y 900.
        mover.textParent = label.gameObject.AddComponent<RectTransform>();
        mover.endPosTextParent = Rect("awayTarget", c, 900f);
        Button ok = MakeButton("okButton", phone.transform);
        ok.onClick.AddListener(phone.SendPhoneNumberMth);
        // Hidden at the start; the mover is given it to show.
        ok.gameObject.SetActive(false);
        mover.okButton = ok.gameObject;
        // Stands for the field's select trigger: typing into it slides it up and shows OK.
        phone.inputField.onValueChanged.AddListener(s => mover.MoveMth());

        inputFieldMask code = Field("codeInput", cript, "- - - -", false);
        InputFieldCodeMover codeMover = cript.codeInputField = code.gameObject.AddComponent<InputFieldCodeMover>();
        codeMover.endPos = Rect("codeTarget", c, 0f);
        // Both movers send the label to the same away target.
        codeMover.endPosTextParent = mover.endPosTextParent;
        Button confirmButton = MakeButton("confirmButton", code.transform);
        confirmButton.onClick.AddListener(code.SendCode);
        confirmButton.gameObject.SetActive(false);
        codeMover.okButton = confirmButton.gameObject;
        cript.inputCode = code.gameObject;
        // The code field starts hidden, leaving only the phone field shown.
        cript.inputCode.SetActive(false);

        CodeConfirm confirm = cript.codeConfirm = B.Add<CodeConfirm>("codeConfirm", c);
        // Confirmation works with the code mover; its error text and both result panels all start
        // hidden.
        confirm.inputField = codeMover;
        confirm.errorText = Label("errorText", c);
        confirm.errorText.gameObject.SetActive(false);
        confirm.confirmOkPanel = Panel("okPanel", c, false);
        Label("okText", confirm.confirmOkPanel.transform, "The reward is on its way");
        confirm.confirmNotClient = Panel("notClientPanel", c, false);
        confirm.notClientText = Label("notClientText", confirm.confirmNotClient.transform, "Not a client of the bank yet: sign up");
        confirm.urlConteiner = confirm.confirmNotClient.AddComponent<URLConteiner>();
        // The sign-up button calls OpenURLMth on the not-client panel's URLConteiner.
        MakeButton("urlButton", confirm.confirmNotClient.transform).onClick.AddListener(confirm.urlConteiner.OpenURLMth);
        return cript;
    }

    // A hidden InputField typed into by name, mirrored by inputFieldMask into the shown text below it.
    static inputFieldMask Field(string name, CriptoScript cript, string shown, bool phone)
    {
        // Starts 300 below the claim's origin.
        GameObject go = B.Obj(name, cript.transform, new Vector3(0f, -300f, 0f));
        go.AddComponent<RectTransform>();
        inputFieldMask mask = go.AddComponent<inputFieldMask>();
        mask.inputField = go.AddComponent<InputField>();
        // Named after the field, so phoneInput gets phoneText and codeInput gets codeText;
        // Program's type command targets the Input names.
        mask.text = Label(name.Replace("Input", "Text"), go.transform, shown);
        mask.criptoGo = cript;
        mask.phone = phone;
        return mask;
    }

    static RectTransform Rect(string name, Transform parent, float y)
    {
        // A bare RectTransform at height y, used only as a move target.
        return B.Obj(name, parent, new Vector3(0f, y, 0f)).AddComponent<RectTransform>();
    }
}
