using UnityEngine;

/// <summary>
/// The game scene's UI roots under /Canvas/Panel, and loading of Resources prefabs into them.
/// </summary>
public class PanelManager
{
    static PanelManager instance;

    public Transform panel;
    public Transform shopRoot;
    public Transform usingRoot;
    public Transform tipsRoot;
    public GameObject BackToMain;

    PanelManager()
    {
        panel = GameObject.Find("/Canvas/Panel").transform;
        shopRoot = panel.Find("Shop");
        usingRoot = panel.Find("Using");
        tipsRoot = panel.Find("Tips");
        BackToMain = panel.Find("BackToMain").gameObject;
    }

    /// <summary>
    /// A scene load brings a new panel, so the roots are looked up again once the old one is gone.
    /// </summary>
    public static PanelManager GetInstance()
    {
        if (instance == null || instance.panel == null)
        {
            instance = new PanelManager();
        }
        return instance;
    }

    /// <summary>
    /// Level prefabs load here; saved paths under it start with "Mains/".
    /// </summary>
    public static Transform mainRoot
    {
        get { return GetInstance().panel.Find("Mains"); }
    }

    public static Transform pageRoot
    {
        get { return GetInstance().panel.Find("Page"); }
    }

    /// <summary>
    /// Instantiates the Resources prefab folder/name (just name when folder is empty) under parent,
    /// named name so callers can find it again.
    /// </summary>
    public GameObject Load(string folder, string name, Transform parent)
    {
        string path = folder == string.Empty ? name : folder + "/" + name;
        GameObject go = Object.Instantiate(Resources.Load<GameObject>(path), parent, false);
        go.name = name;
        return go;
    }

    /// <summary>
    /// Removes the item views loaded after the background (child 0) and hides the using root.
    /// </summary>
    public static void UnLoadUsingTools()
    {
        Transform usingRoot = GetInstance().usingRoot;
        for (int i = 1; i < usingRoot.childCount; i++)
        {
            Object.Destroy(usingRoot.GetChild(i).gameObject);
        }
        usingRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unloads the sub-scenes opened under the panel's "Secondary".
    /// </summary>
    public static void UnLoadScenes()
    {
        foreach (Transform scene in GetInstance().panel.Find("Secondary"))
        {
            Object.Destroy(scene.gameObject);
        }
    }
}
