/*
 * A collectible UI item: a click, or a timer when autoPickup is set, checks the required steps and
 * the tool in use. It then registers the item through Tools.InitTools, saves it and removes linked
 * scene objects at once, while DOTween flies the visible image to Tools.bag. The flight's
 * callbacks consume named tools (DestoryTool), open or destroy scene paths (CloseSceneLoad),
 * optionally unload the tool in use and destroy the item. Those later steps share rawParent, the
 * container the item left, whose remaining child count is compared with closeUsingCount. The
 * finish flag lets OnDisable run the consume and close steps when the item goes away before the
 * flight ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// Receives clicks through the Image on this object, so that image's raycastTarget decides whether
/// the pointer can start the pickup.
/// </summary>
public class PickUpTool : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// 背后的物体是否会自己消失
    /// </summary>
    public bool autoPickup = false;

    /// <summary>
    /// Picks the type string handed to Tools.InitTools. CanOpen and Evidence also add a step named
    /// after this object. Evidence is also saved as evidence and may reveal a level marker.
    /// </summary>
    public ToolType type = ToolType.Untagged;
    /// <summary>
    /// 自动拾取时间
    /// </summary>
    public float autoPickupTime = 0.5f;

    /// <summary>
    /// 删除的是哪个道具
    /// </summary>
    public string DestoryToolName = string.Empty;
    public string destoryToolName2 = string.Empty;

    /// <summary>
    /// 删除的场景名
    /// </summary>
    public string SceneName;

    /// <summary>
    /// 删除的路径
    /// </summary>
    public string Path;

    /// <summary>
    /// Sprite name given to Tools.InitTools; when empty, the object's own name is used for it
    /// instead.
    /// </summary>
    public string SpriteName;
    public string combineName = string.Empty;
    public string usingName = string.Empty;
    public string Step_Add;
    public List<string> Step_Need;
    public int UseTimes = 1;
    /// <summary>
    /// Any negative value makes the consume, close and unload steps unconditional; zero or above
    /// makes them wait for rawParent to hold exactly this many children. Example: with 0 and three
    /// items in one container, each pickup moves its item out, so only a check that finds the
    /// container empty passes.
    /// </summary>
    public int closeUsingCount = -1;

    //关闭激活场景
    public string closeSceneNamePath = string.Empty;
    /// <summary>
    /// Paths relative to closeSceneNamePath under PanelManager.mainRoot, destroyed (close) or
    /// activated (open) by DoPathCloseOpen, with each path saved.
    /// </summary>
    public List<string> closeLoadPath;
    public List<string> openLoadPath;


    //关闭开启物体
    public GameObject close;
    public GameObject open;
    /// <summary>
    /// When set, PanelManager.UnLoadUsingTools is called after the flight, subject to the same
    /// closeUsingCount gate.
    /// </summary>
    public bool CloseUsing = false;

    //设置图片
    public Sprite pickSpirte;

    /// <summary>
    /// Set once the pickup is committed and cleared just before the flight destroys the item; it is
    /// only tested against a repeat pickup when Step_Need has entries.
    /// </summary>
    bool finish;
    Transform rawParent;
    void Start()
    {
        // The auto mode turns off the raycast so clicks are ignored, and calls PickUpThis by name
        // after autoPickupTime seconds, e.g. 0.5 s after Start.
        if (autoPickup)
        {
            GetComponent<Image>().raycastTarget = false;
            Invoke("PickUpThis", autoPickupTime);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (autoPickup)
        {
            return;
        }
        PickUpThis();
    }

    void PickUpThis()
    {
        // Either gate failing returns before any state changes, so the item stays clickable and
        // can be tried again later.
        if (Step_Need.Count > 0)
        {
            if (!Steps.CheckStep(Step_Need)|| finish)
            {
                return;
            }
        }
        if (usingName != string.Empty)
        {
            if (Tools.GetUsingName() != usingName)
            {
                return;
            }
        }
        // Kept before reparenting so the closeUsingCount checks can count the siblings left in the
        // original container.
        rawParent = transform.parent;
        SoundsManager.PlaySound_Pick();
        // Turning off the raycast stops a second click from starting another pickup while the item
        // flies.
        GetComponent<Image>().raycastTarget = false;

        if (!string.IsNullOrEmpty(Step_Add))
        {
            Steps.AddStep(Step_Add);
        }

        // Kills tweens already running on this transform so they cannot compete with the flight
        // tweens started below.
        transform.DOKill();
        finish = true;
        // Taken before SetParent, so the saved path names the item's original place rather than
        // the panel.
        string scenePath = GameSave.GetEntirePath(transform, string.Empty);
        GameSave.instance.SaveDeletePath(scenePath);
        // Moving under the panel is what takes the item out of rawParent, lowering its child count
        // by one for the closeUsingCount checks.
        transform.SetParent(PanelManager.GetInstance().panel);
        transform.rotation = Quaternion.Euler(Vector3.zero);
        

        // No children: the item flies itself. One child: the child is the visible tool and flies
        // while this image is cleared. Two or more: the item is destroyed at once with no flight.
        if (transform.childCount == 0)
        {
            if (pickSpirte != null)
            {
                GetComponent<Image>().sprite = pickSpirte;
            }
            // Phase one moves to the world origin (keeping z) and grows to 1.8 in 0.3 s. Its end
            // starts phase two, which flies to Tools.bag and shrinks to 0 in 0.3 s. The end of the
            // 0.6 s fade does the saving and cleanup, about 0.9 s after the click.
            transform.DOMove(new Vector3(0, 0, transform.position.z), 0.3f);
            transform.DOScale(1.8f, 0.3f).OnComplete(() => {
                DestoryTool();
                transform.DOMove(Tools.bag.position, 0.3f);
                transform.DOScale(0, 0.3f);
                transform.GetComponent<Image>().DOFade(0, 0.6f).OnComplete(() => {
                    // Saved again here because DestoryTool may have removed tools since the save
                    // made during the click.
                    GameSave.instance.SaveTools();
                    if (CloseUsing)
                    {
                        if (closeUsingCount >= 0)
                        {
                            // Counts the siblings left in the original container, which this item
                            // has already left.
                            if (rawParent.childCount == closeUsingCount)
                            {
                                PanelManager.UnLoadUsingTools();
                            }
                            else
                            {
                                Debug.Log(rawParent.childCount);
                            }
                        }
                        else
                        {
                            PanelManager.UnLoadUsingTools();
                        }
                    }
                    CloseSceneLoad();
                    if (close != null)
                    {
                        // Destroy is deferred to the end of the frame, so close.transform is still
                        // readable on the next line; the one-child branch saves first and destroys
                        // after, to the same effect.
                        Destroy(close);
                        GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(close.transform, string.Empty));
                    }

                    if (open != null)
                    {
                        open.SetActive(true);
                        GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(open.transform, string.Empty));
                    }

                    // Both steps have run, so the OnDisable that destroying triggers must not run
                    // them a second time.
                    finish = false;
                    Destroy(gameObject);
                });
            });
        }
        else if(transform.childCount == 1)
        {
            Transform _realTool = transform.GetChild(0);

            // The wrapper is made invisible and its image tweens killed, leaving only the child to
            // show the flight.
            GetComponent<Image>().color = Color.clear;
            GetComponent<Image>().DOKill();
            _realTool.GetComponent<Image>().raycastTarget = false;

            if (pickSpirte != null)
            {
                _realTool.GetComponent<Image>().sprite = pickSpirte;
            }
            // The child is detached to the item's current parent, the panel, so it keeps flying
            // and grows to 2.4 independently of the wrapper.
            _realTool.SetParent(transform.parent);
            _realTool.DOMove(new Vector3(0, 0, transform.position.z), 0.3f);
            _realTool.DOScale(2.4f, 0.3f).OnComplete(() => {
                DestoryTool();
                _realTool.DOMove(Tools.bag.position, 0.3f);
                _realTool.DOScale(0f, 0.3f);
                _realTool.GetComponent<Image>().DOFade(0, 0.6f).OnComplete(() => {
                    GameSave.instance.SaveTools();
                    Debug.Log("Save_Tool");
                    if (CloseUsing)
                    {
                        if (closeUsingCount >= 0)
                        {
                            if (rawParent.childCount == closeUsingCount)
                            {
                                PanelManager.UnLoadUsingTools();
                            }
                        }
                        else
                        {
                            PanelManager.UnLoadUsingTools();
                        }
                    }
                    CloseSceneLoad();
                    if (close != null)
                    {
                        GameSave.instance.SaveDeletePath(GameSave.GetEntirePath(close.transform, string.Empty));
                        Destroy(close);
                    }

                    if (open != null)
                    {
                        GameSave.instance.SaveOpenPath(GameSave.GetEntirePath(open.transform, string.Empty));
                        open.SetActive(true);
                    }

                    finish = false;
                    // The child is no longer under this object, so it has to be destroyed on its
                    // own.
                    Destroy(_realTool.gameObject);
                    Destroy(this.gameObject);
                });
            });
        }
        else
        {
            // Because finish is already true, OnDisable runs DestoryTool and CloseSceneLoad when
            // this goes; the unload, close and open steps of the flight are not run on this path.
            // Destroy is deferred, so the registration below still runs.
            Destroy(gameObject);
        }


        // Registration happens immediately, while any flight is still running. The object's name
        // is the tool's identity, and SpriteName, or the name again, selects its sprite.
        if (!string.IsNullOrEmpty(SpriteName))
        {
            if (type == ToolType.CanOpen)
            {
                Tools.InitTools(name, SpriteName, ToolType.CanOpen.ToString(), UseTimes, combineName);
            }
            else if(type == ToolType.Evidence)
            {
                Tools.InitTools(name, SpriteName, ToolType.Evidence.ToString(), UseTimes, combineName);
                GameSave.instance.SaveEvidences(name);
            }
            else
            {
                Tools.InitTools(name, SpriteName, string.Empty, UseTimes, combineName);
            }
            GameSave.instance.SaveTools();
            GameSave.instance.SaveDeletePath(scenePath);
            Debug.Log("Save_Tool");
        }
        else
        {
            if (type == ToolType.CanOpen)
            {
                Tools.InitTools(name, name, ToolType.CanOpen.ToString(), UseTimes, combineName);
            }
            else if (type == ToolType.Evidence)
            {
                Tools.InitTools(name, name, ToolType.Evidence.ToString(), UseTimes, combineName);
                GameSave.instance.SaveEvidences(name);
            }
            else
            {
                Tools.InitTools(name, name, string.Empty, UseTimes, combineName);
            }
            GameSave.instance.SaveTools();
            Debug.Log("Save_Tool");
        }

        // Removes a second object in the scene tree and saves its removal even when it is not
        // found. Example: SceneName "Room", an empty Path and item name "Key" look up "Room/Key"
        // and save "Mains/Room/Key".
        if (string.IsNullOrEmpty(SceneName))
        {
            Debug.Log(name + " : SceneName is Empty !");
        }
        else
        {
            if (string.IsNullOrEmpty(Path))
            {
                Transform wrongTars = PanelManager.mainRoot.Find(SceneName + "/" + name);
                if (wrongTars != null)
                {
                    Destroy(wrongTars.gameObject);
                }
                
                GameSave.instance.SaveDeletePath("Mains/" + SceneName + "/" + name);
            }
            else
            {
                Transform deleteTar = PanelManager.mainRoot.Find(SceneName + "/" + Path);
                if (deleteTar != null)
                {
                    Destroy(deleteTar.gameObject);
                }
               
                GameSave.instance.SaveDeletePath("Mains/" + SceneName + "/" + Path);
            }
        }

        // The added step is named after this object, so other components can list it among their
        // required steps.
        if (type == ToolType.CanOpen|| type == ToolType.Evidence)
        {
            Steps.AddStep(name);
        }

        // Evidence reveals a marker object on the panel for levels 1, 4 and 6, and for level 3
        // only for one named item; other levels reveal nothing.
        if (type == ToolType.Evidence)
        {
            if (GameStart.level == 1)
            {
                PanelManager.GetInstance().panel.Find("Options/Mask2/Things/L1/F1").gameObject.SetActive(true);
            }
            else if (GameStart.level == 3)
            {
                if (name == "Y3DogDaliyPaper")
                {
                    PanelManager.GetInstance().panel.Find("Options/Mask2/Things/L3/F3").gameObject.SetActive(true);
                }
            }
            else if (GameStart.level == 4)
            {
                PanelManager.GetInstance().panel.Find("Options/Mask2/Things/L4/F4").gameObject.SetActive(true);

            }
            else if (GameStart.level == 6)
            {
                PanelManager.GetInstance().panel.Find("Options/Mask2/Things/L6/F6").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// With closeUsingCount at zero or above, the named tools go only when exactly closeUsingCount
    /// children are left in the original container.
    /// </summary>
    void DestoryTool()
    {
        // Each named tool is looked up under Tools.ToolRoot and destroyed if found. Both names
        // share the closeUsingCount gate, so when that gate fails neither is removed.
        if (!string.IsNullOrEmpty(DestoryToolName))
        {
            if (closeUsingCount >= 0)
            {
                if (rawParent.childCount == closeUsingCount)
                {
                    Transform deleteTar = Tools.ToolRoot.Find(DestoryToolName);
                    if (deleteTar != null)
                    {
                        Destroy(deleteTar.gameObject);
                    }
                }
            }
            else
            {
                Transform deleteTar = Tools.ToolRoot.Find(DestoryToolName);
                if (deleteTar != null)
                {
                    Destroy(deleteTar.gameObject);
                }
            }
        }

        if (!string.IsNullOrEmpty(destoryToolName2))
        {
            if (closeUsingCount >= 0)
            {
                if (rawParent.childCount == closeUsingCount)
                {
                    Transform deleteTar = Tools.ToolRoot.Find(destoryToolName2);
                    if (deleteTar != null)
                    {
                        Destroy(deleteTar.gameObject);
                    }
                }
            }
            else
            {
                Transform deleteTar = Tools.ToolRoot.Find(destoryToolName2);
                if (deleteTar != null)
                {
                    Destroy(deleteTar.gameObject);
                }
            }
        }
    }

    void CloseSceneLoad()
    {
        // With the gate passing, the paths are applied only if closeLoadPath has entries, so
        // openLoadPath alone does nothing then; without a gate DoPathCloseOpen runs even when both
        // lists are empty.
        if (!string.IsNullOrEmpty(closeSceneNamePath))
        {
            if (closeUsingCount >= 0)
            {
                // Compares against rawParent, which this item has already left.
                if (rawParent.childCount == closeUsingCount)
                {
                    Debug.Log("closeScene2");
                    if (closeLoadPath.Count > 0)
                    {
                        DoPathCloseOpen();
                    }
                }
            }
            else
            {
                DoPathCloseOpen();
            }
        }
    }

    void DoPathCloseOpen()
    {
        Debug.Log("close");
        //关闭物体
        if (closeLoadPath.Count > 0)
        {
            // Each path is saved under the "Mains/" prefix whether or not the object was found
            // under PanelManager.mainRoot.
            foreach (string item in closeLoadPath)
            {
                Transform deleteTar = PanelManager.mainRoot.Find(closeSceneNamePath + "/" + item);
                if (deleteTar != null)
                {
                    Destroy(deleteTar.gameObject);
                }

                GameSave.instance.SaveDeletePath("Mains/" + closeSceneNamePath + "/" + item);
            }
        }
        //开启物体
        if (openLoadPath.Count > 0)
        {
            foreach (string item in openLoadPath)
            {
                Transform showTar = PanelManager.mainRoot.Find(closeSceneNamePath + "/" + item);
                if (showTar != null)
                {
                    showTar.gameObject.SetActive(true);
                }

                GameSave.instance.SaveOpenPath("Mains/" + closeSceneNamePath + "/" + item);
            }
        }
    }

    /// <summary>
    /// Runs the consume and close logic if the object is disabled or destroyed after pickup has
    /// begun and before the flight has run it.
    /// </summary>
    void OnDisable()
    {
        if (finish)
        {
            DestoryTool();
            CloseSceneLoad();
        }
    }

    /// <summary>
    /// Untagged passes an empty type string to Tools.InitTools.
    /// </summary>
    public enum ToolType
    {
        Untagged,
        CanOpen,
        Evidence
    }
}
