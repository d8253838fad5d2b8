/*
 * A picture combination lock: each object in changeTars gets a ClickToChangePic that cycles its
 * picture on click, and the current picture indices, written one after another, are compared with
 * CorrectKey. Without btnSwitch every click checks the code; with one, checking waits for
 * TryToOpen to be called. Success adds a step, runs ShowAndHide and stops further picture changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PictureKeyDoor : MonoBehaviour
{
    public GameObject btnSwitch;
    //应该挂载了ClickToChangePic组件的物体
    public List<GameObject> changeTars;
    public List<int> picStartNums;
    public List<Sprite> pictures;
    public string CorrectKey;
    string _nowKey;

    public List<string> Steps_Need;
    public string Steps_Add;

    public List<GameObject> OpenTars;
    public List<GameObject> CloseTars;
    public bool IsDestory = true;
    public string SceneName;
    public List<string> PathsOpenTars;
    public List<string> PathsCloseTars;
    bool isFinished;
    void Start()
    {
        for (int i = 0; i < changeTars.Count; i++)
        {
            // picStartNums needs an entry for each target; each entry is both the starting picture
            // index and the index of the starting sprite.
            changeTars[i].AddComponent<ClickToChangePic>().Sets(this, pictures[picStartNums[i]], picStartNums[i]);
        }

        if (btnSwitch != null)
        {
            btnSwitch.name = "SwitchButton";
            btnSwitch.AddComponent<ClickToChangePic>().Sets(this,null,0);
        }
    }

    public void ClickThePicture(ClickToChangePic child)
    {
        if (isFinished)
        {
            return;
        }
        // Wraps around: with 4 pictures, index 3 goes back to 0.
        child.pictureID++;
        if (child.pictureID >= pictures.Count)
        {
            child.pictureID = 0;
        }
        child.ChangeSprite(pictures[child.pictureID]);
        SoundsManager.PlaySound_Key();

        if (btnSwitch == null)
        {
            TryToOpen();
        }
    }

    /// <summary>
    /// 独立按钮或符合条件调用这个检查密码
    /// </summary>
    public void TryToOpen()
    {
        if (Steps_Need.Count > 0)
        {
            if (!Steps.CheckStep(Steps_Need))
            {
                return;
            }
        }

        // Indices 2, 0 and 3 build the key "203".
        _nowKey = string.Empty;
        foreach (GameObject child in changeTars)
        {
            _nowKey += child.GetComponent<ClickToChangePic>().pictureID.ToString();
        }
        if (_nowKey != CorrectKey)
        {
            return;
        }

        if (!string.IsNullOrEmpty(Steps_Add))
        {
            Steps.AddStep(Steps_Add);
        }

        ShowAndHide.ShowHide(SceneName, PathsCloseTars, PathsOpenTars, OpenTars, CloseTars,IsDestory);

        SoundsManager.PlaySound_OpenDoor();
        isFinished = true;
    }
}
