using UnityEngine;
public class Y5CloseScenes : MonoBehaviour
{
    public GameObject close;
    void Start()
    {
        // This hides the close control while the Catch popup is on screen.
        close.SetActive(false);
        Instantiate(Resources.Load<GameObject>("Catch"), PanelManager.GetInstance().panel, false);
    }
}
