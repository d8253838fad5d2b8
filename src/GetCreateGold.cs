/*
 * Shows a coin panel inside the shop root, built once on first use and reused afterwards. Its
 * buttons add coins to the "Counts" preference: three after a rewarded video, or five from the
 * "PJ" button when PJSwitch is open. Opening and closing are animated by scaling the panel.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GetCreateGold : MonoBehaviour
{
    Transform tr;
    Transform btn_videoPlayOut;
    Text countText;

    /// <summary>
    /// Used the show the panel
    /// </summary>
    public void ShowCreateGoldPanel()
    {
        SoundsManager.PlaySound_OpenTool();
        UIDO.UpdateGoldText();
        PanelManager.GetInstance().shopRoot.gameObject.SetActive(true);
        tr = PanelManager.GetInstance().shopRoot.Find("CreateGoldPanel");
        // Building and wiring happen only the first time, so the listeners are not added twice.
        if (tr == null)
        {
            GameObject go = PanelManager.GetInstance().Load("", "CreateGoldPanel", PanelManager.GetInstance().shopRoot);
            tr = go.transform;
            countText = tr.Find("Getting/Count").GetComponent<Text>();
            countText.text = "2";
            UpdateCountText();
            tr.Find("Video").GetComponent<Button>().onClick.AddListener(() => { ClickWatchVedio(); });
            tr.Find("PJ").GetComponent<Button>().onClick.AddListener(() =>
            {
                if (PJSwitch.switchOpen)
                {
                    // The reward depends on PJSwitch; the rest of the handler runs either way.
                    PlayerPrefs.SetInt("Counts", PlayerPrefs.GetInt("Counts") + 5);
                }
                UIDO.ToPJ();
                // Storing 6 marks the button as used, and the panel never shows it again once this
                // is set.
                PlayerPrefs.SetInt("PJ", 6);
                // After this, Find("PJ") returns null, so the text setup below is skipped on later
                // openings.
                Destroy(tr.Find("PJ").gameObject);
            });
            tr.Find("PJ").gameObject.SetActive(false);
            tr.Find("Panel/Close").GetComponent<Button>().onClick.AddListener(() => { CloseGoldPanel(); });
        }
        tr.gameObject.SetActive(true);
        // Scales up from zero with an overshoot each time the panel opens.
        tr.localScale = Vector3.zero;
        tr.DOScale(1.0f, 0.8f).SetEase(Ease.OutBack);
        UpdateExplainText();
        if (tr.Find("PJ") != null)
        {
            Text pj = tr.Find("PJ/Text").GetComponent<Text>();
            pj.font = Resources.Load<Font>("AaWanWan");
            if (PJSwitch.switchOpen)
            {
                pj.text = Language.PJToGetCoins();
            }
            else
            {
                pj.text = Language.PJToIfYouLike();
            }
            // The button is hidden when first built and only shown here, and only when the "PJ"
            // preference is not 6.
            if (!tr.Find("PJ").gameObject.activeInHierarchy && (PlayerPrefs.GetInt("PJ") != 6))
            {
                tr.Find("PJ").gameObject.SetActive(true);
            }
        }
    }

    void ClickWatchVedio()
    {
        SoundsManager.PLaySound_Bubble();
        Ads.AdvertisementManager.Instance.ShowRewardVideo(() =>
        {
            // Runs only from the ad's completion callback, so the coins depend on the video being
            // finished.
            PlayerPrefs.SetInt("Counts", PlayerPrefs.GetInt("Counts") + 3);
            UIDO.UpdateGoldText();
        });
    }

    /// <summary>
    /// Close the panel by need button
    /// </summary>
    void CloseGoldPanel()
    {
        // The shop root and panel are hidden only once the shrink finishes, so the animation stays
        // visible.
        tr.DOScale(0, 0.5f).OnComplete(() =>
          {
              PanelManager.GetInstance().shopRoot.gameObject.SetActive(false);
              tr.gameObject.SetActive(false);
          }).SetEase(Ease.InBack);
        UIDO.UpdateGoldText();
        Debug.Log("close");
    }

    void UpdateExplainText()
    {
        // Checked on each opening, so the text follows whether a rewarded video is currently
        // ready.
        if (Ads.AdvertisementManager.Instance.RewardVideoReady)
        {
            tr.Find("Explain/Text").GetComponent<Text>().text = Language.GetEachTipsText();
        }
        else
        {
            tr.Find("Explain/Text").GetComponent<Text>().text = Language.ADNotReady();
        }
    }

    public void UpdateCountText()
    {
        countText.text = "3";
    }
}
