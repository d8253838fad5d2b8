/*
 * On click, opens the diaIndexs dialogue with orders on a new Em object. It does so when
 * usingNameRight is set and the tool in use equals usingName, or when usingNameRight is clear and
 * the tool differs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
public class Y4BrokenClick : MonoBehaviour, IPointerClickHandler
{
    public string usingName;
    public List<string> diaIndexs;
    public List<int> orders;
    public bool usingNameRight;
    public void OnPointerClick(PointerEventData eventData)
    {
        ClickWithOutUsingRight();
    }
    void ClickWithOutUsingRight()
    {
        // With usingNameRight false, any other tool, or none, shows the dialogue, and usingName
        // itself does not.
        if ((!usingNameRight && Tools.GetUsingName() != usingName) || (usingNameRight && Tools.GetUsingName() == usingName))
        {
            var src = Instantiate(Resources.Load<GameObject>("Em"), PanelManager.GetInstance().panel, false);
            var cs=src.AddComponent<ClickToShowDialogue>() ;

            // close points at the spawned object itself.
            cs.autoStart = true;cs.close = src;
            cs.dialogueIndexes = diaIndexs;
            cs.order = orders;
        }
    }
}
