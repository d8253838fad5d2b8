using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Shows dialogue lines one click at a time: line i is the text named dialogueIndexes[i] said by
/// speaker order[i]. After the last line it closes close, opens open, and removes itself.
/// </summary>
public class ClickToShowDialogue : MonoBehaviour, IPointerClickHandler
{
    public bool autoStart;
    public List<string> dialogueIndexes;
    public List<int> order;
    public GameObject close;
    public GameObject open;
    public bool doNotSave;

    bool running;
    int line;
    Text view;

    void OnEnable()
    {
        if (autoStart)
        {
            Begin();
        }
    }

    void Start()
    {
        if (autoStart)
        {
            Begin();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!running)
        {
            Begin();
        }
        else if (view != null)
        {
            ShowLine(line + 1);
        }
    }

    void Begin()
    {
        if (!running)
        {
            running = true;
            StartCoroutine(ShowFirstLine());
        }
    }

    /// <summary>
    /// Callers fill the fields right after enabling, so they are read a frame later.
    /// </summary>
    IEnumerator ShowFirstLine()
    {
        yield return null;
        ShowLine(0);
    }

    void ShowLine(int i)
    {
        if (i >= dialogueIndexes.Count)
        {
            Finish();
            return;
        }
        line = i;
        if (view == null)
        {
            GameObject text = new GameObject("DialogueText");
            text.transform.SetParent(transform, false);
            view = text.AddComponent<Text>();
            view.font = Resources.Load<Font>("AaWanWan");
        }
        view.text = Language.Speaker(order[i]) + ":\n" + Language.Dialogue(dialogueIndexes[i]);
        SoundsManager.PLaySound_Bubble();
    }

    void Finish()
    {
        if (close != null)
        {
            if (!doNotSave)
            {
                GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(close.transform));
            }
            Destroy(close);
        }
        if (open != null)
        {
            open.SetActive(true);
            if (!doNotSave)
            {
                GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(open.transform));
            }
        }
        Destroy(view.gameObject);
        Destroy(this);
    }
}
