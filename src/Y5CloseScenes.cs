using UnityEngine;
public class Y5CloseScenes : MonoBehaviour
{
    public GameObject close;
    void Start()
    {
        // This hides the close control while the Catch popup is on screen.
        close.SetActive(false);
        // Level 5 is won here; Y6LevelPassManager.FinishLevel(5) reads this flag.
        PlayerPrefs.SetInt("Level5Pass", 6);
        Instantiate(Resources.Load<GameObject>("Catch"), PanelManager.GetInstance().panel, false);
    }
}
