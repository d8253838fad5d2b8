/*
 * Clicking shows showGo by fading its Image and child Text in over 0.4 seconds, then after 2
 * seconds fades them out and deactivates it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Y6PersonSpeak : MonoBehaviour, IPointerClickHandler
{
    public GameObject showGo;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are ignored while showGo is visible, so only one hide coroutine runs at a time.
        if (!showGo.activeInHierarchy)
        {
            ShowGo();
        }
    }

    private void ShowGo()
    {
        showGo.SetActive(true);
        var i = showGo.GetComponent<Image>();
        i.color = new Color(i.color.r, i.color.g, i.color.b, 0);
        i.DOFade(1, 0.4f);
        var t = showGo.GetComponentInChildren<Text>();
        t.color = new Color(t.color.r, t.color.g, t.color.b, 0);
        t.DOFade(1, 0.4f);
        StartCoroutine(HideGo(i, t));
    }

    private IEnumerator HideGo(Image i, Text t)
    {
        yield return new WaitForSeconds(2);
        // OnKill runs when the fade completes or is killed.
        i.DOFade(0, 0.4f).OnKill(() =>
        {
            showGo.SetActive(false);
        });
        t.DOFade(0, 0.4f);
    }
}
