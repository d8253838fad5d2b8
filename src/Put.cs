/*
 * A placement target: a click that passes the step and tool-in-use gates adds a step, opens and
 * destroys objects found by path under SceneName in PanelManager.mainRoot, saving each change. It
 * then uses up or destroys tools and runs a two-stage fade. FirstFade fades ShowTars in and
 * HideTars out; the ends of those fades call FinalFade, which fades FinalShowTars in and
 * FinalHideTars out and destroys HideTars. hasWork keeps the second stage to one run however many
 * callbacks reach it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Put : MonoBehaviour, IPointerClickHandler
{
    public List<string> Step_Need;
    public string UsingName;
    public string Step_Add;
    public float ShowTime = 1f;

    public string SceneName = string.Empty;
    /// <summary>
    /// 使用成功后销毁的工具
    /// </summary>
    public string DestoryToolName = string.Empty;

    //第一阶段
    public List<GameObject> ShowTars;//show1
    public List<GameObject> FinalShowTars;//show2
    public List<GameObject> FinalHideTars;//hide2
    public List<GameObject> HideTars;//hide1
    //Path
    public List<string> ShowPaths;
    public List<string> HidePaths;

    /// <summary>
    /// Only turns off this object's raycast; when false, every later valid click repeats all the
    /// effects.
    /// </summary>
    public bool onlyOnce = true;
    /// <summary>
    /// When set, ShowTars fade back out and are destroyed after appearing, and their open paths are
    /// not saved.
    /// </summary>
    public bool WillDisappear = false;
    bool hasWork;

    public string FinalOpenInScenePath;
    public string FinalCloseInScenePath;
    public bool destory = true;

    public void OnPointerClick(PointerEventData eventData)
    {
        // The sound plays before the gates, so it is heard on refused clicks too.
        SoundsManager.PlaySound_PutOrDoor();
        if (Step_Need.Count > 0)
        {
            if (!Steps.CheckStep(Step_Need))
            {
                Debug.Log("Step not finish");
                return;
            }
        }
        if (!string.IsNullOrEmpty(UsingName))
        {
            if (Tools.GetUsingName() != UsingName)
            {
                Debug.Log("Usingtool wrong : " + UsingName + " : " + Tools.GetUsingName());
                return;
            }
        }

        if (onlyOnce)
        {
            GetComponent<Image>().raycastTarget = false;
        }

        if (!string.IsNullOrEmpty(Step_Add))
        {
            Steps.AddStep(Step_Add);
        }

        
        // All path edits need SceneName; with it empty, only the tool use and the fades below
        // happen.
        if (!string.IsNullOrEmpty(SceneName))
        {
            //Show
            if (ShowPaths.Count > 0)
            {
                foreach (string item in ShowPaths)
                {
                    PanelManager.mainRoot.Find(SceneName + "/" + item).gameObject.SetActive(true);
                    GameSave.instance.SaveOpenPath("Mains/" + SceneName + "/" + item);
                }
            }

            //Hide
            if (HidePaths.Count > 0)
            {
                foreach (string item in HidePaths)
                {
                    Destroy(PanelManager.mainRoot.Find(SceneName + "/" + item).gameObject);
                    GameSave.instance.SaveDeletePath("Mains/" + SceneName + "/" + item);
                }
            }

            // The save paths for these two targets are written whether or not the object exists.
            if (!string.IsNullOrEmpty(FinalOpenInScenePath))
            {
                // Like the save path, the lookup is prefixed with SceneName.
                Transform tar = PanelManager.mainRoot.Find(SceneName + "/" + FinalOpenInScenePath);
                if (tar != null)
                {
                    tar.gameObject.SetActive(true);
                }
                GameSave.instance.SaveOpenPath("Mains/" + SceneName + "/" + FinalOpenInScenePath);
                Debug.Log("Save_Open");
            }

            if (!string.IsNullOrEmpty(FinalCloseInScenePath))
            {
                Transform tar = PanelManager.mainRoot.Find(SceneName + "/" + FinalCloseInScenePath);
                if (tar != null)
                {
                    Destroy(tar.gameObject);
                }
                GameSave.instance.SaveDeletePath("Mains/" + SceneName + "/" + FinalCloseInScenePath);
                Debug.Log("Save_Hide");
            }
        }

        if (!string.IsNullOrEmpty(UsingName))
        {
            // UsingName has already matched the tool in use, so this lowers that tool's remaining
            // uses.
            Tools.usingTool.GetComponent<ClickOnTools>().DecreaseUseTims();
        }
        if (!string.IsNullOrEmpty(DestoryToolName))
        {
            Destroy(Tools.ToolRoot.Find(DestoryToolName).gameObject);
        }

        FirstFade();

    }

    void FirstFade()
    {
        // Each shown target is activated and faded in over ShowTime; the end of each fade calls
        // FinalFade, which hasWork limits to one run.
        if (ShowTars.Count > 0)
        {
            foreach (GameObject item in ShowTars)
            {
                if (!WillDisappear)
                {
                    GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(item.transform, string.Empty));
                }
                item.gameObject.SetActive(true);
                Image imaShow = item.GetComponent<Image>();
                if (imaShow != null)
                {
                    // A clickable target has its raycast turned off during the fade and restored
                    // at the end, so it cannot be clicked while appearing.
                    if (imaShow.raycastTarget)
                    {
                        imaShow.raycastTarget = false;
                        // OnKill fires when the tween is killed, which DOTween does on completion
                        // by default and also on an early kill, so the second stage starts either
                        // way.
                        imaShow.DOFade(1, ShowTime).OnKill(() => {
                            imaShow.raycastTarget = true;
                            FinalFade();
                            if (WillDisappear)
                            {
                                imaShow.DOFade(0, ShowTime).OnKill(() => {
                                    Destroy(imaShow.gameObject);
                                });
                            }
                            GameSave.instance.SaveTools();
                            Debug.Log("Save_Put");
                        });
                    }
                    else
                    {

                        imaShow.DOFade(1, ShowTime).OnKill(() => {
                            if (WillDisappear)
                            {
                                imaShow.DOFade(0, ShowTime).OnKill(() => {
                                    Destroy(imaShow.gameObject);
                                });
                            }
                            FinalFade();
                            GameSave.instance.SaveTools();
                            Debug.Log("Save_Put");
                        });
                    }
                }
            }
        }

        // Hidden targets have their delete path saved at once. After fading out they are destroyed
        // here only when there is no second stage; otherwise FinalFade destroys them.
        if (HideTars.Count > 0)
        {
            foreach (GameObject item in HideTars)
            {
                GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(item.transform, string.Empty));
                Image ima = item.GetComponent<Image>();
                if (ima != null)
                {
                    ima.DOFade(0, ShowTime).OnKill(() => {
                        if (FinalShowTars.Count <= 0 && FinalHideTars.Count <= 0)
                        {
                            Destroy(item);
                            GameSave.instance.SaveTools();
                            Debug.Log("Save_Put");
                        }
                        // With no ShowTars, the end of a hide fade is what starts the second
                        // stage.
                        if (ShowTars.Count <= 0)
                        {
                            FinalFade();
                            GameSave.instance.SaveTools();
                            Debug.Log("Save_Put");
                        }
                    });
                }
                else
                {
                    // FinalFade is started only from fade callbacks. It runs only if some ShowTars
                    // entry has an Image, or some HideTars entry has one while ShowTars is empty.
                    if (FinalShowTars.Count <= 0 && FinalHideTars.Count <= 0)
                    {
                        Destroy(item);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 第二部分
    /// </summary>
    void FinalFade()
    {
        // hasWork is never reset, so the second stage runs once per component even when onlyOnce
        // is false.
        if (!hasWork)
        {
            hasWork = true;
            if (FinalShowTars.Count > 0)
            {
                foreach (GameObject item in FinalShowTars)
                {
                    GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(item.transform, string.Empty));
                    item.gameObject.SetActive(true);
                    Image imaShow = item.GetComponent<Image>();
                    if (imaShow != null)
                    {
                        // A clickable target destroys all HideTars once it has faded in; a
                        // non-clickable one just fades in.
                        if (imaShow.raycastTarget)
                        {
                            imaShow.raycastTarget = false;
                            imaShow.DOFade(1, ShowTime).OnKill(() => {
                                imaShow.raycastTarget = true;
                                if (HideTars.Count > 0)
                                {
                                    foreach (GameObject i in HideTars)
                                    {
                                        Destroy(i);
                                    }
                                }
                            });
                        }
                        else
                        {
                            imaShow.DOFade(1, ShowTime);
                        }
                    }
                }
            }

            if (FinalHideTars.Count > 0)
            {
                foreach (GameObject item in FinalHideTars)
                {
                    GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(item.transform, string.Empty)); 
                    Image imaShow = item.GetComponent<Image>();
                    if (imaShow != null)
                    {

                        imaShow.DOFade(0, ShowTime).OnKill(() => {
                            // Hiding targets destroy HideTars only when no FinalShowTars will do
                            // it, then destroy themselves; targets without an Image are destroyed
                            // at once.
                            if (HideTars.Count > 0 && FinalShowTars.Count <= 0)
                            {
                                foreach (GameObject i in HideTars)
                                {
                                    Destroy(i);
                                }
                            }
                            Destroy(imaShow.gameObject);
                        });
                    }
                    else
                    {
                        Destroy(item.gameObject);
                    }
                }
            }
        }
    }
}
