/*
 * Plays rooms of levels two to six through Play and Host: items are clicked and time is advanced,
 * then the scene tree, the bag icons and the PlayerPrefs records that each room script leaves
 * behind are checked. Play.Level calls Host.Reset and boots the menu, and its before action runs
 * just before the level button is clicked, so saves written there are present when the room is
 * built. Play.Again goes back through the menu without that reset. This lets a test play a room,
 * re-enter it and check that the saved step changes how the room loads.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 13 to 17: the rooms' own scripts.</summary>
public class RoomTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts under en-US, and the English
    /// dialogue lines compared below apply; the theory at the end sets its own culture.
    /// </summary>
    public RoomTests()
    {
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
    }

    /// <summary>
    /// Uses Transform.Find under the main root rather than GameObject.Find, so the lookup also
    /// reaches inactive objects; a null here means the object is really gone, not just hidden.
    /// </summary>
    static Transform Room(string path)
    {
        return PanelManager.mainRoot.Find(path);
    }

    /// <summary>
    /// Fakes the saves of finished levels one to four for use as a before action: a three-name
    /// evidence record plus Y2Paper at the same value the pencil test expects after writing.
    /// </summary>
    static void LevelsOneToFourDone()
    {
        Play.Evidence("Y1EvidenceMP3", "Y3DogDaliyPaper", "Y4DogNet");
        PlayerPrefs.SetInt("Y2Paper", 6);
    }

    [Fact]
    public void ThePencilWritesTheWordTheRulerDecides()
    {
        // With no ruler placed, the pencil is expected to write Word41 and not Word40, mark level
        // two's entry with F2 in the level list, raise the back-to-menu popup, leave the bag and
        // save both Y2Paper and the opened word.
        Play.Level(2);
        Play.Pick("Y2Pencil");
        Play.Select("Y2Pencil");
        Play.Click("Mains/Y2/Paper");
        // The pencil shows on the click itself; the 1.7 s run that follows lets the writing finish
        // before the results are read.
        Assert.True(Play.Find("Mains/Y2/Pencil").activeSelf);
        Host.Run(1.7f);
        Assert.NotNull(Play.Find("Mains/Y2/Word41"));
        Assert.Null(Play.Find("Mains/Y2/Word40"));
        Assert.NotNull(Play.Find("Options/Mask2/Things/L2/F2"));
        Assert.NotNull(Play.Find("BackToMenuChoose(Clone)"));
        Assert.Equal(string.Empty, Play.Icons());
        Assert.Equal(6, PlayerPrefs.GetInt("Y2Paper"));
        Assert.Contains("Mains/Y2/Word41", Play.Record(2).openPath);

        // A fresh run places the ruler. Play.Again then re-enters with the saves kept, so
        // RulerPlaced must be rebuilt from the record, and the bag starts empty.
        Play.Level(2);
        Play.Pick("Y2Ruler");
        Play.Select("Y2Ruler");
        Play.Click("Mains/Y2/RulerPlace");
        Host.Run(1.1f);
        Play.Again(2);
        Assert.Equal(string.Empty, Play.Icons());
        Assert.NotNull(Play.Find("Mains/Y2/RulerPlaced"));
        Play.Pick("Y2Pencil");
        Play.Select("Y2Pencil");
        Play.Click("Mains/Y2/Paper");
        Host.Run(1.7f);
        // With the ruler in place the same pencil move writes Word40 instead and saves its own
        // key, Y2Paper40.
        Assert.NotNull(Play.Find("Mains/Y2/Word40"));
        Assert.Equal(6, PlayerPrefs.GetInt("Y2Paper40"));
        Play.NoErrors();
    }

    [Fact]
    public void TheFanKeyTurnsTwiceAndFliesOut()
    {
        Play.Level(2);
        // Pins the target to a known point so that the fan's final position can be compared
        // exactly.
        Play.Find("Mains/Y2/FanTarget").transform.position = new Vector3(300, 200, 0);
        // Fakes an open close-up, an active BackToMain and a Y2DogHouse node under Secondary, so
        // the test can check that solving the lock clears both.
        PanelManager.GetInstance().BackToMain.SetActive(true);
        Scenes.Node("Y2DogHouse", Play.Find("Secondary").transform);
        // Adds the ruler step directly instead of playing it; the lock is only expected to react
        // with this step present.
        Steps.AddStep("Y2RulerUsed");
        Play.Click("Mains/Y2/Lock/Picture1");
        Play.Click("Mains/Y2/Lock/Picture1");
        Host.Run(0.1f);
        Assert.Null(Play.Find("BackToMain"));
        Assert.Null(Play.Find("Secondary/Y2DogHouse"));
        // The paper's path is still written into the record although its parent node has already
        // been destroyed.
        Assert.Contains("Secondary/Y2DogHouse/Y2Paper1", Play.Record(2).openPath);
        Host.Run(2.1f);
        Transform fan = Room("Y2/Y2KeyFan");
        // 720 degrees is two full turns of 360, one per click on Picture1, reached after the 2.1 s
        // run.
        Assert.Equal(720, fan.eulerAngles.z, 1);
        Assert.Equal(new Vector3(300, 200, 0), fan.position);
    }

    [Fact]
    public void TheDrawerTakesAndGivesBackItsItemsAndKeepsItsState()
    {
        Play.Level(3);
        // Starting state, drawer state 0: the key lies inside and the OutUp piece is shown.
        Assert.True(Play.Find("Mains/Y3/Y3Drawer/KeyIn").activeSelf);
        Assert.NotNull(Play.Find("Mains/Y3/Y3DrawerOutUp"));
        // Clicking with nothing selected hands the key to the bag, shows Head, removes OutUp and
        // saves state 1.
        Play.Click("Mains/Y3/Y3Drawer");
        Assert.Equal("Y3Key", Play.Icons());
        Assert.NotNull(Play.Find("Mains/Y3/Y3Drawer/Head"));
        Assert.Null(Play.Find("Mains/Y3/Y3DrawerOutUp"));
        Assert.Equal(1, PlayerPrefs.GetInt("Y3Drawer"));

        // Giving the key back empties the bag and returns to state 0; then the selected FaMa hands
        // the key out again, shows OutDown and saves state 3.
        Play.Select("Y3Key");
        Play.Click("Mains/Y3/Y3Drawer");
        Assert.Equal(string.Empty, Play.Icons());
        Assert.Equal(0, PlayerPrefs.GetInt("Y3Drawer"));
        Play.Pick("Y3FaMa");
        Play.Select("Y3FaMa");
        Play.Click("Mains/Y3/Y3Drawer");
        Assert.Equal("Y3Key", Play.Icons());
        Assert.NotNull(Play.Find("Mains/Y3/Y3DrawerOutDown"));
        Assert.Equal(3, PlayerPrefs.GetInt("Y3Drawer"));

        // State 2 is written before entering, and the drawer is then expected to build with BoneIn
        // instead of KeyIn, so the saved value is read when the room loads.
        Play.Level(3, () => PlayerPrefs.SetInt("Y3Drawer", 2));
        Assert.NotNull(Play.Find("Mains/Y3/Y3Drawer/BoneIn"));
        Assert.Null(Play.Find("Mains/Y3/Y3Drawer/KeyIn"));
        Play.NoErrors();
    }

    [Fact]
    public void TheBrokenThingSpeaksUnlessItsToolIsHeld()
    {
        Play.Level(4);
        // With no tool held, clicking opens a dialogue whose text is read one frame later; after
        // the dialogue is clicked through, its Em clone is gone.
        Play.Click("Mains/Y4/Y4Broken");
        Host.Frame();
        Assert.Equal("Me:\nIt is broken. I need another way.", Play.DialogueText());
        Play.EndDialogue();
        Assert.Null(Play.Find("Em(Clone)"));

        // Holding the toy cat, the same click starts no dialogue at all.
        Play.Pick("Y4ToyCat");
        Play.Select("Y4ToyCat");
        Play.Click("Mains/Y4/Y4Broken");
        Host.Frame();
        Assert.Null(Play.Dialogue());
    }

    [Fact]
    public void TheMouseHolesTakeTheToysAndTheMouseRunsByFilledHoles()
    {
        Play.Level(4);
        // The component is kept so that MouseMove and GetPaper can be called directly, outside the
        // click path.
        var hole1 = Play.Get<Y4MouseHole>("Mains/Y4/Y4CatHoleClick1");
        // Called before any hole is filled; the animator log checked below expects Y4MouseMoveTop
        // as its first entry.
        hole1.MouseMove();
        Play.Pick("Y4ToyCat");
        Play.Pick("Y4CatBall");
        Play.Select("Y4CatBall");
        Play.Click("Mains/Y4/Y4Mouse");
        Play.Click("Mains/Y4/Y4CatHoleClick1");
        Host.Run(1.3f);
        // The cat goes into hole 2 after the ball has gone to the mouse and hole 1, each with 1.3
        // s to settle.
        Play.Select("Y4ToyCat");
        Play.Click("Mains/Y4/Y4CatHoleClick2");
        Host.Run(1.3f);
        // A filled hole shows its cat in white, stops taking clicks and saves both paths, with
        // Y4Cat at 1.
        Assert.Equal(Color.white, Play.Get<Image>("Mains/Y4/Y4ToyCatIn2").color);
        Assert.False(Play.Get<Image>("Mains/Y4/Y4CatHoleClick2").raycastTarget);
        Assert.Contains("Mains/Y4/Y4ToyCatIn2", Play.Record(4).openPath);
        Assert.Contains("Mains/Y4/Y4CatHoleClick2", Play.Record(4).deletePath);
        Assert.Equal(1, PlayerPrefs.GetInt("Y4Cat"));
        // Running the mouse again with hole 2 filled is expected to add Y4Cat and then
        // Y4MouseMove3 to the log, open the paper click spot and delete Num39.
        hole1.MouseMove();
        Assert.Equal(new[] { "Animator.Play Y4Mouse Y4MouseMoveTop", "Animator.Play Y4Cat Y4Cat", "Animator.Play Y4Mouse Y4MouseMove3" },
            Host.Record.Where(r => r.StartsWith("Animator")).ToArray());
        Assert.Contains("Mains/Y4/Loads/Y4Num39PaperClick", Play.Record(4).openPath);
        Assert.Contains("Mains/Y4/Y4Num39", Play.Record(4).deletePath);
        hole1.GetPaper();
        Assert.Contains("Mains/Y4/Y4Mouse/Y4MousePaper", Play.Record(4).deletePath);

        // With Y4Cat saved as 2, the room is expected to load with the cat's animator off, hole 2
        // removed and the cat already at (200, 0, 0).
        Play.Level(4, () => PlayerPrefs.SetInt("Y4Cat", 2));
        Assert.False(Play.Get<Animator>("Mains/Y4/Y4Cat").enabled);
        Assert.Null(Play.Find("Mains/Y4/Y4CatHoleClick2"));
        Assert.Equal(new Vector3(200, 0, 0), Room("Y4/Y4Cat").position);
        Play.NoErrors();
    }

    [Fact]
    public void TheLampSwitchesUntilTheHandLampMakesItFinal()
    {
        // A static field keeps its value from one test to the next in the same process, so the
        // private flag is reset by reflection to start every run unlit.
        typeof(Y5ClickSwitchLamp).GetField("lighting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Play.Level(5);
        // Without the hand lamp the switch only toggles: the first press removes Night and leaves
        // the hand lamp at alpha 0, and the second brings Night back at alpha 1.
        Play.Click("Mains/Y5/Y5Switch");
        Host.Run(0.4f);
        Assert.Null(Play.Find("Mains/Y5/Y5Night"));
        Assert.Equal(0, Play.Get<Image>("Mains/Y5/Y5HandLamp").color.a, 3);
        Play.Click("Mains/Y5/Y5Switch");
        Host.Run(0.4f);
        Assert.Equal(1, Play.Get<Image>("Mains/Y5/Y5Night").color.a, 3);

        // Once the hand lamp is in the bag, a press removes the switch and Night for good, as Room
        // confirms, and records Night as deleted.
        Play.Pick("Y5HandLampItem");
        Play.Click("Mains/Y5/Y5Switch");
        Host.Run(0.4f);
        Assert.Null(Room("Y5/Y5Switch"));
        Assert.Null(Room("Y5/Y5Night"));
        Assert.Contains("Mains/Y5/Y5Night", Play.Record(5).deletePath);
    }

    [Fact]
    public void WinningRoomFiveClosesItAndPassesTheLevel()
    {
        Play.Level(5);
        // Without the hand lamp the thief click opens no Catch popup and level five is not counted
        // as finished.
        Play.Click("Mains/Y5/Y5Thief");
        Host.Frame();
        Assert.Null(Play.Find("Catch(Clone)"));
        Assert.False(Y6LevelPassManager.FinishLevel(5));
        // With the lamp the thief disappears, Catch appears and Level5Pass is saved at once,
        // before any time passes.
        Play.Pick("Y5HandLampItem");
        Play.Click("Mains/Y5/Y5Thief");
        Host.Frame();
        Assert.Null(Play.Find("Mains/Y5/Y5Thief"));
        Assert.NotNull(Play.Find("Catch(Clone)"));
        Assert.Equal(6, PlayerPrefs.GetInt("Level5Pass"));
        Host.Run(0.5f);
        Play.Click("Catch(Clone)");
        Host.Run(0.5f);
        Assert.Null(Play.Find("Catch(Clone)"));
        // Play.Again keeps that save, so level six's manager now counts level five as finished.
        Play.Again(6);
        Assert.True(Y6LevelPassManager.FinishLevel(5));
        Play.NoErrors();
    }

    [Fact]
    public void EachLevelIsFinishedByItsOwnRecord()
    {
        Play.Level(6);
        // On a fresh start none of levels 1 to 7 counts as finished, and the suspects stay hidden.
        Assert.DoesNotContain(Enumerable.Range(1, 7), Y6LevelPassManager.FinishLevel);
        Assert.False(Y6LevelPassManager.Finish1_4());
        Assert.True(Play.Find("Mains/Y6/Y6Suspects") == null);

        // Play.Evidence replaces the whole record, so the second call overwrites the three names
        // from LevelsOneToFourDone; Y2Paper and Level5Pass remain from their own keys.
        Play.Level(6, () =>
        {
            LevelsOneToFourDone();
            Play.Evidence("Y1Radio", "Y3DogDaliyPaper", "Y4DogNet", "Y6Information");
            PlayerPrefs.SetInt("Level5Pass", 6);
        });
        Assert.True(Enumerable.Range(1, 6).All(Y6LevelPassManager.FinishLevel));
        Assert.False(Y6LevelPassManager.FinishLevel(7));
        Assert.NotNull(Play.Find("Mains/Y6/Y6Suspects"));
        // A second manager checks levels 5 and 6, both finished here, with hide set; one frame
        // later its object is expected to be inactive.
        var hidden = Scenes.Add<Y6LevelPassManager>(Scenes.Node("Note", Room("Y6")), p => p.checkLevels = new[] { 5, 6 });
        hidden.hide = true;
        Host.Frame();
        Assert.False(hidden.gameObject.activeSelf);
    }

    [Fact]
    public void TheHallGreetsOnceWhenLevelsOneToFourAreDone()
    {
        // With levels one to four done, entering the hall is expected to start the police
        // greeting, drop CopMask, show Welcome, fill the bag with the three pieces of evidence in
        // record order and save CopLeft.
        Play.Level(6, LevelsOneToFourDone);
        Host.Frame();
        Assert.Equal("Police:\nCome to the hall when you have the evidence.", Play.DialogueText());
        Assert.Null(Play.Find("Mains/Y6/Y6CopMask"));
        Assert.NotNull(Play.Find("Mains/Y6/Y6Welcome"));
        Assert.Equal("Y1EvidenceMP3,Y3DogDaliyPaper,Y4DogNet", Play.Icons());
        Assert.Equal(6, PlayerPrefs.GetInt("CopLeft"));

        // On re-entry with the saves kept, neither the greeting nor the mask nor Welcome comes
        // back, so the greeting happens only once.
        Play.Again(6);
        Assert.Null(Play.Dialogue());
        Assert.Null(Play.Find("Mains/Y6/Y6CopMask"));
        Assert.Null(Play.Find("Mains/Y6/Y6Welcome"));
        Play.NoErrors();
    }

    [Fact]
    public void TheBagOfEvidenceAndTheBegPopupBelongToTheirLevels()
    {
        // Evidence from another level puts no Bag2 and no icons in level two, yet the BegToPJ
        // popup shows; level one gets no such popup.
        Play.Level(2, () => Play.Evidence("Y1EvidenceMP3"));
        Assert.Null(Play.Find("Bag2"));
        Assert.Equal(string.Empty, Play.Icons());
        Assert.NotNull(Play.Find("BegToPJ(Clone)"));
        Play.Level(1);
        Assert.Null(Play.Find("BegToPJ(Clone)"));
    }

    [Fact]
    public void TheOfficerTalksUntilLevelSixThenTakesTheCardAndShowsTheReport()
    {
        // Without evidence the officer only speaks: the bubble is fully shown after 0.5 s and is
        // gone 2.1 s later.
        Play.Level(6);
        Play.Click("Mains/Y6/Y6Cop");
        Host.Run(0.5f);
        Assert.Equal("警察:\nDo you collect enough evidence?", Play.Get<Text>("Mains/Y6/CopDia/CopT").text);
        Assert.Equal(1, Play.Get<Image>("Mains/Y6/CopDia").color.a, 3);
        Host.Run(2.1f);
        Assert.Null(Play.Find("Mains/Y6/CopDia"));

        // With Y6Information and Y4DogNet the officer opens the report with Man1 but without Joke,
        // which the joke test shows needs Y3Photo1 as well.
        Play.Level(6, () => Play.Evidence("Y6Information", "Y4DogNet"));
        Assert.Null(Play.Find("Y6Report"));
        Play.Click("Mains/Y6/Y6Cop");
        Assert.NotNull(Play.Find("Y6Report/Man1"));
        Assert.Null(Play.Find("Y6Report/Joke"));
        // Choosing Man1 closes the report with no dialogue and shows Lose2, whose click closes it
        // after 0.5 s; the officer then offers the report again.
        Play.Click("Y6Report/Man1");
        Assert.Null(Play.Find("Y6Report"));
        Assert.Null(Play.Dialogue());
        Play.Click("Lose2(Clone)");
        Host.Run(0.5f);
        Assert.Null(Play.Find("Lose2(Clone)"));
        Play.Click("Mains/Y6/Y6Cop");
        Assert.NotNull(Play.Find("Y6Report/Man1"));
        // Y4DogNet's icon is hidden before Y6Information is handed over; afterwards it shows again
        // next to the new Y6Information2, which carries the Evidence tag, and the bag is saved in
        // that order.
        Tools.ToolRoot.Find("Y4DogNet").gameObject.SetActive(false);
        Play.Select("Y6Information");
        Play.Click("Mains/Y6/Y6Cop");
        Host.Run(0.2f);
        Assert.NotNull(Play.Find("Mains/Y6/Y6Card"));
        Assert.Equal("Y4DogNet,Y6Information2", Play.Icons());
        Assert.NotNull(Play.Find("ToolBar/Icons/Y4DogNet"));
        Assert.Equal("Evidence", Tools.ToolRoot.Find("Y6Information2").tag);
        Assert.Equal(new[] { "Y4DogNet", "Y6Information2" }, Play.Record(6).toolsHaving);
    }

    [Fact]
    public void AccusingTheRightManCatchesTheThief()
    {
        Play.Level(6, () => Play.Evidence("Y6Information"));
        Play.Click("Mains/Y6/Y6Cop");
        // The right suspect deletes BigMask from the record at once, while the object itself only
        // goes once the confession dialogue ends and Catch shows.
        Play.Click("Y6Report/Man3");
        Assert.Null(Play.Find("Y6Report"));
        Assert.Contains("Mains/Y6/Y6BigMask", Play.Record(6).deletePath);
        Host.Frame();
        Assert.Equal("Suspect:\nAll right, I stole your dog...", Play.DialogueText());
        Play.EndDialogue();
        Assert.Null(Room("Y6/Y6BigMask"));
        Assert.True(Play.Find("Catch(Clone)").activeSelf);
    }

    [Fact]
    public void TheRightJokeOpensLevelFiveAndAWrongOneDoesNot()
    {
        // Adding Y3Photo1 to the evidence makes the report offer Joke.
        Play.Level(6, () => Play.Evidence("Y3Photo1", "Y6Information"));
        Play.Click("Mains/Y6/Y6Cop");
        Play.Click("Y6Report/Joke");
        Host.Frame();
        Assert.Equal("Me:\nLet me tell you a joke.", Play.DialogueText());
        Play.EndDialogue();
        Assert.Null(Room("Y6/Y6BigMask"));
        // A wrong joke ends in the ChooseWrong popup and leaves Y6Joke at 0.
        Play.Click("JokeChoose(Clone)/Joke1");
        Host.Frame();
        Assert.Equal("Suspect:\n...That is not funny at all.", Play.DialogueText());
        Play.EndDialogue();
        Host.Frame();
        Assert.NotNull(Play.Find("ChooseWrong(Clone)"));
        Assert.Equal(0, PlayerPrefs.GetInt("Y6Joke"));

        // The right joke unlocks level five in the list and removes its F5 marker before the
        // dialogue runs; after the dialogue the game moves on to level five.
        Play.Click("JokeChoose(Clone)/Joke3");
        Assert.True(Play.Get<Button>("Options/Mask2/Things/L5").interactable);
        Assert.Null(Play.Find("Options/Mask2/Things/L5/F5"));
        Host.Frame();
        Assert.Equal("Suspect:\nHa ha ha, that is so funny!", Play.DialogueText());
        Play.EndDialogue();
        Host.Run(0.2f);
        Assert.Equal(5, GameStart.level);
        Assert.NotNull(Play.Find("Mains/Y5"));

        // On re-entry level five stays unlocked and BigMask stays gone.
        Play.Again(6);
        Host.Run(0.1f);
        Assert.True(Play.Get<Button>("Options/Mask2/Things/L5").interactable);
        Assert.Null(Play.Find("Mains/Y6/Y6BigMask"));
    }

    [Fact]
    public void HallPeopleSpeakDoorsOpenAndPopupsClose()
    {
        Play.Level(6);
        // A second click on the person, then 2.1 s, is expected to clear the bubble that the first
        // click opened.
        Play.Click("Mains/Y6/Y6Person");
        Host.Run(0.5f);
        Assert.Equal("美川酷子:\nWhat!I am the first time to your home.", Play.Get<Text>("Mains/Y6/Bubble/WhatT").text);
        Play.Click("Mains/Y6/Y6Person");
        Host.Run(2.1f);
        Assert.Null(Play.Find("Mains/Y6/Bubble"));

        // The door stays shut until both steps, Y6NoteBookOpen and Y6FlowerBlack, are present.
        Play.Click("Mains/Y6/Y6Door");
        Assert.Null(Play.Find("Mains/Y6/Y6Outside"));
        Steps.AddStep("Y6NoteBookOpen");
        Steps.AddStep("Y6FlowerBlack");
        Play.Click("Mains/Y6/Y6Door");
        Assert.NotNull(Play.Find("Mains/Y6/Y6Outside"));
        Play.NoErrors();
    }

    [Theory]
    [InlineData("zh-CN", "警察:\n你证据搜集好了吗?")]
    [InlineData("ja-JP", "警察:\nあなたはまだ十分な証拠を集めますか?")]
    [InlineData("fr-FR", "警察:\nDo you collect enough evidence?")]
    public void TheHallSpeaksThePlayersLanguage(string culture, string text)
    {
        // Chinese and Japanese get their own line, while French is expected to get the English
        // line; the font is the same in every case.
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        Play.Level(6);
        Play.Click("Mains/Y6/Y6Cop");
        Host.Frame();
        Assert.Equal(text, Play.Get<Text>("Mains/Y6/CopDia/CopT").text);
        Assert.Equal("AaWanWan", Play.Get<Text>("Mains/Y6/CopDia/CopT").font.name);
    }
}
