/*
 * Drives a two-part drawer through four states and stores the state as an int in PlayerPrefs key
 * Y3Drawer. A click first re-adds to the tool bar the item that the current state holds. It then
 * reads the tool in use: the key or a bone opens the upper drawer with that item inside, the FaMa
 * opens the lower one, and anything else closes it. UpdateState shows the matching sprites and the
 * Y3 out-of-drawer objects, then saves tools. Start restores the saved state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class Y3DrawerPut : MonoBehaviour, IPointerClickHandler
{
    DrawerState nowState;
    public GameObject up, down, keyIn, boneIn, head;
    public void OnPointerClick(PointerEventData eventData)
    {
        // The current state's item goes back to the tool bar before the tool in use is checked.
        switch (nowState)
        {
            case DrawerState.DownOpen:
                Tools.InitTools("Y3FaMa", "Y3FaMa", string.Empty, 1);
                break;
            case DrawerState.UpOpen_Bone:
                Tools.InitTools("Y3Bone", "Y3Bone", string.Empty, 1);
                break;
            case DrawerState.UpOpen_Key:
                Tools.InitTools("Y3Key", "Y3Key", string.Empty, 1);
                break;
        }
        if (Tools.GetUsingName() == "Y3Key")
        {
            nowState = DrawerState.UpOpen_Key;
            Tools.usingTool.GetComponent<ClickOnTools>().DecreaseUseTims();
        }
        else if (Tools.GetUsingName() == "Y3FaMa")
        {
            nowState = DrawerState.DownOpen;
            Tools.usingTool.GetComponent<ClickOnTools>().DecreaseUseTims();
        }
        else if (Tools.GetUsingName() == "Y3Bone" || Tools.GetUsingName() == "Y3Bone2")
        {
            nowState = DrawerState.UpOpen_Bone;
            Tools.usingTool.GetComponent<ClickOnTools>().DecreaseUseTims();
        }
        else nowState = DrawerState.Close;
        UpdateState();
        PlayerPrefs.SetInt("Y3Drawer", (int)nowState);
    }
    private void Start()
    {
        // An unset key reads 0, which is UpOpen_Key, so a fresh save starts with the upper drawer
        // open and the key inside.
        nowState = (DrawerState)PlayerPrefs.GetInt("Y3Drawer");
        UpdateState();
    }
    /// <summary>
    /// Member order fixes the saved ints: UpOpen_Key 0, Close 1, UpOpen_Bone 2, DownOpen 3.
    /// Reordering changes what saved values mean.
    /// </summary>
    enum DrawerState
    {
        UpOpen_Key,Close,UpOpen_Bone,DownOpen
    }
    private void UpdateState()
    {
        // Hiding every part first lets each case turn on only its own parts.
        SetAllFalse();
        switch (nowState)
        {
            case DrawerState.Close:
                head.SetActive(true);
                PanelManager.mainRoot.Find("Y3/Y3DrawerOutUp").gameObject.SetActive(false);
                PanelManager.mainRoot.Find("Y3/Y3DrawerOutDown").gameObject.SetActive(false);
                break;
            case DrawerState.DownOpen:
                down.SetActive(true);
                PanelManager.mainRoot.Find("Y3/Y3DrawerOutUp").gameObject.SetActive(false );
                PanelManager.mainRoot.Find("Y3/Y3DrawerOutDown").gameObject.SetActive(true);
                break;
            case DrawerState.UpOpen_Key:
                up.SetActive(true);
                keyIn.SetActive(true);
                PanelManager.mainRoot.Find("Y3/Y3DrawerOutDown").gameObject.SetActive(false);
                PanelManager.mainRoot.Find("Y3/Y3DrawerOutUp").gameObject.SetActive(true);
                break;
            case DrawerState.UpOpen_Bone:
                up.SetActive(true);
                boneIn.SetActive(true);
                PanelManager.mainRoot.Find("Y3/Y3DrawerOutDown").gameObject.SetActive(false);
                PanelManager.mainRoot.Find("Y3/Y3DrawerOutUp").gameObject.SetActive(true);
                break;
        }
        GameSave.instance.SaveTools();
    }

    private void SetAllFalse()
    {
        up.SetActive(false);
        down.SetActive(false);
        head.SetActive(false);
        keyIn.SetActive(false);
        boneIn.SetActive(false);
    }
}
