using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class Y5ClickSwitchLamp : MonoBehaviour,IPointerClickHandler
{
    /// <summary>
    /// This is static, so the lamp state is shared by every instance and lasts across scene loads
    /// within a session.
    /// </summary>
    static bool lighting;
    public GameObject nightBG, handLamp;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (nightBG != null)
        {
            var night = nightBG.GetComponent<Image>();
            Image lamp = null;
            if (handLamp != null)
            {
                lamp = handLamp.GetComponent<Image>();
                // Running fades are killed first, so a quick second tap starts from the current
                // alpha.
                lamp.DOKill();
            }
            night.DOKill();
            if (lighting && night!=null)
            {
                night.gameObject.SetActive(true);
                // The flag flips in OnKill, so it changes only when the fade finishes or is
                // killed. A tap that comes earlier still sees the old value.
                night.DOFade(1,.3f).OnKill(()=> { lighting = false;});
                if (lamp != null) lamp.DOFade(1, .3f);
            }/*右上角开灯*/
            else
            {
                night.DOFade(0, .3f).OnKill(() => { lighting = true;nightBG.SetActive(false); });
                if (lamp != null) lamp.DOFade(0,.3f);
                // After the hand lamp step, switching the light off is final. The switch and the
                // night overlay are removed and saved as deleted; the overlay once its fade ends.
                if (Steps.CheckStep("Y5HandLamp"))/*可以关灯后就不让开了*/
                {
                    Destroy(gameObject);Destroy(nightBG, .3f);
                    GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(gameObject.transform));
                    GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(nightBG.transform));
                }
            }
        }
    }
}
