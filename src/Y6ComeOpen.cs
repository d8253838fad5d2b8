/*
 * The first click after Steps.CheckStep accepts Y6NoteBookOpen and Y6FlowerBlack shows open. The
 * opened flag ignores later clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
public class Y6ComeOpen : MonoBehaviour, IPointerClickHandler
{
    public GameObject open;
    bool opened;
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!opened)
        {
            if (Steps.CheckStep(new List<string>() { "Y6NoteBookOpen", "Y6FlowerBlack" }))
            {
                open.SetActive(true); opened = true;
            }
        }
    }
}
