using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as the example does: its scenes and prefabs, the frame loop and clicks.
/// </summary>
static class Play
{
    public const string Panel = "/Canvas/Panel/";

    public static void Menu()
    {
        Host.Reset();
        Scenes.Register();
        Host.Boot(0);
        Host.Run(0.1f);
    }

    /// <summary>Starts a level from the menu; before runs first, e.g. to set the save.</summary>
    public static void Level(int level, Action before = null)
    {
        Menu();
        Enter(level, before);
    }

    /// <summary>Goes back to the menu and starts a level again, keeping the saves.</summary>
    public static void Again(int level, Action before = null)
    {
        Click("Menu");
        Enter(level, before);
    }

    static void Enter(int level, Action before)
    {
        before?.Invoke();
        Click("Level" + level);
        Host.Run(0.2f);
    }

    public static GameObject Find(string path)
    {
        return GameObject.Find(path.StartsWith("/") ? path : Panel + path);
    }

    public static T Get<T>(string path)
    {
        return Find(path).GetComponent<T>();
    }

    public static bool Click(string path)
    {
        return Click(Find(path));
    }

    public static bool Click(GameObject go)
    {
        bool clicked = Host.Click(go);
        Host.Frame();
        return clicked;
    }

    /// <summary>Clicks a room's item and lets it fly into the bag.</summary>
    public static void Pick(string item)
    {
        Assert.True(Click("Mains/Y" + GameStart.level + "/" + item));
        Host.Run(1.5f);
    }

    public static void Select(string icon)
    {
        Assert.True(Click("ToolBar/Icons/" + icon));
    }

    public static string Icons()
    {
        return string.Join(",", Tools.ToolRoot.Cast<Transform>().Select(t => t.name));
    }

    public static DataForSave Record(int level)
    {
        return JsonUtility.FromJson<DataForSave>(PlayerPrefs.GetString("Y" + level));
    }

    /// <summary>Stores the shared evidence record, as picking them up in other levels does.</summary>
    public static void Evidence(params string[] names)
    {
        PlayerPrefs.SetString("Evidences", JsonUtility.ToJson(new DataForSave { evidences = names }));
    }

    /// <summary>The dialogue's object under the panel, or null when none is running.</summary>
    public static GameObject Dialogue()
    {
        return Find("/Canvas/Panel").transform.Cast<Transform>()
            .Select(t => t.gameObject).FirstOrDefault(g => g.GetComponent<ClickToShowDialogue>() != null);
    }

    public static string DialogueText()
    {
        return Dialogue().transform.Find("DialogueText").GetComponent<UnityEngine.UI.Text>().text;
    }

    /// <summary>Clicks through the running dialogue to its end.</summary>
    public static void EndDialogue()
    {
        for (int i = 0; i < 20 && Dialogue() != null; i++)
        {
            GameObject d = Dialogue();
            Click(d);
            Host.Frame();
        }
    }

    public static void NoErrors()
    {
        Assert.Empty(Host.Errors);
    }
}
