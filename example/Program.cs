/*
 * Plays level 1 through as a scripted player. Scenes.Register supplies the scene and prefab
 * builders, and Host.Boot(0) opens the menu. Each step then clicks objects by their absolute
 * hierarchy path, lets play run with Host.Run for the given seconds, and prints what it reads back
 * from the hierarchy and PlayerPrefs. Every path used here must match a name Scenes builds, so
 * renaming an object there breaks the lookup here. Presence checks use GameObject.Find, which
 * returns null for inactive objects as well as for missing ones.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the Unity host's part (scenes, prefabs, frame loop, the player's clicks) and
/// plays level 1 as a new player would, printing what the game's own code logs and computes.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Echo = true;
        // The builders must be registered before Boot asks for scene 0.
        Scenes.Register();
        Host.Boot(0);
        Host.Run(0.5f);

        Step("Start level 1 from the menu");
        Click("/Canvas/Panel/Level1");
        Host.Run(1);
        Show("level loaded", string.Join(", ", Children("/Canvas/Panel/Mains")));
        Show("background", GameObject.Find("/Canvas/Panel/Page/VagueMain").GetComponent<Image>().sprite.name);

        Step("Pick up the key and the evidence");
        Click("/Canvas/Panel/Mains/Y1/Y1Key");
        Click("/Canvas/Panel/Mains/Y1/Y1EvidenceMP3");
        Host.Run(1.5f);
        Show("bag", string.Join(", ", Children("/Canvas/Panel/ToolBar/Icons")));
        // F1 is built inactive, so true here means something has activated it.
        Show("evidence mark F1 shown", GameObject.Find("/Canvas/Panel/Options/Mask2/Things/L1/F1") != null);

        Step("Select the key in the bag");
        Click("/Canvas/Panel/ToolBar/Icons/Y1Key");
        Host.Run(1);
        Show("selected", Tools.GetUsingName());
        Show("view", string.Join(", ", Children("/Canvas/Panel/Using")));

        Step("Use the key on the door");
        Click("/Canvas/Panel/Mains/Y1/Door");
        Host.Run(2.5f);
        Show("door open shown", GameObject.Find("/Canvas/Panel/Mains/Y1/DoorOpen") != null);
        // False means the door was either hidden or destroyed; Find cannot tell these two apart.
        Show("closed door left", GameObject.Find("/Canvas/Panel/Mains/Y1/Door") != null);
        Show("bag", string.Join(", ", Children("/Canvas/Panel/ToolBar/Icons")));

        Step("Open the coin panel and watch a video");
        Click("/Canvas/Panel/Coins");
        Host.Run(1);
        Show("coins before", PlayerPrefs.GetInt("Counts"));
        Click("/Canvas/Panel/Shop/CreateGoldPanel/Video");
        Host.Run(1);
        Show("coins after", PlayerPrefs.GetInt("Counts"));
        Show("coin text", GameObject.Find("/Canvas/Panel/CountText").GetComponent<Text>().text);

        Step("Back to the menu, then level 1 again");
        Click("/Canvas/Panel/Menu");
        Host.Run(0.5f);
        // Loading level 1 a second time shows what the saved record restores.
        Click("/Canvas/Panel/Level1");
        Host.Run(1);
        Show("key on the floor", GameObject.Find("/Canvas/Panel/Mains/Y1/Y1Key") != null);
        Show("door open shown", GameObject.Find("/Canvas/Panel/Mains/Y1/DoorOpen") != null);
        Show("closed door left", GameObject.Find("/Canvas/Panel/Mains/Y1/Door") != null);

        Step("At the end");
        Show("bag", string.Join(", ", Children("/Canvas/Panel/ToolBar/Icons")));
        Show("coins", PlayerPrefs.GetInt("Counts"));
        Show("saved record Y1", PlayerPrefs.GetString("Y1"));
        Show("errors logged", Host.Errors.Count);
    }

    static void Step(string title)
    {
        Console.WriteLine();
        Console.WriteLine("== " + title);
    }

    static void Show(string what, object value)
    {
        Console.WriteLine(">> " + what + ": " + value);
    }

    static void Click(string path)
    {
        Console.WriteLine(">> click " + path);
        if (!Host.Click(GameObject.Find(path)))
        {
            Console.WriteLine(">> (not clickable)");
        }
        // The next lookup then runs a frame after the click.
        Host.Frame();
    }

    static string[] Children(string path)
    {
        GameObject go = GameObject.Find(path);
        // Only direct children are listed. A missing path gives an empty array, which prints as
        // nothing.
        return go == null ? new string[0] : go.transform.Cast<Transform>().Select(t => t.name).ToArray();
    }
}
