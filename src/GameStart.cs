/*
 * Loads the content for the selected level when the scene starts. It shows an interstitial ad
 * first, then loads the matching prefab into the main root and swaps the background sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameStart : MonoBehaviour
{
    /// <summary>
    /// Static, so it carries the chosen level across scene loads; GameSave uses it to pick its save
    /// key.
    /// </summary>
    public static int level;

    /// <summary>
    /// Indexed by level minus one, so it needs at least as many sprites as the highest level used.
    /// </summary>
    public List<Sprite> vagueMains;

    private void Start()
    {
        PanelManager pm = PanelManager.GetInstance();
        Ads.AdvertisementManager.Instance.ShowInterstitial();
        // Only levels 1 to 6 load a prefab; any other value loads nothing.
        if (level == 1)
        {
            PanelManager.GetInstance().Load("Y1", "Y1", PanelManager.mainRoot);
        }
        else if (level == 2)
        {
            PanelManager.GetInstance().Load("Y2", "Y2", PanelManager.mainRoot);
        }
        else if (level == 3)
        {
            PanelManager.GetInstance().Load("Y3", "Y3", PanelManager.mainRoot);
        }
        else if (level == 4)
        {
            PanelManager.GetInstance().Load("Y4", "Y4", PanelManager.mainRoot);
        }
        else if (level == 5)
        {
            PanelManager.GetInstance().Load("Y5", "Y5", PanelManager.mainRoot);
        }
        else if (level == 6)
        {
            PanelManager.GetInstance().Load("Y6", "Y6", PanelManager.mainRoot);
        }

        // Runs for any positive level, including ones above 6 that loaded no prefab.
        if (level > 0)
        {
            PanelManager.pageRoot.Find("VagueMain").GetComponent<Image>().sprite = vagueMains[level - 1];
        }
    }
}
