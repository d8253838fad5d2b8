/*
 * Lets the player write on a paper by clicking it with the Y2Pencil tool. The pencil sprite tweens
 * over one of two word images, then DoWrite fades that word in, uses up the tool and saves the
 * path. The Y2RulerUsed step decides which word is written. Setting Y2Paper to 6 is what
 * Y6LevelPassManager reads as level 2 finished.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
public class Y2Writing : MonoBehaviour, IPointerClickHandler
{
    public Transform pencil;
    public Transform word41,word40;
    /// <summary>
    /// Set in WriteWords and cleared in DoWrite at the end of the tween, so clicks during the tween
    /// are ignored.
    /// </summary>
    bool writing;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (Tools.GetUsingName() == "Y2Pencil" && !writing) WriteWords();
    }
    void WriteWords()
    {
        writing = true;
        PanelManager.GetInstance().panel.Find("Options/Mask2/Things/L2/F2").gameObject.SetActive(true);
        if (Steps.CheckStep("Y2RulerUsed"))
        {
            if (word40.gameObject.activeInHierarchy) return;
            pencil.gameObject.SetActive(true);
            // Four yoyo loops of 0.4 s move the pencil to the word and back twice, 1.6 s in all,
            // before the word appears.
            pencil.DOMove(word40.position, .4f)
            .SetEase(Ease.Linear)
            .SetLoops(4, LoopType.Yoyo).OnComplete(() =>
            {
                DoWrite(word40.GetComponent<Image>());
                GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(word40));
                // BackToMenuChoose is spawned only the first time this word is written, because
                // the per-word key is set to 6 just after.
                if (PlayerPrefs.GetInt("Y2Paper40") != 6) Instantiate(Resources.Load<GameObject>("BackToMenuChoose"), PanelManager.GetInstance().panel, false);
                PlayerPrefs.SetInt("Y2Paper", 6);
                PlayerPrefs.SetInt("Y2Paper40", 6);
            });
        }
        else
        {
            pencil.gameObject.SetActive(true);
            pencil.DOMove(word41.position, .4f)
            .SetEase(Ease.Linear)
            .SetLoops(4, LoopType.Yoyo).OnComplete(() =>
            {
                DoWrite(word41.GetComponent<Image>());
                GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(word41));
                if (PlayerPrefs.GetInt("Y2Paper41") != 6) Instantiate(Resources.Load<GameObject>("BackToMenuChoose"), PanelManager.GetInstance().panel, false);
                PlayerPrefs.SetInt("Y2Paper", 6);
                PlayerPrefs.SetInt("Y2Paper41", 6);
            });
        }
    }
    void FadeIma(Image ima)
    {
        ima.gameObject.SetActive(true);
        ima.color = new Color(ima.color.r, ima.color.g, ima.color.b, 0);
        ima.DOFade(1, .5f);
        GameSave.instance.SaveTools();
    }
    void DoWrite(Image ima)
    {
        Tools.usingTool.GetComponent<ClickOnTools>().DecreaseUseTims();
        FadeIma(ima);
        pencil.gameObject.SetActive(false);
        writing = false;
    }
}
