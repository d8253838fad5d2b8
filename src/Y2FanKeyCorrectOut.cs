/*
 * On start, unloads scenes, hides the back-to-main button and saves the Y2Paper1 path as opened.
 * After 0.2 s, the object spins and glides to tarPos.
 */
using UnityEngine;
using DG.Tweening;
public class Y2FanKeyCorrectOut : MonoBehaviour
{
    void Start()
    {
        PanelManager.UnLoadScenes(); PanelManager.GetInstance().BackToMain.SetActive(false);
        GameSave.instance.SaveOpenPath("Secondary/Y2DogHouse/Y2Paper1"); 
        Invoke("MoveNow", .2f);
    }
    private void MoveNow()
    {
        // Four incremental loops of +180° take 1.2 s in all and give two full turns; the move runs
        // on for 1.8 s.
        transform.DORotate(new Vector3(0, 0, transform.rotation.eulerAngles.z + 180), .3f)
        .SetEase(Ease.Linear)
        .SetLoops(4, LoopType.Incremental);
        transform.DOMove(tarPos.position, 1.8f);
    }
    public Transform tarPos;
}
