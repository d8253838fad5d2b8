/*
 * Handles the report choices. Man(3) and Joke each start a dialogue on an Em prefab that later
 * opens a hidden follow-up object, while any other Man value shows the Lose2 prefab. Every choice
 * hides the report.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Y6Report : MonoBehaviour
{
    public void Man(int i)
    {
        if (i == 3)
        {
            var s = Instantiate(Resources.Load<GameObject>("Em"), PanelManager.GetInstance().panel, false)
                .AddComponent<ClickToShowDialogue>();
            s.autoStart = true;
            s.dialogueIndexes = new List<string>() {"Catch"};
            s.order = new List<int>() {2};
            // Toggling off and on runs the new component's disable and enable callbacks after
            // autoStart and the dialogue lists are set.
            s.gameObject.SetActive(false);
            s.gameObject.SetActive(true);
            s.close = PanelManager.mainRoot.Find("Y6/Y6BigMask").gameObject;
            // Records the mask's path with GameSave so its removal persists; Joke does not record
            // it.
            GameSave.instance.SaveDeletePath("Mains/Y6/Y6BigMask");
            s.doNotSave = true;
            gameObject.SetActive(false);
            var g = Instantiate(Resources.Load<GameObject>("Catch"), PanelManager.GetInstance().panel, false);
            g.SetActive(false);
            s.open = g;
        }
        else
        {
            Instantiate(Resources.Load<GameObject>("Lose2"), PanelManager.GetInstance().panel, false);
            gameObject.SetActive(false);
        }
    }

    public void Joke()
    {
        var s = Instantiate(Resources.Load<GameObject>("Em"), PanelManager.GetInstance().panel, false)
            .AddComponent<ClickToShowDialogue>();
        s.autoStart = true;
        s.dialogueIndexes = new List<string>() {"joke1", "joke2"};
        s.order = new List<int>() {0, 1};
        s.gameObject.SetActive(false);
        s.gameObject.SetActive(true);
        s.close = PanelManager.mainRoot.Find("Y6/Y6BigMask").gameObject;
        s.doNotSave = true;
        gameObject.SetActive(false);
        var g = Instantiate(Resources.Load<GameObject>("JokeChoose"), PanelManager.GetInstance().panel, false);
        g.SetActive(false);
        s.open = g;
    }

    /// <summary>
    /// Every child from index 1 on must have an Image. Each fade is killed first, then restarts
    /// from clear to white over 0.4 seconds on every enable.
    /// </summary>
    private void OnEnable()
    {
        for (int i = 1; i < transform.childCount; i++)
        {
            var t = transform.GetChild(i).GetComponent<Image>();
            t.DOKill();
            t.color = Color.clear;
            t.DOColor(Color.white, 0.4f);
        }
    }
}
