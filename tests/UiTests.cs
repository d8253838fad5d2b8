/*
 * Checks shared UI behaviour over a running level or the menu: hand-built and item dialogues, the
 * coin shop and its rewards, UIDO actions, volume sliders and the EachSecondsDo idle callbacks.
 * Results are read from the scene tree, PlayerPrefs, SaveBuy's purchase list and Host.Record, the
 * host's log of calls such as ad shows, URL opens, one-shot sounds and animator plays. Where the
 * frame count matters, Host.Run is given an explicit 0.1 s step.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 7 to 11: dialogues, coins, the UI actions, sound and volume, idle timers.</summary>
public class UiTests
{
    /// <summary>
    /// Each test gets a new instance, so each test starts under en-US and the English texts apply.
    /// </summary>
    public UiTests()
    {
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
    }

    [Fact]
    public void ViewingThePhotoStartsItsDialogue()
    {
        // Viewing the photo starts its dialogue but saves nothing, so the level's openPath stays
        // empty.
        Play.Level(3);
        Play.Pick("Y3Photo1");
        Play.Select("Y3Photo1");
        Host.Run(0.1f);
        Assert.Equal("Me:\nThe person in this photo looks familiar...", Play.DialogueText());
        Play.EndDialogue();
        Assert.Null(Play.Dialogue());
        Assert.Null(Play.Find("Em(Clone)/DialogueText"));
        Assert.Empty(Play.Record(3).openPath);
        Play.NoErrors();
    }

    [Fact]
    public void ADialogueClosesAndOpensItsObjectsAndSavesThemUnlessTold()
    {
        Play.Level(1);
        // Builds a dialogue by hand: lines joke1 and joke2 in order 0, 1, closing Door and opening
        // DoorOpen. DoorOpen is found through the root because it is inactive and GameObject.Find
        // would miss it.
        var em = Object.Instantiate(Resources.Load<GameObject>("Em"), PanelManager.GetInstance().panel, false);
        var dialogue = em.AddComponent<ClickToShowDialogue>();
        dialogue.dialogueIndexes.AddRange(new[] { "joke1", "joke2" });
        dialogue.order.AddRange(new[] { 0, 1 });
        dialogue.close = Play.Find("Mains/Y1/Door");
        dialogue.open = PanelManager.mainRoot.Find("Y1/DoorOpen").gameObject;
        Host.Run(0.1f);
        // No text is shown before the first click; clicking the text object moves to the next
        // line, and clicking after the last line ends the dialogue.
        Assert.Null(Play.Dialogue().transform.Find("DialogueText"));
        Play.Click(em);
        Host.Frame();
        Assert.Equal("Me:\nLet me tell you a joke.", Play.DialogueText());
        Play.Click(em.transform.Find("DialogueText").gameObject);
        Assert.Equal("Police:\nGo on, make it a funny one.", Play.DialogueText());
        Play.Click(em);
        // Ending the dialogue swaps the doors, saves both paths and removes the component.
        Assert.Null(Play.Find("Mains/Y1/Door"));
        Assert.NotNull(Play.Find("Mains/Y1/DoorOpen"));
        Assert.Contains("Mains/Y1/Door", Play.Record(1).deletePath);
        Assert.Contains("Mains/Y1/DoorOpen", Play.Record(1).openPath);
        Assert.Null(em.GetComponent<ClickToShowDialogue>());
    }

    [Fact]
    public void WatchingAVideoOnTheCoinPanelEarnsThreeCoins()
    {
        Play.Level(1);
        Play.Click("Coins");
        Host.Run(1);
        // Both texts are read after the panel has had 1 s to open.
        Assert.Equal("Watch a video and get 3 coins", Play.Get<Text>("Shop/CreateGoldPanel/Explain/Text").text);
        Assert.Equal("3", Play.Get<Text>("Shop/CreateGoldPanel/Getting/Count").text);
        // A watched video adds 3 coins, updates the counter to X3 and logs the rewarded ad.
        Play.Click("Shop/CreateGoldPanel/Video");
        Host.Run(0.2f);
        Assert.Equal(3, PlayerPrefs.GetInt("Counts"));
        Assert.Equal("X3", Play.Get<Text>("CountText").text);
        Assert.Contains("UnityAds show rewardedVideo", Host.Record);
        Play.Click("Shop/CreateGoldPanel/Panel/Close");
        Host.Run(0.6f);
        Assert.Null(Play.Find("Shop"));
        Play.NoErrors();
    }

    [Fact]
    public void RatingEarnsFiveCoinsOnlyWithTheSwitchOnAndOnlyOnce()
    {
        Play.Level(1);
        Play.Click("Coins");
        Assert.Equal("Rate us and get 5 coins", Play.Get<Text>("Shop/CreateGoldPanel/PJ/Text").text);
        // With the switch on, rating pays 5, saves HavePJ as a purchase, opens the store and drops
        // the PJ button one frame later.
        Play.Click("Shop/CreateGoldPanel/PJ");
        Assert.Equal(5, PlayerPrefs.GetInt("Counts"));
        Assert.Equal(6, PlayerPrefs.GetInt("HavePJ"));
        Assert.Equal(new[] { "HavePJ" }, SaveBuy.instance.GetBuys());
        Assert.Contains(Host.Record, r => r.StartsWith("OpenURL itms-apps://"));
        Host.Frame();
        Assert.Null(PanelManager.GetInstance().shopRoot.Find("CreateGoldPanel/PJ"));

        Play.Level(1);
        // The static switch is turned off after the level loads; rating then shows a plain
        // request, pays nothing and only sets PJ.
        PJSwitch.switchOpen = false;
        Play.Click("Coins");
        Assert.Equal("If you like the game, please rate it", Play.Get<Text>("Shop/CreateGoldPanel/PJ/Text").text);
        Play.Click("Shop/CreateGoldPanel/PJ");
        Assert.Equal(0, PlayerPrefs.GetInt("Counts"));
        Assert.Equal(6, PlayerPrefs.GetInt("PJ"));
    }

    [Fact]
    public void TheVideoButtonHidesAndComesBackAndPays()
    {
        Play.Level(1);
        // The disabled button is expected to be enabled again within 1.1 s at 0.1 s steps.
        Play.Get<Button>("VideoButton").interactable = false;
        Host.Run(1.1f, 0.1f);
        Assert.True(Play.Get<Button>("VideoButton").interactable);
        Play.Click("VideoButton");
        Host.Run(0.2f);
        Assert.Equal(3, PlayerPrefs.GetInt("Counts"));
        // After paying, the button is gone 59 s later and back within a further 60 s, at local y
        // 0.
        Host.Run(59, 0.1f);
        Assert.Null(Play.Find("VideoButton"));
        Host.Run(60, 0.1f);
        Assert.NotNull(Play.Find("VideoButton"));
        Assert.Equal(0, Play.Find("VideoButton").transform.localPosition.y, 3);

        // The tips panel's video pays too: 3 plus 3 gives 6.
        Play.Click("TipsButton");
        Play.Click("Tips/Video");
        Host.Run(0.2f);
        Assert.Equal(6, PlayerPrefs.GetInt("Counts"));
    }

    [Fact]
    public void ClearDataFromItsConfirmPanelKeepsPurchases()
    {
        Play.Menu();
        // Rate is clicked first, and HavePJ is expected to survive every clear below.
        Play.Click("Rate");
        PlayerPrefs.SetInt("Counts", 9);
        Play.Click("Clear");
        Play.Click("ClearDataPanel(Clone)/No");
        // After No, a second Clear must leave exactly one confirm panel, and it must be active.
        Play.Click("Clear");
        Assert.Single(Play.Find("/Canvas/Panel").transform.Cast<Transform>(), t => t.name.StartsWith("ClearDataPanel"));
        Assert.True(Play.Find("ClearDataPanel(Clone)").activeSelf);
        // Yes wipes the coins, keeps the purchase and returns to scene 0, the index Host.Boot(0)
        // starts the menu in; a second clear still keeps it.
        Play.Click("ClearDataPanel(Clone)/Yes");
        Assert.Equal(0, PlayerPrefs.GetInt("Counts"));
        Assert.Equal(6, PlayerPrefs.GetInt("HavePJ"));
        Assert.Equal(0, SceneManagerIndex());
        Play.Click("Clear");
        Play.Click("ClearDataPanel(Clone)/Yes");
        Assert.Equal(6, PlayerPrefs.GetInt("HavePJ"));

        Play.Level(1);
        // Calls ClearData directly on the panel's UIDO after saving the purchase through SaveBuy,
        // and expects the same outcome one frame later.
        PlayerPrefs.SetInt("HavePJ", 6);
        SaveBuy.instance.Save("HavePJ");
        Play.Find("/Canvas/Panel").GetComponent<UIDO>().ClearData();
        Host.Frame();
        Assert.Equal(0, SceneManagerIndex());
        Assert.Equal(6, PlayerPrefs.GetInt("HavePJ"));
    }

    static int SceneManagerIndex()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;
    }

    [Fact]
    public void TheMenuAndUiActionsOfUido()
    {
        Play.Menu();
        Play.Click("More");
        Assert.Contains(Host.Record, r => r.StartsWith("OpenURL https://itunes.apple.com/cn/developer/"));
        Play.Click("About");
        Assert.NotNull(Play.Find("AboutMe(Clone)"));
        Play.Click("AboutMe(Clone)/Close");
        Assert.Null(Play.Find("AboutMe(Clone)"));

        Play.Level(1);
        var ui = Play.Get<UIDO>("/Canvas/Panel");
        Play.Click("TipsButton");
        Assert.True(Play.Click("Tips/Close"));
        Assert.Null(Play.Find("Tips"));

        Transform sub = Scenes.Node("Y1Closet", Play.Find("Secondary").transform).transform;
        PanelManager.GetInstance().BackToMain.SetActive(true);
        // The close-up starts at scale zero; clicking BackToMain while it grows keeps it open.
        ui.ShowByScale(sub.gameObject);
        Assert.Equal(Vector3.zero, sub.localScale);
        Play.Click("BackToMain");
        Assert.NotNull(Play.Find("Secondary/Y1Closet"));
        Host.Run(0.7f);
        Assert.Equal(Vector3.one, sub.localScale);
        // Once at full scale, BackToMain closes the close-up, hides itself and plays the Back
        // sound.
        Play.Click("BackToMain");
        Assert.Null(Play.Find("Secondary/Y1Closet"));
        Assert.Null(Play.Find("BackToMain"));
        Assert.Contains("PlayOneShot Sounds/Back", Host.Record);

        var leaf = Scenes.Node("Leaf", Scenes.Node("Box", sub).transform).AddComponent<UIDO>();
        // CloseParent(1) is expected to deactivate the parent, while CloseParent(7) leaves the
        // leaf itself active.
        leaf.CloseParent(1);
        Assert.False(leaf.transform.parent.gameObject.activeSelf);
        leaf.CloseParent(7);
        Assert.True(leaf.gameObject.activeSelf);

        Play.Click("Menu");
        Assert.Equal(0, SceneManagerIndex());
        Play.NoErrors();
    }

    [Fact]
    public void TheVolumeSliderSetsTheEffectsSource()
    {
        Play.Level(1);
        Host.Run(0.6f);
        // The Volume slider drives only SoundsManager.audiosource; the manager's other AudioSource
        // stays at 1 until a second VolumeSet with game1BG0 = 1 controls it.
        Play.Get<Slider>("Volume").value = 0.3f;
        Assert.Equal(0.3f, SoundsManager.instance.audiosource.volume);
        Assert.Equal(1f, SoundsManager.instance.GetComponent<AudioSource>().volume);

        var other = Scenes.Node("Music", Play.Find("/Canvas/Panel").transform);
        other.AddComponent<Slider>();
        Scenes.Add<VolumeSet>(other, v => v.game1BG0 = 1);
        Host.Run(0.6f);
        other.GetComponent<Slider>().value = 0.5f;
        Assert.Equal(0.5f, SoundsManager.instance.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void IdleTimersFireAfterThreeAndFiveSecondsWithoutInput()
    {
        int threes = 0, fives = 0;
        // The callbacks are swapped for counters. The click at 2.5 s comes before 3 s, so it
        // restarts the count: three fires once by 3.2 s, five by 5.4 s, and three again by 6.4 s.
        EachSecondsDo.DoSeconds3 = () => threes++;
        EachSecondsDo.DoSeconds5 = () => fives++;
        Play.Level(1);
        Host.Run(2.5f);
        Play.Click("Coins");
        Host.Run(2.9f);
        Assert.Equal(0, threes);
        Host.Run(0.3f);
        Assert.Equal(1, threes);
        Assert.Equal(0, fives);
        Host.Run(2.2f);
        Assert.Equal(1, fives);
        Assert.Equal(1, threes);
        Host.Run(1f);
        Assert.Equal(2, threes);
    }
}
