/*
 * Holds the handlers that UI buttons call: closing panels and clearing tool state, opening the
 * review and more-apps links, returning to scene 0, clearing saved data while keeping purchases,
 * and adding 3 to the "Counts" PlayerPrefs value after a rewarded video. Coin labels share one
 * static list, GoldTextAll. A component on an object named CountText adds its Text in Start, and
 * UpdateGoldText rewrites every live label from "Counts", so labels show a new value only after it
 * runs. CloseUse and BackToMain do nothing while any DOTween tween is playing, so a click made
 * during an animation is dropped.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class UIDO : MonoBehaviour
{
    /// <summary>
    /// This class only adds to the list; labels whose objects are later destroyed stay in it and
    /// are skipped by UpdateGoldText.
    /// </summary>
    static public List<Text> GoldTextAll = new List<Text>();//用来变化金币数

    //评价的地址
    static public string pjAddress = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/" +
        "viewContentsUserReviews?type=" +
        "Purple+Software&" +
        "id=YOUR_APP_ID";
    //更多应用
    static public string moreGameAddress = 
        "https://itunes.apple.com/cn/developer/example-developer/idYOUR_DEVELOPER_ID";

    private void Start()
    {
        // Only an object named CountText registers itself, so the script can sit on ordinary
        // buttons without adding labels.
        if(transform.name == "CountText")
        {
            AddGoldText(transform);
        }
    }

    public void CloseTips()
    {
        PanelManager.GetInstance().tipsRoot.gameObject.SetActive(false);
    }

    public void CloseUsing()
    {
        CloseUse();
    }
    static public void CloseUse()
    {

        // Counts every playing tween anywhere, not just this panel's, so an unrelated animation
        // also blocks closing.
        int Count = DOTween.TotalPlayingTweens();

        if (Count > 0)
        {
            UnityEngine.Debug.Log(Count);
            return;
        }

        PanelManager.UnLoadUsingTools();
        Tools.CleanToolsColor();
        Tools.usingTool = null;
    }

    public void MoreGame()
    {
        ToMoreGame();
    }
    static public void ToMoreGame()
    {
        Application.OpenURL(moreGameAddress);
    }

    static public void ToPJ()
    {
        Debug.Log("pj");
        Application.OpenURL(pjAddress);
        // Sets HavePJ to 6 and hands the key to SaveBuy, the same call ClearData uses to list
        // purchase keys again.
        PlayerPrefs.SetInt("HavePJ", 6);
        SaveBuy.instance.Save("HavePJ");
    }
    public void PJ()
    {
        ToPJ();
    }

    public void BackToMain()
    {
        // Same tween guard as CloseUse: while anything is animating, the click is ignored and the
        // count is logged.
        int Count = DOTween.TotalPlayingTweens();

        if (Count > 0)
        {
            UnityEngine.Debug.Log(Count);
            return;
        }

        PanelManager.GetInstance().BackToMain.SetActive(false);
        PanelManager.UnLoadScenes();

        SoundsManager.PlaySound_Back();
    }
    /// <summary>
    /// 关闭自己
    /// </summary>
    public void CloseMyself()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 启用文字同步 将以后加入的文字进行启用
    /// </summary>
    static public void AddGoldText(Transform t)
    {
        GoldTextAll.Add(t.GetComponent<Text>());
        UpdateGoldText();
    }
    /// <summary>
    /// 将所有加入的文字进行大变化
    /// </summary>
    static public void UpdateGoldText()
    {
        foreach(Text t in GoldTextAll)
        {
            // Skips labels whose objects have been destroyed. With Counts at 12, a live label
            // reads X12; an unset key reads as 0 and gives X0.
            if (!t.IsDestroyed() && t != null)
            {
                t.text = "X" + PlayerPrefs.GetInt("Counts");
            }
        }
    }

    public void BackToMenu()
    {
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// 显示物体带缩放
    /// </summary>
    /// <param name="go"></param>
    public void ShowByScale(GameObject go)
    {
        SoundsManager.PlaySound_OpenTool();

        go.SetActive(true);
        // With children, each child grows from zero to full scale and the parent itself is not
        // scaled; with no children, the object itself is scaled. OutBack overshoots past 1 before
        // it settles at 0.6 seconds.
        if (go.transform.childCount > 0)
        {

            for (int i = 0; i < go.transform.childCount; i++)
            {
                Transform t = go.transform.GetChild(i);
                t.localScale = Vector3.zero;//将其隐藏

                t.DOScale(1, 0.6f).SetEase(Ease.OutBack);
            }
        }
        else
        {
            go.transform.localScale = Vector3.zero;//将其隐藏

            go.transform.DOScale(1, 0.6f).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// parent is how many levels up to hide: 0 hides this object and 2 its grandparent. Values
    /// below 0 or above 4 hide nothing but still play the sound.
    /// </summary>
    public void CloseParent(int parent)
    {
        SoundsManager.PLaySound_Bubble();

        switch (parent)
        {
            case 0:
                this.transform.gameObject.SetActive(false);
                break;
            case 1:
                this.transform.parent.gameObject.SetActive(false);
                break;
            case 2:
                this.transform.parent.parent.gameObject.SetActive(false);
                break;
            case 3:
                this.transform.parent.parent.parent.gameObject.SetActive(false);
                break;
            case 4:
                this.transform.parent.parent.parent.parent.gameObject.SetActive(false);
                break;
            default:
                break;
        }

    }

    public void PlayGame(int level)
    {
        Menu.PlayGame(level);
    }

    public void ClearData()
    {
        // Purchase keys must be read before DeleteAll wipes them and their list; each one is then
        // rewritten as 6 and listed again, so a later clear keeps it too.
        string[] Buys = SaveBuy.instance.GetBuys();

        PlayerPrefs.DeleteAll();
        
        for(int i = 0;i<Buys.Length;i++)
        {
            PlayerPrefs.SetInt(Buys[i], 6);
            SaveBuy.instance.Save(Buys[i]);
        }

        // Any other scene is replaced by scene 0; if scene 0 is already active, it is not
        // reloaded.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex != 0)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        }
    }

    public void ClearDataCon()
    {
        // Reuses an existing panel, hidden or not, under the name Instantiate gives its copy.
        // Otherwise it loads one from Resources, and false keeps the prefab's local layout under
        // /Canvas/Panel.
        Transform found = GameObject.Find("/Canvas/Panel").transform.Find("ClearDataPanel(Clone)");
        GameObject go = found != null ? found.gameObject : null;

        if (go == null)
        {
            go = Instantiate(Resources.Load<GameObject>("ClearDataPanel"), GameObject.Find("/Canvas/Panel").transform, false);
        }

        go.SetActive(true);
    }

    public void WatchUnityAD()
    {
        Ads.AdvertisementManager.Instance.ShowRewardVideo(delegate 
        {
            // Adds 3 to Counts, so 5 becomes 8 (an unset key counts as 0), then refreshes the
            // labels; this runs only when AdvertisementManager invokes the callback.
            PlayerPrefs.SetInt("Counts", PlayerPrefs.GetInt("Counts") + 3);

            UpdateGoldText();
        });
    }

    public void ShowAboutMe()
    {
        // Each call adds another copy; unlike ClearDataCon, it does not look for an existing
        // panel.
        Instantiate(Resources.Load("AboutMe"), GameObject.Find("/Canvas/Panel").transform, false);
    }
}
