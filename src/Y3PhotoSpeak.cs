/*
 * On start, adds a ClickToShowDialogue to a new Em object under the panel, which auto-starts the
 * photo dialogue at order 0 and is marked doNotSave.
 */
using System.Collections.Generic;
using UnityEngine;
public class Y3PhotoSpeak : MonoBehaviour
{
    void Start()
    {
        var src = Instantiate(Resources.Load<GameObject>("Em"), PanelManager.GetInstance().panel, false).AddComponent<ClickToShowDialogue>();
        src.autoStart = true;
        src.dialogueIndexes = new List<string>() { "photo" };
        src.order = new List<int>() { 0 };
        // The off/on toggle re-enables the component now that its fields are filled.
        src.gameObject.SetActive(false);
        src.gameObject.SetActive(true);
        src.doNotSave = true;
    }
}
