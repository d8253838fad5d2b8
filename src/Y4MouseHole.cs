/*
 * Handles a clickable mouse hole and the animation events around it. Clicking with Y4ToyCat fades
 * in a toy cat. Clicking with Y4CatBall fades in a ball, plays the real cat's animation for this
 * hole and records the hole in Y4Cat. Either way, the hole's name becomes a step and the hole
 * stops taking clicks. MouseMove chooses the mouse's run from those steps, and the remaining
 * public methods serve animations: fading the mouse, carrying and dropping the paper, and showing
 * a loss.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class Y4MouseHole : MonoBehaviour, IPointerClickHandler
{
    public string stepAdd;
    public GameObject toyCat;
    public GameObject realCat;
    public GameObject mouse, paper, ball;
    public void OnPointerClick(PointerEventData eventData)
    {
        PutCatOrToyBall();
    }
    void PutCatOrToyBall()
    {
        if (Tools.GetUsingName() == "Y4ToyCat") { PutToyCat(); }
        else if (Tools.GetUsingName() == "Y4CatBall") { PutToyBall(); }
        else { return; }
        // The step is the GameObject's name, so the holes must be named Y4CatHoleClick1 and
        // Y4CatHoleClick2 for MouseMove to see them. Turning off raycastTarget makes each hole
        // usable once.
        Steps.AddStep(name); GetComponent<Image>().raycastTarget = false;
        GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(transform));/*放入玩具后将划痕删去*/
    }
    void PutToyCat()
    {
        Tools.usingTool.GetComponent<ClickOnTools>().DecreaseUseTims();
        toyCat.SetActive(true);
        Image ima = toyCat.GetComponent<Image>(); ima.color = Color.clear;/*将玩具猫颜色设为透明然后渐变成不透明*/
        ima.DOColor(Color.white, 1.2f);
        GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(toyCat.transform));
        GameSave.instance.SaveTools();
    }
    void PutToyBall()
    {
        Tools.usingTool.GetComponent<ClickOnTools>().DecreaseUseTims();
        ball.SetActive(true);
        Image ima = ball.GetComponent<Image>(); ima.color = Color.clear;
        ima.DOColor(Color.white, .8f);
        // Any name other than Y4CatHoleClick1 counts as the second hole, both for the animation
        // and for the Y4Cat value 2 that Y4CatSave reads.
        if (name == "Y4CatHoleClick1") realCat.GetComponent<Animator>().Play("Y4Cat");/*真猫反应：把球拿到近处再让猫扑，所以需要两个动画*/
        else realCat.GetComponent<Animator>().Play("Y4CatMove2");/*记录放球时点击了哪个洞*/
        if (name == "Y4CatHoleClick1") PlayerPrefs.SetInt("Y4Cat", 1);
        else PlayerPrefs.SetInt("Y4Cat", 2);
        GameSave.instance.SaveTools();
    }
    public void AnimationFinish()
    {
        Animator anim = GetComponent<Animator>();
        // The null check lets this event run on objects that have no Animator.
        if (anim != null) anim.enabled = false;
    }
    public void MouseMove()
    {
        Animator anim = mouse.GetComponent<Animator>();
        anim.enabled = true;
        // First hole not done plays the top run; only the first done plays Y4MouseMove. With both
        // done, the third run plays and the paper click, mouse removal and Num39 swap are saved.
        if (!Steps.CheckStep(new List<string>() { "Y4CatHoleClick1" })) anim.Play("Y4MouseMoveTop");
        else if (!Steps.CheckStep(new List<string>() { "Y4CatHoleClick2" })) anim.Play("Y4MouseMove");
        else
        {
            anim.Play("Y4MouseMove3");
            GameSave.instance.SaveOpenPath("Mains/Y4/Loads/Y4Num39PaperClick");
            GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(mouse.transform));
            GameSave.instance.SaveOpenPath("Mains/Y4/Y4FalseNum39");
            GameSave.instance.SaveDeletePath("Mains/Y4/Y4Num39");
            Debug.Log("Save");
        }/*两次点击洞再跑出的老鼠是打不到的*/
    }
    public void MouseFade()/*老鼠出去，变透明*/
    {
        var image = GetComponent<Image>();
        image.DOFade(0, .6f).SetEase(Ease.Linear).OnComplete(() =>
        {
            Destroy(mouse);
        });
    }
    public void GetPaper()/*打中老鼠得到老鼠身上的纸*/
    {
        // The paper is re-parented to this hole so it moves with the animation. Its original path
        // is saved as deleted, so it is read first.
        GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(paper.transform));
        paper.transform.SetParent(transform);
    }
    public void ThrowOutPaper()/*纸扔到桌上*/
    {
        paper.transform.SetParent(PanelManager.mainRoot.Find("Y4"));
    }
    public void ShowPaperClick()
    {
        PanelManager.mainRoot.Find("Y4/Loads/Y4Num39PaperClick").gameObject.SetActive(true);
    }
    public void Lose()
    {
        Instantiate(Resources.Load<GameObject>("Lose1"), PanelManager.GetInstance().panel, false);
    }
}
