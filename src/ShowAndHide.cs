using System.Collections.Generic;
using UnityEngine;

public static class ShowAndHide
{
    /// <summary>
    /// Closes and opens the paths under mainRoot/sceneName and the given objects, recording each in
    /// the save as a delete or open path. Closed objects are destroyed when isDestroy, else hidden.
    /// </summary>
    public static void ShowHide(string sceneName, List<string> pathsClose, List<string> pathsOpen,
        List<GameObject> openTars, List<GameObject> closeTars, bool isDestroy)
    {
        foreach (string path in pathsClose)
        {
            Transform tar = PanelManager.mainRoot.Find(sceneName + "/" + path);
            if (tar != null)
            {
                Close(tar.gameObject, isDestroy);
            }
            GameSave.instance.SaveDeletePath("Mains/" + sceneName + "/" + path);
        }

        foreach (string path in pathsOpen)
        {
            Transform tar = PanelManager.mainRoot.Find(sceneName + "/" + path);
            if (tar != null)
            {
                tar.gameObject.SetActive(true);
            }
            GameSave.instance.SaveOpenPath("Mains/" + sceneName + "/" + path);
        }

        foreach (GameObject tar in closeTars)
        {
            GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(tar.transform));
            Close(tar, isDestroy);
        }

        foreach (GameObject tar in openTars)
        {
            tar.SetActive(true);
            GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(tar.transform));
        }
    }

    static void Close(GameObject tar, bool isDestroy)
    {
        if (isDestroy)
        {
            Object.Destroy(tar);
        }
        else
        {
            tar.SetActive(false);
        }
    }
}
