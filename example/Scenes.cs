/*
 * Builds in code the menu scene (index 0), the game scene (index 1) and the Resources prefabs the
 * scripts load, by handing builder callbacks to Host. Small helpers stack up the hierarchy: Node
 * makes a named child, Pic adds an Image, and Button adds a listener on top of Pic. Add and Set
 * fill component fields right after creation, as an inspector would. Object names are the
 * contract. Scripts and Program find things by paths such as /Canvas/Panel/Mains/Y1/Door, and
 * items, Put targets and locks refer to room names such as Y1. Loop bodies copy the counter into a
 * local before a lambda captures it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ads;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The host's setup: the two scenes the code loads by build index (0 the menu, 1 the game) and the
/// Resources prefabs the scripts load, built plainly in code as Unity would load them. Art is blank.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// None of the builders runs here; each is passed on as a callback.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene(0, BuildMenu);
        Host.RegisterScene(1, BuildGame);
        RegisterPrefabs();
    }

    // ---- building blocks ----

    public static GameObject Node(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        // With worldPositionStays false the child keeps its local transform, and a null parent
        // leaves it at the scene root.
        go.transform.SetParent(parent, false);
        // An inactive node is invisible to GameObject.Find, but Transform.Find from its parent
        // still finds it.
        go.SetActive(active);
        return go;
    }

    /// <summary>An object with a (blank) Image, so it draws and takes clicks.</summary>
    public static GameObject Pic(string name, Transform parent, bool active = true)
    {
        GameObject go = Node(name, parent, active);
        go.AddComponent<Image>();
        return go;
    }

    public static Text Label(string name, Transform parent)
    {
        return Node(name, parent).AddComponent<Text>();
    }

    public static GameObject Button(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        GameObject go = Pic(name, parent, active);
        go.AddComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> setup) where T : Component, new()
    {
        var c = go.AddComponent<T>();
        // setup runs on the new component after AddComponent has returned, before the builder goes
        // on.
        setup(c);
        return c;
    }

    /// <summary>Sets a field, private ones too, as Unity's inspector does.</summary>
    public static void Set(object target, string field, object value)
    {
        // The field must exist on the target's runtime type under exactly this name. Otherwise
        // GetField returns null and SetValue throws a NullReferenceException. Private fields
        // declared on a base class are not reached with these flags.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject Child(GameObject root, string path)
    {
        // Transform.Find takes a slash-separated path relative to root and also finds inactive
        // children. An absent path makes .gameObject throw.
        return root.transform.Find(path).gameObject;
    }

    // ---- scenes ----

    static Transform Canvas()
    {
        // Returns Panel under a root named Canvas, giving the /Canvas/Panel path that PanelManager
        // and Program look up.
        return Node("Panel", Node("Canvas", null).transform).transform;
    }

    static void AddSounds()
    {
        GameObject sounds = Node("Sounds", null);
        sounds.AddComponent<AudioSource>();
        // There are two sources, one on Sounds itself and one on the Effects child. Only the
        // Effects source is handed to SoundsManager as audiosource.
        AudioSource effects = Node("Effects", sounds.transform).AddComponent<AudioSource>();
        Add<SoundsManager>(sounds, s => s.audiosource = effects);
    }

    static void BuildMenu()
    {
        AddSounds();
        Transform panel = Canvas();
        var ui = panel.gameObject.AddComponent<UIDO>();
        for (int i = 1; i <= 6; i++)
        {
            // A C# for loop shares one counter across all iterations. Without this copy, every
            // button would call PlayGame(7), the counter's value once the loop ends.
            int level = i;
            Button("Level" + level, panel, () => ui.PlayGame(level));
        }
        // CountText gets a UIDO of its own, separate from the panel's ui.
        Label("CountText", panel).gameObject.AddComponent<UIDO>();
        Button("Rate", panel, ui.PJ);
        Button("More", panel, ui.MoreGame);
        Button("About", panel, ui.ShowAboutMe);
        Button("Clear", panel, ui.ClearDataCon);
    }

    static void BuildGame()
    {
        GameObject managers = Node("Managers", null);
        // vagueMains ends up with six entries in level order, from index 0 (VagueMain/Y1) through
        // index 5 (VagueMain/Y6).
        Add<GameStart>(managers, g =>
        {
            for (int i = 1; i <= 6; i++)
            {
                g.vagueMains.Add(Resources.Load<Sprite>("VagueMain/Y" + i));
            }
        });
        // Kept in a local so that every ReStart button calls DeletData on this one instance.
        var save = managers.AddComponent<GameSave>();
        Add<PJSwitch>(managers, p => p.open = true);
        managers.AddComponent<EachSecondsDo>();
        // Only the game scene gets an AdsInstaller; BuildMenu adds none.
        AddAds(managers);
        AddSounds();

        Transform panel = Canvas();
        var ui = panel.gameObject.AddComponent<UIDO>();
        // Page/VagueMain is the background Image that Program reads, and PanelManager.pageRoot
        // finds Page.
        Pic("VagueMain", Node("Page", panel).transform);
        // Mains is PanelManager.mainRoot, where level prefabs such as Y1 are loaded, which gives
        // Program's /Canvas/Panel/Mains/Y1 paths.
        Node("Mains", panel);
        // PanelManager.UnLoadScenes destroys whatever is placed under Secondary.
        Node("Secondary", panel);
        GameObject options = Node("Options", panel);
        options.AddComponent<Y6LevelOpen>();
        // Mask2/Things holds L1 to L6, each with its own mark F1 to F6 and a ReStart button.
        Transform things = Node("Things", Node("Mask2", options.transform).transform).transform;
        for (int i = 1; i <= 6; i++)
        {
            int level = i;
            GameObject l = Button("L" + level, things, () => ui.PlayGame(level));
            // The mark starts hidden; Program reports whether F1 is shown after the evidence is
            // picked up.
            Pic("F" + level, l.transform, false);
            // ReStart: one button, two listeners, clears the level's save and starts it again.
            GameObject restart = Button("ReStart", l.transform, () => save.DeletData(level));
            // UnityEvent listeners run in the order they were added, so the level's save is
            // cleared before the level starts again.
            restart.GetComponent<Button>().onClick.AddListener(() => ui.PlayGame(level));
            // The hall opens level 5 once its joke is solved.
            l.GetComponent<Button>().interactable = level != 5;
        }
        GameObject toolBar = Node("ToolBar", panel);
        Pic("Bag", toolBar.transform);
        Node("Icons", toolBar.transform);
        // Icons starts empty, and Program lists its children as the bag's contents.
        toolBar.AddComponent<Tools>();
        // Using starts hidden. BG must stay its first child, because PanelManager.UnLoadUsingTools
        // keeps child 0 and destroys every later one.
        GameObject usingRoot = Node("Using", panel, false);
        // OpeningTool sits inside the BG button, so a click on that background calls CloseUsing.
        Pic("OpeningTool", Button("BG", usingRoot.transform, ui.CloseUsing).transform);
        // Shop, Tips and BackToMain start inactive. PanelManager still reaches them, because
        // Transform.Find finds inactive children.
        Node("Shop", panel, false);
        GameObject tips = Node("Tips", panel, false);
        Button("Close", tips.transform, ui.CloseTips);
        Button("Video", tips.transform, ui.WatchUnityAD);
        Button("TipsButton", panel, () => ui.ShowByScale(tips));
        Button("BackToMain", panel, ui.BackToMain, false);
        var gold = panel.gameObject.AddComponent<GetCreateGold>();
        // The coin button calls the GetCreateGold on the panel. The CreateGoldPanel prefab
        // registered below holds the Video button that Program clicks under Shop.
        Button("Coins", panel, gold.ShowCreateGoldPanel);
        // This is a second CountText, in the game scene; Program reads its Text after the video.
        Label("CountText", panel).gameObject.AddComponent<UIDO>();
        Button("Menu", panel, ui.BackToMenu);
        // The button's own listener does nothing; VideoButtonShow is given this Button component.
        GameObject video = Button("VideoButton", panel, () => { });
        Add<VideoButtonShow>(video, v => v.videoBtn = video.GetComponent<Button>());
        GameObject volume = Node("Volume", panel);
        volume.AddComponent<Slider>();
        volume.AddComponent<VolumeSet>();
        Node("Bag2", panel).AddComponent<Y6Bag2Init>();
        Node("BegCheck", panel).AddComponent<Y6BegToPJ>();

        // The report starts inactive. Its four Man buttons and the Joke button all call into the
        // one Y6Report, each Man number copied before capture as above.
        GameObject report = Node("Y6Report", panel, false);
        var y6Report = report.AddComponent<Y6Report>();
        Pic("BG", report.transform);
        for (int i = 1; i <= 4; i++)
        {
            int man = i;
            Button("Man" + man, report.transform, () => y6Report.Man(man));
        }
        Button("Joke", report.transform, y6Report.Joke);
    }

    /// <summary>
    /// The ads installer with its settings filled as the scene's inspector fills them: the
    /// international line-up (Unity first) is used, interstitials are not throttled.
    /// </summary>
    public static AdsInstaller AddAds(GameObject go)
    {
        var ads = go.AddComponent<AdsInstaller>();
        AdsSettings st = ads.adsSettings;
        // An in-memory Condition with purchaseKey RemoveAds. It counts as complete only when
        // PlayerPrefs holds 6 under that key.
        var removeAds = ScriptableObject.CreateInstance<Condition>();
        removeAds.purchaseKey = "RemoveAds";
        st.RemoveAdsCondition = removeAds;
        // Set reaches this field by its name, whether it is public or not.
        Set(st, "广告逻辑判断方法", AdLogicType.只使用国际版逻辑);
        // Each list is an ordered line-up of networks for one ad kind. The Chinese-version lists
        // start with Toutiao and the international ones with Unity.
        st.AdLogic_ChineseVersion.AdTypeLogic_Banner.Add(AdType.Toutiao);
        st.AdLogic_ChineseVersion.AdTypeLogic_Interstitial.AddRange(new[] { AdType.Toutiao, AdType.Mintegral });
        st.AdLogic_ChineseVersion.AdTypeLogic_RewardVideo.AddRange(new[] { AdType.Toutiao, AdType.Mintegral });
        st.AdLogic_InternationalVersion.AdTypeLogic_Banner.Add(AdType.Unity);
        st.AdLogic_InternationalVersion.AdTypeLogic_Interstitial.AddRange(new[] { AdType.Unity, AdType.Mintegral });
        st.AdLogic_InternationalVersion.AdTypeLogic_RewardVideo.AddRange(new[] { AdType.Unity, AdType.Mintegral });
        ads.unityAdSettings.AppID = "1000000";
        ads.unityAdSettings.BannerReplacement = "banner";
        ads.unityAdSettings.InterstitialReplacement = "video";
        ads.unityAdSettings.RewardVedioReplacement = "rewardedVideo";
        ToutiaoAdSettings tt = ads.toutiaoAdSettings;
        tt.AppID = "5000000";
        tt.AppName = "Escape";
        tt.ScreenRefHeight = 1080;
        // Float division gives a ratio of about 1.778, where integer 16 / 9 would give 1.
        tt.AspectRatio = 16f / 9f;
        tt.AdOrientation = ByteDance.Union.AdOrientation.Horizontal;
        tt.BannerId = "900000001";
        tt.BannerWidth = 600;
        tt.BannerHeight = 90;
        tt.InterstitialId = "900000002";
        tt.InterstitialWidth = 600;
        tt.InterstitialHeight = 400;
        tt.RewardVideoId = "900000003";
        ads.mintegralAdSettings.appId = "100001";
        ads.mintegralAdSettings.appKey = "key";
        ads.mintegralAdSettings.interstitialId = "200001";
        ads.mintegralAdSettings.rewardVideoId = "200002";
        return ads;
    }

    // ---- prefabs ----

    static void Popup(string name, Action<GameObject> setup = null)
    {
        // The factory builds a new object named after the prefab each time it runs. Y6ClickClose
        // acts on that object's own transform.
        Host.RegisterPrefab(name, () =>
        {
            GameObject go = Pic(name, null);
            Add<Y6ClickClose>(go, c => c.tr = go.transform);
            // setup is optional, and the plain popups in the loop below pass none.
            setup?.Invoke(go);
            return go;
        });
    }

    /// <summary>
    /// SceneName takes the room root's name, for example Y1 for items built under the Y1 node. The
    /// type defaults to Untagged.
    /// </summary>
    static PickUpTool Item(string name, Transform level, PickUpTool.ToolType type = PickUpTool.ToolType.Untagged)
    {
        return Add<PickUpTool>(Pic(name, level), p =>
        {
            p.type = type;
            p.SceneName = level.name;
        });
    }

    static void RegisterPrefabs()
    {
        foreach (string name in new[] { "Catch", "Lose1", "Lose2", "ChooseWrong", "BegToPJ", "BackToMenuChoose" })
        {
            Popup(name);
        }
        // The UIDO is added to the popup itself, so its Close button calls CloseMyself on that
        // popup.
        Popup("AboutMe", go => Button("Close", go.transform, go.AddComponent<UIDO>().CloseMyself));
        Host.RegisterPrefab("Em", () =>
        {
            GameObject em = Pic("Em", null);
            // Em keeps an Image but draws it fully transparent.
            em.GetComponent<Image>().color = Color.clear;
            return em;
        });
        // Prefabs under UsingThings are item views named like the items they show, such as Y1Key.
        Host.RegisterPrefab("UsingThings/Papers", () => Pic("Papers", null));
        Host.RegisterPrefab("UsingThings/Y1Key", () => Pic("Y1Key", null));
        Host.RegisterPrefab("UsingThings/Y2Map", () =>
        {
            // The map view holds both piece images, hidden.
            GameObject map = Pic("Y2Map", null);
            Pic("Y2MapPiece1", map.transform, false);
            Pic("Y2MapPiece2", map.transform, false);
            return map;
        });
        Host.RegisterPrefab("UsingThings/Y3Photo1", () =>
        {
            GameObject photo = Pic("Y3Photo1", null);
            photo.AddComponent<Y3PhotoSpeak>();
            return photo;
        });
        // Only the child names and Text labels are set up here; the buttons' own listeners are
        // empty.
        Host.RegisterPrefab("CreateGoldPanel", () =>
        {
            GameObject p = Pic("CreateGoldPanel", null);
            Label("Count", Node("Getting", p.transform).transform);
            Button("Video", p.transform, () => { });
            Label("Text", Button("PJ", p.transform, () => { }).transform);
            Button("Close", Node("Panel", p.transform).transform, () => { });
            Label("Text", Node("Explain", p.transform).transform);
            return p;
        });
        Host.RegisterPrefab("ClearDataPanel", () =>
        {
            GameObject p = Pic("ClearDataPanel", null);
            var ui = p.AddComponent<UIDO>();
            Button("Yes", p.transform, ui.ClearData);
            Button("No", p.transform, () => ui.CloseParent(0));
            return p;
        });
        Host.RegisterPrefab("JokeChoose", () =>
        {
            GameObject p = Pic("JokeChoose", null);
            var choose = p.AddComponent<Y6JokeChoose>();
            for (int i = 1; i <= 3; i++)
            {
                int joke = i;
                // Each joke button passes its own number, copied before capture.
                Button("Joke" + joke, p.transform, () => choose.JokeMan(joke));
            }
            choose.jokeCorrect = Node("JokeCorrect", p.transform, false);
            // Both outcomes share Y6JokeCorrect, but only JokeCorrect has correct set, and both
            // start hidden.
            Add<Y6JokeCorrect>(choose.jokeCorrect, j => j.correct = true);
            choose.jokeWrong = Node("JokeWrong", p.transform, false);
            choose.jokeWrong.AddComponent<Y6JokeCorrect>();
            return p;
        });
        // Level prefabs are keyed as folder/name, such as Y1/Y1, the form PanelManager.Load builds
        // from a folder and a name.
        Host.RegisterPrefab("Y1/Y1", BuildY1);
        Host.RegisterPrefab("Y2/Y2", BuildY2);
        Host.RegisterPrefab("Y3/Y3", BuildY3);
        Host.RegisterPrefab("Y4/Y4", BuildY4);
        Host.RegisterPrefab("Y5/Y5", BuildY5);
        Host.RegisterPrefab("Y6/Y6", BuildY6);
    }

    /// <summary>
    /// Room 1: a key opens the door; the evidence; a picture lock with a switch button.
    /// </summary>
    static GameObject BuildY1()
    {
        // Items, the door's Put and the lock use the root's name, Y1, as SceneName, and Program's
        // Mains/Y1 paths expect it.
        GameObject y1 = Node("Y1", null);
        Transform t = y1.transform;
        Pic("BG", t);
        Item("Y1Key", t, PickUpTool.ToolType.CanOpen);
        Item("Y1EvidenceMP3", t, PickUpTool.ToolType.Evidence);
        GameObject door = Pic("Door", t);
        GameObject doorOpen = Pic("DoorOpen", t, false);
        Add<Put>(door, p =>
        {
            // UsingName must equal the key item's name, Y1Key. The door then shows DoorOpen and
            // hides itself, which Program checks.
            p.UsingName = "Y1Key";
            p.SceneName = "Y1";
            p.ShowTars.Add(doorOpen);
            p.HideTars.Add(door);
        });
        GameObject safe = Node("Safe", t);
        GameObject safeOpen = Pic("SafeOpen", t, false);
        Add<PictureKeyDoor>(safe, d =>
        {
            d.changeTars.Add(Pic("Picture1", safe.transform));
            d.changeTars.Add(Pic("Picture2", safe.transform));
            // There is one start index per picture, in changeTars order, followed by four sprites
            // at indices 0 to 3.
            d.picStartNums.AddRange(new[] { 0, 0 });
            for (int i = 0; i < 4; i++)
            {
                d.pictures.Add(Resources.Load<Sprite>("Y1/Picture" + i));
            }
            d.CorrectKey = "21";
            d.btnSwitch = Pic("Switch", safe.transform);
            d.SceneName = "Y1";
            d.OpenTars.Add(safeOpen);
            // PathsCloseTars takes a path string, not an object.
            d.PathsCloseTars.Add("Safe");
        });
        return y1;
    }

    /// <summary>
    /// Room 2: the pencil writes on the paper (after the ruler, the other word); a picture lock
    /// without a switch sends the fan key out; two map pieces combine.
    /// </summary>
    static GameObject BuildY2()
    {
        GameObject y2 = Node("Y2", null);
        Transform t = y2.transform;
        Item("Y2Pencil", t);
        Item("Y2Ruler", t);
        // Both pieces name the same combined item, Y2Map, which is also the UsingThings prefab
        // holding the two pieces.
        Item("Y2MapPiece1", t, PickUpTool.ToolType.CanOpen).combineName = "Y2Map";
        Item("Y2MapPiece2", t, PickUpTool.ToolType.CanOpen).combineName = "Y2Map";
        GameObject ruler = Pic("RulerPlace", t);
        GameObject rulerPlaced = Pic("RulerPlaced", t, false);
        Add<Put>(ruler, p =>
        {
            p.UsingName = "Y2Ruler";
            // Placing the ruler records step Y2RulerUsed, which the lock below lists in
            // Steps_Need.
            p.Step_Add = "Y2RulerUsed";
            p.ShowTars.Add(rulerPlaced);
        });
        GameObject paper = Pic("Paper", t);
        Add<Y2Writing>(paper, w =>
        {
            // The pencil and the two words start hidden.
            w.pencil = Pic("Pencil", t, false).transform;
            w.word40 = Pic("Word40", t, false).transform;
            w.word41 = Pic("Word41", t, false).transform;
        });
        GameObject fan = Pic("Y2KeyFan", t, false);
        // The fan key starts hidden, is among the lock's OpenTars, and gets FanTarget as tarPos.
        Add<Y2FanKeyCorrectOut>(fan, f => f.tarPos = Pic("FanTarget", t).transform);
        GameObject lockRoot = Node("Lock", t);
        Add<PictureKeyDoor>(lockRoot, d =>
        {
            d.changeTars.Add(Pic("Picture1", lockRoot.transform));
            d.picStartNums.Add(0);
            for (int i = 0; i < 3; i++)
            {
                d.pictures.Add(Resources.Load<Sprite>("Y2/Picture" + i));
            }
            // A single picture with three sprites and no switch button.
            d.CorrectKey = "2";
            d.Steps_Need.Add("Y2RulerUsed");
            d.OpenTars.Add(fan);
        });
        return y2;
    }

    /// <summary>Room 3: the drawer takes the key, the bone or the money; the photo speaks.</summary>
    static GameObject BuildY3()
    {
        GameObject y3 = Node("Y3", null);
        Transform t = y3.transform;
        Item("Y3FaMa", t);
        Item("Y3Photo1", t, PickUpTool.ToolType.Evidence);
        Item("Y3DogDaliyPaper", t, PickUpTool.ToolType.Evidence);
        Pic("Y3DrawerOutUp", t, false);
        Pic("Y3DrawerOutDown", t, false);
        GameObject drawer = Pic("Y3Drawer", t);
        // The drawer's five parts are built as its own children.
        Add<Y3DrawerPut>(drawer, d =>
        {
            d.up = Pic("Up", drawer.transform);
            d.down = Pic("Down", drawer.transform);
            d.keyIn = Pic("KeyIn", drawer.transform);
            d.boneIn = Pic("BoneIn", drawer.transform);
            d.head = Pic("Head", drawer.transform);
        });
        return y3;
    }

    /// <summary>Room 4: the cat, two mouse holes, the broken thing and the dog net.</summary>
    static GameObject BuildY4()
    {
        GameObject y4 = Node("Y4", null);
        Transform t = y4.transform;
        Item("Y4ToyCat", t);
        Item("Y4CatBall", t);
        Item("Y4DogNet", t, PickUpTool.ToolType.Evidence);
        Pic("Y4Num39PaperClick", Node("Loads", t).transform, false);
        Pic("Y4FalseNum39", t, false);
        Pic("Y4Num39", t);
        GameObject cat = Pic("Y4Cat", t);
        cat.AddComponent<Animator>();
        GameObject mouse = Pic("Y4Mouse", t);
        mouse.AddComponent<Animator>();
        GameObject paper = Pic("Y4MousePaper", mouse.transform);
        var holes = new List<Transform>();
        for (int i = 1; i <= 2; i++)
        {
            GameObject hole = Pic("Y4CatHoleClick" + i, t);
            // The holes sit at x 100 and x 200. Each gets its own hidden toy and ball objects but
            // shares the cat, the mouse and the paper.
            hole.transform.localPosition = new Vector3(100 * i, 0, 0);
            hole.AddComponent<Animator>();
            GameObject toy = Pic("Y4ToyCatIn" + i, t, false);
            GameObject ball = Pic("Y4BallIn" + i, t, false);
            Add<Y4MouseHole>(hole, h =>
            {
                h.toyCat = toy;
                h.ball = ball;
                h.realCat = cat;
                h.mouse = mouse;
                h.paper = paper;
            });
            holes.Add(hole.transform);
        }
        Add<Y4CatSave>(cat, c =>
        {
            // holes[0] is Y4CatHoleClick1 and holes[1] is Y4CatHoleClick2, in the order the loop
            // added them.
            c.hole1 = holes[0];
            c.hole2 = holes[1];
        });
        Add<Y4BrokenClick>(Pic("Y4Broken", t), b =>
        {
            b.usingName = "Y4ToyCat";
            // diaIndexs and orders pair up by index. Here the line is broken, a Language.Dialogue
            // key, said by speaker 0, the player in Language.Speaker.
            b.diaIndexs.Add("broken");
            b.orders.Add(0);
        });
        return y4;
    }

    /// <summary>
    /// Room 5: the lamp switch; with the hand lamp taken, a click on the thief wins and closes the room.
    /// </summary>
    static GameObject BuildY5()
    {
        GameObject y5 = Node("Y5", null);
        Transform t = y5.transform;
        // Taking the hand lamp records step Y5HandLamp.
        Item("Y5HandLampItem", t).Step_Add = "Y5HandLamp";
        GameObject night = Pic("Y5Night", t);
        GameObject lamp = Pic("Y5HandLamp", t);
        GameObject lampSwitch = Pic("Y5Switch", t);
        Add<Y5ClickSwitchLamp>(lampSwitch, s =>
        {
            s.nightBG = night;
            s.handLamp = lamp;
        });
        GameObject thief = Pic("Y5Thief", t);
        GameObject win = Node("Y5Win", t, false);
        Add<Y5CloseScenes>(win, w => w.close = thief);
        // This Put names no UsingName but needs step Y5HandLamp. It shows Y5Win, whose
        // Y5CloseScenes has the thief as close.
        Add<Put>(thief, p =>
        {
            p.Step_Need.Add("Y5HandLamp");
            p.ShowTars.Add(win);
        });
        return y5;
    }

    /// <summary>The hall: the officer, the suspects, the big mask and the report's evidence.</summary>
    static GameObject BuildY6()
    {
        GameObject y6 = Node("Y6", null);
        Transform t = y6.transform;
        Item("Y6Information", t, PickUpTool.ToolType.Evidence);
        Item("Y6NoteBook", t, PickUpTool.ToolType.CanOpen).Step_Add = "Y6NoteBookOpen";
        Item("Y6Flower", t).Step_Add = "Y6FlowerBlack";
        Pic("Y6BigMask", t).AddComponent<Y6HideMask>();
        GameObject copMask = Pic("Y6CopMask", t);
        Add<Y6CopShowOrNot>(Node("CopCheck", t), c => c.copMask = copMask);
        // checkLevels lists levels 1 to 4.
        Add<Y6LevelPassManager>(Pic("Y6Suspects", t), p => p.checkLevels = new[] { 1, 2, 3, 4 });
        GameObject copDia = Pic("CopDia", t, false);
        // The officer's Label, carrying a Y6SpeakDia, sits inside the hidden CopDia.
        Label("CopT", copDia.transform).gameObject.AddComponent<Y6SpeakDia>();
        Add<Y6ShowReport>(Pic("Y6Cop", t), r =>
        {
            r.open = Pic("Y6Card", t, false);
            r.copDia = copDia;
        });
        GameObject outside = Pic("Y6Outside", t, false);
        Add<Y6ComeOpen>(Pic("Y6Door", t), d => d.open = outside);
        GameObject bubble = Pic("Bubble", t, false);
        Label("WhatT", bubble.transform).gameObject.AddComponent<Y6SpeakDia>();
        Add<Y6PersonSpeak>(Pic("Y6Person", t), p => p.showGo = bubble);
        GameObject welcome = Pic("Y6Welcome", t, false);
        // Y6ShowOnlyOnce is given the hidden Welcome object.
        Add<Y6ShowOnlyOnce>(Node("Once", t), o => o.go = welcome);
        return y6;
    }
}
