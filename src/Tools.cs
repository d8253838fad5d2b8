/*
 * Keeps the bag's item icons: Awake finds the Icons and Bag children and publishes them with
 * itself through statics, InitTools creates or refreshes an icon under ToolRoot with its sprite,
 * tag, use count and combine name, and the selected icon is held in usingTool, whose name
 * GetUsingName reports. Unselected icons wear the grey unUsingColor, which CleanToolsColor puts
 * back on all of them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bag: its icons under ToolRoot, one per item held, and the one selected.
/// </summary>
public class Tools : MonoBehaviour
{
    public static Tools instance;
    public static Transform ToolRoot;
    public static Transform bag;
    public static Transform usingTool;
    public static Color unUsingColor = new Color(0.6f, 0.6f, 0.6f, 1);

    void Awake()
    {
        instance = this;
        ToolRoot = transform.Find("Icons");
        bag = transform.Find("Bag");
        // The statics outlive this object, so a selection left from an earlier bag is cleared
        // here.
        usingTool = null;
    }

    public static string GetUsingName()
    {
        return usingTool == null ? string.Empty : usingTool.name;
    }

    public static void CleanToolsColor()
    {
        foreach (Transform icon in ToolRoot)
        {
            icon.GetComponent<Image>().color = unUsingColor;
        }
    }

    /// <summary>
    /// An icon already under ToolRoot with this name is set up again rather than doubled.
    /// </summary>
    public static void InitTools(string name, string spriteName, string tag, int useTimes, string combineName = "")
    {
        Transform icon = ToolRoot.Find(name);
        if (icon == null)
        {
            icon = new GameObject(name).transform;
            icon.SetParent(ToolRoot, false);
            icon.gameObject.AddComponent<Image>();
            icon.gameObject.AddComponent<ClickOnTools>();
        }
        Image image = icon.GetComponent<Image>();
        image.sprite = Resources.Load<Sprite>("Tools/" + spriteName);
        image.color = unUsingColor;
        // An empty tag becomes Unity's built-in Untagged, since the tag must name a defined tag.
        icon.tag = tag == string.Empty ? "Untagged" : tag;
        ClickOnTools click = icon.GetComponent<ClickOnTools>();
        click.SetUseTimes(useTimes);
        click.combineName = combineName;
    }

    public void ShowEvidence(bool show)
    {
        foreach (Transform icon in ToolRoot)
        {
            if (icon.tag == "Evidence")
            {
                icon.gameObject.SetActive(show);
            }
        }
    }
}
