/*
 * Handles clicks on an inventory icon. The icon becomes Tools.usingTool, or stops being it on a
 * second click, and its tag decides what follows. Openable items and evidence close whatever
 * usingRoot shows, then load their panel there with a pop-in scale tween, unless the click
 * deselected them. Icons sharing a combineName open one combined panel that reveals the child
 * named like the clicked icon. Every click ends by resetting icon colours and whitening the
 * selected one, and the use count destroys the icon after its last use.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickOnTools : MonoBehaviour, IPointerClickHandler
{
    //碎片名称
    public string combineName = string.Empty;
    /// <summary>
    /// Remaining uses; DecreaseUseTims destroys the icon when this falls below 1.
    /// </summary>
    [HideInInspector] public int useTimes = 1;

    /// <summary>
    /// True only on the icon whose click first built the combined panel. Later clicks on that icon
    /// rebuild the panel, while other fragments do nothing once it exists.
    /// </summary>
    private bool _combineMain;

    public void OnPointerClick(PointerEventData eventData)
    {
        //点击的时候，首先把当前点击的图标设置为正在打开的工具图标
        Tools.usingTool = (Tools.usingTool == transform) ? null : transform;
        //如果点击的是物品
        if (tag == "CanOpen")
        {
            //当物品是可以打开的之后，不管之前物品栏打开了什么工具界面，先关掉再说
            PanelManager.UnLoadUsingTools();
            // Starts at 1, leaving the first child alone, and kills every other child's tweens so
            // an earlier pop-in or its OnComplete cannot keep running.
            for (int i = 1; i < PanelManager.GetInstance().usingRoot.childCount; i++)
            {
                PanelManager.GetInstance().usingRoot.GetChild(i).transform.DOKill();
            }

            //如果道具是需要组合的，并且组合道具已经出现，点开工具栏的时候，就点出来组合的道具，否则点出来单个的道具
            bool b = PanelManager.GetInstance().usingRoot.Find(combineName) == null;
            // Takes this branch for standalone items, or for fragments whose combined panel is not
            // yet under usingRoot.
            if (combineName == string.Empty || b)
            {
                if (Tools.usingTool == transform)
                {
                    if (combineName != string.Empty && b)
                    {
                        _combineMain = true;
                        GameObject r = PanelManager.GetInstance().Load("UsingThings", combineName,
                            PanelManager.GetInstance().usingRoot);
                        Transform rT = PanelManager.GetInstance().usingRoot.Find("BG/OpeningTool");
                        rT.localScale = Vector3.zero;
                        rT.DOKill();
                        // The fragment's own child is shown only after the background finishes
                        // popping in, so the combined prefab must contain a child named exactly
                        // like this icon.
                        rT.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack).OnComplete(() =>
                        {
                            r.transform.Find(name).gameObject.SetActive(true);
                        });
                        r.transform.localScale = Vector3.zero;
                        r.transform.DOKill();
                        r.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack);
                    }
                    else if (Resources.Load("UsingThings/" + name) == null)
                    {
                        // There is no dedicated prefab under UsingThings, so the generic Papers
                        // panel is shown with the sprite Tools/<icon name>.
                        GameObject g = PanelManager.GetInstance().Load("UsingThings", "Papers",
                            PanelManager.GetInstance().usingRoot);
                        g.GetComponent<Image>().sprite = Resources.Load<Sprite>("Tools/" + name);
                        g.transform.localScale = Vector3.zero;
                        g.transform.DOKill();
                        g.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack);
                    }
                    else
                    {
                        GameObject g = PanelManager.GetInstance().Load("UsingThings", name,
                            PanelManager.GetInstance().usingRoot);
                        g.transform.localScale = Vector3.zero;
                        g.transform.DOKill();
                        g.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack);
                    }

                    PanelManager.GetInstance().usingRoot.gameObject.SetActive(true);
                }
                else
                {
                    PanelManager.UnLoadUsingTools();
                }

                // Plays for both opening and closing.
                SoundsManager.PlaySound_OpenTool();
            }
            else
            {
                //当道具需要组合，并且组合的碎片已经被创建了之后，进入点击工具，这个时候就直接创建碎片
                if (_combineMain)
                {
                    // Closes the panel first and reloads it only if this click selected the icon,
                    // so a deselecting click leaves it closed.
                    PanelManager.UnLoadUsingTools();
                    if (Tools.usingTool == transform)
                    {
                        GameObject r = PanelManager.GetInstance().Load("UsingThings", combineName,
                            PanelManager.GetInstance().usingRoot);
                        Transform rT = PanelManager.GetInstance().usingRoot.Find("BG/OpeningTool");
                        rT.localScale = Vector3.zero;
                        rT.DOKill();
                        rT.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack);

                        PanelManager.GetInstance().usingRoot.gameObject.SetActive(true);
                        r.transform.localScale = Vector3.zero;
                        r.transform.DOKill();
                        r.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack);
                    }
                }
            }
        }
        //如果点击的物品是证据
        else if (tag == "Evidence")
        {
            //当用点击的是证据时候，也要先关掉相关的物品栏界面
            PanelManager.UnLoadUsingTools();
            // Evidence ignores combineName and follows the same load-or-close steps as a
            // standalone openable item, but plays no sound.
            for (int i = 1; i < PanelManager.GetInstance().usingRoot.childCount; i++)
            {
                PanelManager.GetInstance().usingRoot.GetChild(i).transform.DOKill();
            }

            //当前点击的是工具栏中的图标，尝试加在工具栏
            if (Tools.usingTool == transform)
            {
                if (Resources.Load("UsingThings/" + name) == null)
                {
                    GameObject g = PanelManager.GetInstance().Load("UsingThings", "Papers",
                        PanelManager.GetInstance().usingRoot);
                    g.GetComponent<Image>().sprite = Resources.Load<Sprite>("Tools/" + name);
                    g.transform.localScale = Vector3.zero;
                    g.transform.DOKill();
                    g.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack);
                }
                else
                {
                    GameObject g = PanelManager.GetInstance().Load("UsingThings", name,
                        PanelManager.GetInstance().usingRoot);
                    g.transform.localScale = Vector3.zero;
                    g.transform.DOKill();
                    g.transform.DOScale(Vector3.one, 0.6f).SetEase(Ease.OutBack);
                }

                PanelManager.GetInstance().usingRoot.gameObject.SetActive(true);
            }
            else
            {
                //物品栏清除
                PanelManager.UnLoadUsingTools();
            }
        }
        else
        {
            // Tags other than CanOpen and Evidence open no panel and leave the panel state
            // untouched.
            SoundsManager.PlaySound_UseTool();
        }

        //没有点击之前，先把全部的物品颜色改为白色
        Tools.CleanToolsColor();
        //如果当前点击的是工具栏中的图标，把点击的图标改为白色，否则改为未使用颜色
        if (Tools.usingTool == transform)
        {
            transform.GetComponent<Image>().color = Color.white;
        }
        else
        {
            transform.GetComponent<Image>().color = Tools.unUsingColor;
        }
    }

    /// <summary>
    /// For example, with useTimes 2 the first call leaves 1 and keeps the icon, and the second
    /// leaves 0 and destroys it, so the count must be set before uses are taken.
    /// </summary>
    public void DecreaseUseTims()
    {
        useTimes--;
        if (useTimes < 1)
        {
            Destroy(gameObject);
        }
    }

    public void SetUseTimes(int times)
    {
        useTimes = times;
    }
}
