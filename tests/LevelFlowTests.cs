/*
 * Plays the game's levels end to end through the Play helpers. Play.Level starts a level; Pick,
 * Select and Click act on objects by their scene paths; checks after Play.Again show which
 * progress comes back when a level is started again. Results are read from the live hierarchy,
 * from the level's save record through Play.Record, from the shared evidence list in GameSave and
 * PlayerPrefs, and from Host.Record for sounds. Fades and delays need game time, so the Host.Run
 * waits are part of what each test checks. Tests that change a component's fields do so after the
 * level loads and before the click that uses them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 1 to 6: start a level, save and restore, pick up, view, use, picture lock.</summary>
public class LevelFlowTests
{
    [Fact]
    public void StartLevelFromTheMenu()
    {
        // Level 1 shows the Y1 background on the vague page and asks the ad system for an
        // interstitial on the way in.
        Play.Level(1);
        Assert.Equal(1, GameStart.level);
        Assert.NotNull(Play.Find("Mains/Y1/Door"));
        Assert.Equal("VagueMain/Y1", Play.Get<Image>("Page/VagueMain").sprite.name);
        Assert.Contains("Ads:------------------show_interstitial------------------", Host.Logs);
        Play.NoErrors();
    }

    [Fact]
    public void ProgressComesBackAndRestartClearsIt()
    {
        Play.Level(1);
        Play.Pick("Y1Key");
        Play.Pick("Y1EvidenceMP3");
        Play.Again(1);
        Assert.Null(Play.Find("Mains/Y1/Y1Key"));
        // The bag comes back in pickup order, so the icon list reads key first, then MP3.
        Assert.Equal("Y1Key,Y1EvidenceMP3", Play.Icons());
        Assert.True(Steps.CheckStep("Y1Key"));

        // Restart clears the scene, the bag and the steps, but the MP3 stays in the evidence list,
        // which is kept apart from the level's own record.
        Assert.True(Play.Click("Options/Mask2/Things/L1/ReStart"));
        Host.Run(0.2f);
        Assert.Equal(1, GameStart.level);
        Assert.NotNull(Play.Find("Mains/Y1/Y1Key"));
        Assert.Equal(string.Empty, Play.Icons());
        Assert.False(Steps.CheckStep("Y1Key"));
        Assert.Equal(new[] { "Y1EvidenceMP3" }, GameSave.instance.df.evidences);
        Play.NoErrors();
    }

    [Fact]
    public void EvidenceIsSharedAcrossLevelsWhileTheRestStaysPerLevel()
    {
        Play.Level(1);
        Play.Pick("Y1EvidenceMP3");
        // Picking the MP3 shows the F1 entry in the options panel.
        Assert.True(Play.Find("Options/Mask2/Things/L1/F1").activeSelf);
        Play.Again(4, () => PlayerPrefs.SetInt("Y4Cat", 2));
        Assert.Equal(new[] { "Y1EvidenceMP3" }, GameSave.instance.df.evidences);
        // Level 4 has no saved record yet, so its deletePath is null, while the evidence picked in
        // level 1 is already listed.
        Assert.Null(GameSave.instance.df.deletePath);
        Play.Pick("Y4DogNet");

        Play.Click("Options/Mask2/Things/L4/ReStart");
        Host.Run(0.2f);
        // Restart sets the level's own pref Y4Cat back to 0 and puts Y4DogNet back in the scene,
        // yet the Evidences pref still lists it: evidence outlives a level restart.
        Assert.Equal(0, PlayerPrefs.GetInt("Y4Cat"));
        Assert.NotNull(Play.Find("Mains/Y4/Y4DogNet"));
        Assert.Contains("Y4DogNet", JsonUtility.FromJson<DataForSave>(PlayerPrefs.GetString("Evidences")).evidences);
    }

    [Fact]
    public void ADeletedPathIsNeverReopened()
    {
        Play.Level(1, () => PlayerPrefs.SetString("Y1", JsonUtility.ToJson(new DataForSave
        {
            openPath = new[] { "Mains/Y1/DoorOpen", "Mains/Y1/SafeOpen" },
            deletePath = new[] { "Mains/Y1/SafeOpen" }
        })));
        // When a path is both opened and deleted in the save, deletion wins: SafeOpen is absent
        // through both Play.Find and mainRoot.
        Assert.NotNull(Play.Find("Mains/Y1/DoorOpen"));
        Assert.Null(Play.Find("Mains/Y1/SafeOpen"));
        Assert.Null(PanelManager.mainRoot.Find("Y1/SafeOpen"));
    }

    [Fact]
    public void EntirePathStopsBelowThePanel()
    {
        Play.Level(1);
        // The path starts at Mains and goes no higher. Asking for Mains itself with an empty
        // second argument gives the empty string.
        Assert.Equal("Mains/Y1/Door", GameSave.GetEntirePath(Play.Find("Mains/Y1/Door").transform));
        Assert.Equal(string.Empty, GameSave.GetEntirePath(Play.Find("Mains").transform, string.Empty));
    }

    [Fact]
    public void PickUpAnItemIntoTheBag()
    {
        Play.Level(1);
        Assert.True(Play.Click("Mains/Y1/Y1Key"));
        // Picking up takes time, so the checks wait 1.5 s.
        Host.Run(1.5f);
        Assert.Null(PanelManager.mainRoot.Find("Y1/Y1Key"));
        Transform icon = Tools.ToolRoot.Find("Y1Key");
        // The bag icon carries the CanOpen tag and the Tools sprite of the same name.
        Assert.Equal("CanOpen", icon.tag);
        Assert.Equal("Tools/Y1Key", icon.GetComponent<Image>().sprite.name);
        Assert.Contains("Mains/Y1/Y1Key", Play.Record(1).deletePath);
        Assert.Equal(new[] { "Y1Key" }, Play.Record(1).toolsHaving);
        Assert.Contains("PlayOneShot Sounds/Pick", Host.Record);
        Play.NoErrors();
    }

    [Fact]
    public void PickUpGatesOnStepsAndTheHeldTool()
    {
        Play.Level(1);
        var key = Play.Get<PickUpTool>("Mains/Y1/Y1Key");
        // With an unmet step the click does nothing.
        key.Step_Need.Add("Y1Opened");
        Play.Click("Mains/Y1/Y1Key");
        key.Step_Need.Clear();
        // With a held tool required and none selected, the click also does nothing. Both failures
        // leave the key in place and the bag empty after 1.5 s.
        key.usingName = "Y1EvidenceMP3";
        Play.Click("Mains/Y1/Y1Key");
        Host.Run(1.5f);
        Assert.NotNull(Play.Find("Mains/Y1/Y1Key"));
        Assert.Equal(string.Empty, Play.Icons());

        Play.Pick("Y1EvidenceMP3");
        Play.Select("Y1EvidenceMP3");
        // Once the MP3 is picked and selected as the held tool, the key can be picked.
        Play.Pick("Y1Key");
        Assert.Null(Play.Find("Mains/Y1/Y1Key"));
    }

    [Fact]
    public void AutoPickupOnlyByItsTimer()
    {
        Play.Menu();
        var prefab = (GameObject)Resources.Load("Y1/Y1");
        // The loaded prefab is changed before Level1 is clicked, so the level's copy starts with
        // autoPickup on.
        prefab.transform.Find("Y1Key").GetComponent<PickUpTool>().autoPickup = true;
        Play.Click("Level1");
        // A click on an auto-pickup item does nothing; after 2 s its timer has put it in the bag.
        Assert.False(Play.Click("Mains/Y1/Y1Key"));
        Host.Run(2f);
        Assert.Equal("Y1Key", Play.Icons());
    }

    [Fact]
    public void PickUpRemovesItsSceneCopyByNameOrPath()
    {
        Play.Level(1);
        // With Path set, the pickup removes the named scene object instead of its own, and the
        // save records that path.
        Play.Get<PickUpTool>("Mains/Y1/Y1EvidenceMP3").Path = "Door";
        Play.Pick("Y1EvidenceMP3");
        Assert.Null(Play.Find("Mains/Y1/Door"));
        Assert.Contains("Mains/Y1/Door", Play.Record(1).deletePath);
        // Without Path, the key removes and records its own path.
        Play.Pick("Y1Key");
        Assert.Contains("Mains/Y1/Y1Key", Play.Record(1).deletePath);
    }

    [Fact]
    public void TheLastItemOfItsContainerSpendsTheHeldToolAndClosesItsView()
    {
        Play.Level(1);
        Play.Pick("Y1Key");
        Play.Select("Y1Key");
        Host.Run(0.7f);
        var mp3 = Play.Get<PickUpTool>("Mains/Y1/Y1EvidenceMP3");
        mp3.DestoryToolName = "Y1Key";
        mp3.CloseUsing = true;
        // closeUsingCount comes from Y1's live child count less one, so this pickup reaches it.
        // The key named by DestoryToolName is spent from the bag and the Using view closes.
        mp3.closeUsingCount = PanelManager.mainRoot.Find("Y1").childCount - 1;
        Play.Pick("Y1EvidenceMP3");
        Assert.Equal("Y1EvidenceMP3", Play.Icons());
        Assert.Null(Play.Find("Using"));
        Play.NoErrors();
    }

    [Fact]
    public void SelectAnItemAndViewIt()
    {
        Play.Level(1);
        Play.Pick("Y1Key");
        Play.Select("Y1Key");
        Assert.Equal("Y1Key", Tools.GetUsingName());
        Assert.True(Play.Find("Using").activeSelf);
        Assert.NotNull(Play.Find("Using/Y1Key"));
        // While an item is held its icon is white.
        Assert.Equal(Color.white, Tools.ToolRoot.Find("Y1Key").GetComponent<Image>().color);

        // A background click right after the view opens leaves it open. After 0.7 s the same click
        // closes it, clears the held tool and dims the icon to unUsingColor.
        Play.Click("Using/BG");
        Assert.True(Play.Find("Using").activeSelf);
        Host.Run(0.7f);
        Play.Click("Using/BG");
        Host.Frame();
        Assert.Null(Play.Find("Using"));
        Assert.Equal(string.Empty, Tools.GetUsingName());
        Assert.Equal(Tools.unUsingColor, Tools.ToolRoot.Find("Y1Key").GetComponent<Image>().color);
        Play.NoErrors();
    }

    [Fact]
    public void SecondClickDeselectsAndPapersShowWithoutAView()
    {
        Play.Level(1);
        Play.Pick("Y1EvidenceMP3");
        Play.Select("Y1EvidenceMP3");
        // The papers view may be a clone or a scene object, so both names are tried.
        var papers = Play.Find("Using/Papers(Clone)") ?? Play.Find("Using/Papers");
        Assert.Equal("Tools/Y1EvidenceMP3", papers.GetComponent<Image>().sprite.name);
        // Selecting the held item a second time deselects it without opening any view.
        Play.Select("Y1EvidenceMP3");
        Host.Frame();
        Assert.Null(Tools.usingTool);
        Assert.False(PanelManager.GetInstance().usingRoot.gameObject.activeSelf);
    }

    [Fact]
    public void CombinedPiecesOpenTheirPanelAndReopenIt()
    {
        Play.Level(2);
        Play.Pick("Y2MapPiece1");
        Play.Pick("Y2MapPiece2");
        Play.Select("Y2MapPiece1");
        Host.Run(0.7f);
        Assert.True(Play.Find("Using/Y2Map/Y2MapPiece1").activeSelf);
        // Only the selected piece shows in the combined panel, even with both pieces in the bag.
        Assert.False(PanelManager.GetInstance().usingRoot.Find("Y2Map/Y2MapPiece2").gameObject.activeSelf);

        // The other piece, then this one again in the same frame, while the panel is still there.
        Host.Click(Play.Find("ToolBar/Icons/Y2MapPiece2"));
        Play.Click("ToolBar/Icons/Y2MapPiece1");
        Host.Run(0.7f);
        Assert.Equal("Y2MapPiece1", Tools.GetUsingName());
        // Assert.Single checks that the quick reopen makes no second Y2Map.
        Assert.Single(PanelManager.GetInstance().usingRoot.Cast<Transform>(), t => t.name == "Y2Map");
        Assert.True(Play.Find("Using").activeSelf);
        Play.NoErrors();
    }

    [Fact]
    public void UseTheHeldToolOnATarget()
    {
        Play.Level(1);
        Play.Pick("Y1Key");
        Play.Select("Y1Key");
        Play.Click("Mains/Y1/Door");
        // The door swap takes time, so the checks wait 2.5 s. The key is spent, DoorOpen is saved
        // as opened and Door as deleted.
        Host.Run(2.5f);
        Assert.NotNull(Play.Find("Mains/Y1/DoorOpen"));
        Assert.Null(PanelManager.mainRoot.Find("Y1/Door"));
        Assert.Equal(string.Empty, Play.Icons());
        Assert.Contains("Mains/Y1/DoorOpen", Play.Record(1).openPath);
        Assert.Contains("Mains/Y1/Door", Play.Record(1).deletePath);
        Play.NoErrors();
    }

    [Fact]
    public void TheWrongToolOnATargetChangesNothing()
    {
        Play.Level(1);
        Play.Pick("Y1EvidenceMP3");
        Play.Select("Y1EvidenceMP3");
        Play.Click("Mains/Y1/Door");
        Host.Run(2.5f);
        // The wrong tool leaves the door clickable, opens nothing, keeps the tool and saves no
        // opened path.
        Assert.True(Play.Get<Image>("Mains/Y1/Door").raycastTarget);
        Assert.Null(Play.Find("Mains/Y1/DoorOpen"));
        Assert.Equal("Y1EvidenceMP3", Play.Icons());
        Assert.Empty(Play.Record(1).openPath);
    }

    [Fact]
    public void PutRulesForRepeatsUsesAndDisappearing()
    {
        Play.Level(1);
        var put = Play.Get<Put>("Mains/Y1/Door");
        put.onlyOnce = false;
        put.WillDisappear = true;
        put.HideTars.Clear();
        Play.Pick("Y1Key");
        // Two uses: this use leaves the key in the bag with one use left.
        Tools.ToolRoot.Find("Y1Key").GetComponent<ClickOnTools>().SetUseTimes(2);
        put.FinalOpenInScenePath = "SafeOpen";
        put.FinalCloseInScenePath = "Safe";
        Play.Select("Y1Key");
        Play.Click("Mains/Y1/Door");
        // The final open and close paths act at the click itself, with no wait. Because onlyOnce
        // is off, the door stays clickable.
        Assert.NotNull(Play.Find("Mains/Y1/SafeOpen"));
        Assert.Null(PanelManager.mainRoot.Find("Y1/Safe"));
        Assert.True(Play.Get<Image>("Mains/Y1/Door").raycastTarget);
        Assert.Equal("Y1Key", Play.Icons());
        Assert.Equal(1, Tools.ToolRoot.Find("Y1Key").GetComponent<ClickOnTools>().useTimes);
        Host.Run(2.5f);
        // Even after 2.5 s DoorOpen never appears, and SafeOpen is the only opened path saved.
        Assert.Null(PanelManager.mainRoot.Find("Y1/DoorOpen"));
        Assert.Equal(new[] { "Mains/Y1/SafeOpen" }, Play.Record(1).openPath);
    }

    [Fact]
    public void WithoutAShowStageTheHideFadeStartsTheFinalStage()
    {
        Play.Level(1);
        var put = Play.Get<Put>("Mains/Y1/Door");
        put.UsingName = string.Empty;
        put.ShowTars.Clear();
        put.FinalShowTars.Add(PanelManager.mainRoot.Find("Y1/DoorOpen").gameObject);
        // With no tool required, a bare click starts the sequence. DoorOpen appears within 1.2 s,
        // but the door is removed only by 2.4 s.
        Play.Click("Mains/Y1/Door");
        Host.Run(1.2f);
        Assert.NotNull(Play.Find("Mains/Y1/DoorOpen"));
        Host.Run(1.2f);
        Assert.Null(PanelManager.mainRoot.Find("Y1/Door"));
        Assert.Contains("Mains/Y1/DoorOpen", Play.Record(1).openPath);
    }

    [Fact]
    public void PictureLockOpensOnTheRightPicturesAndTheSwitch()
    {
        Play.Level(1);
        Play.Click("Mains/Y1/Safe/Picture2");
        Play.Click("Mains/Y1/SwitchButton");
        Assert.NotNull(Play.Find("Mains/Y1/Safe"));
        Play.Click("Mains/Y1/Safe/Picture1");
        Play.Click("Mains/Y1/Safe/Picture1");
        // After two clicks the picture's id is 2 and it shows the Y1/Picture2 sprite. The safe
        // stays shut until its own switch is pressed.
        Assert.Equal(2, Play.Get<ClickToChangePic>("Mains/Y1/Safe/Picture1").pictureID);
        Assert.Equal("Y1/Picture2", Play.Get<Image>("Mains/Y1/Safe/Picture1").sprite.name);
        Assert.NotNull(Play.Find("Mains/Y1/Safe"));
        Play.Click("Mains/Y1/Safe/SwitchButton");
        Assert.Null(PanelManager.mainRoot.Find("Y1/Safe"));
        Assert.NotNull(Play.Find("Mains/Y1/SafeOpen"));
        Assert.Contains("Mains/Y1/Safe", Play.Record(1).deletePath);
        Assert.Contains("Mains/Y1/SafeOpen", Play.Record(1).openPath);
        // Opening swaps Safe for SafeOpen in the save and plays the door sound.
        Assert.Contains("PlayOneShot Sounds/OpenDoor", Host.Record);
        Play.NoErrors();
    }

    [Fact]
    public void PictureLockWithoutSwitchTriesEachClickOnceItsStepsAreDone()
    {
        Play.Level(2);
        Play.Click("Mains/Y2/Lock/Picture1");
        Play.Click("Mains/Y2/Lock/Picture1");
        Assert.False(PanelManager.mainRoot.Find("Y2/Y2KeyFan").gameObject.activeSelf);
        // Clicks made before the step is added do not open the lock. After it is added, three more
        // clicks open it with no switch, and the fan is saved as opened.
        Steps.AddStep("Y2RulerUsed");
        for (int i = 0; i < 3; i++)
        {
            Play.Click("Mains/Y2/Lock/Picture1");
        }
        Assert.True(PanelManager.mainRoot.Find("Y2/Y2KeyFan").gameObject.activeSelf);
        Assert.Contains("Mains/Y2/Y2KeyFan", Play.Record(2).openPath);
    }
}
