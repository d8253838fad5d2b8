/*
 * Scales tr up from zero over 0.4 s on start. A click shrinks it with an InBack ease, and the
 * object is destroyed when that tween is killed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
public class Y6ClickClose:MonoBehaviour,IPointerClickHandler
{
    bool closing;
    public Transform tr;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!closing) Close();
    }
    void Start()
    {
        tr.localScale = Vector3.zero;
        tr.DOScale(1, .4f);
    }
    void Close()
    {
        closing = true;
        // Stops the opening tween so only the shrink drives the scale.
        tr.DOKill();
        tr.DOScale(0, .4f).SetEase(Ease.InBack).OnKill(() => Destroy(gameObject));
    }
}
