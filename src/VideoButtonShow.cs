/*
 * Slides a rewarded-video button in and out on a timer and adds 3 to Counts when a video is
 * watched. Start checks ad readiness every 5 seconds to set whether the button takes clicks, and
 * schedules the first toggle. Each toggle tweens the button and schedules the next toggle when
 * that tween is killed, which by default includes when it finishes, so the cycle continues for as
 * long as the component lives.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class VideoButtonShow : MonoBehaviour
{
	public Button videoBtn;
    private int nowTime;
    public int showVideoBtnTime = 60;
    public int hideVideoBtnTime = 60;
    // Use this for initialization
    void Start()
	{
        
        // The first check runs after 1 second, then one every 5 seconds.
        InvokeRepeating("CheckReadyOrNot",1,5);

        videoBtn.onClick.AddListener(delegate
        {
            Ads.AdvertisementManager.Instance.ShowRewardVideo(delegate
            {
                PlayerPrefs.SetInt("Counts", PlayerPrefs.GetInt("Counts") + 3);
                UIDO.UpdateGoldText();
            });
        });

        Invoke("videoBtnControl",showVideoBtnTime);
    }
    /// <summary>
    /// The video button takes clicks only while a rewarded video is ready.
    /// </summary>
    void CheckReadyOrNot()
    {
        videoBtn.interactable = Ads.AdvertisementManager.Instance.RewardVideoReady;
    }
    public void videoBtnControl()
    {
        if (videoBtn.gameObject.activeSelf)
        {
            videoBtn.transform.DOLocalMoveY(100, 0.3f).SetEase(Ease.InBack).OnKill(delegate
            {
                videoBtn.gameObject.SetActive(false);
                // Only the toggle is cancelled; the CheckReadyOrNot repeat started in Start goes on.
                CancelInvoke("videoBtnControl");
                // Once hidden, the button stays away for showVideoBtnTime seconds before it slides
                // back in.
                Invoke("videoBtnControl", showVideoBtnTime);
            });

        }
        else
        {
            videoBtn.gameObject.SetActive(true);
            videoBtn.transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutBack).OnKill(delegate
            {
                CancelInvoke("videoBtnControl");
                // Once shown, the button stays for hideVideoBtnTime seconds.
                Invoke("videoBtnControl", hideVideoBtnTime);
            });
        }
    }
}
