/*
 * Click handler for the report. Once level 6 counts as finished, it either swaps the selected
 * Y6Information tool for Y6Information2 evidence or opens the Y6Report panel; otherwise a cop
 * dialogue fades in and out. Start removes Y6Information whenever Y6Information2 is already in the
 * inventory.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Y6ShowReport : MonoBehaviour, IPointerClickHandler
{
    public GameObject open;


    public GameObject copDia;

    private void Start()
    {
        if (Tools.ToolRoot.Find("Y6Information2") != null)
        {
            var tempT = Tools.ToolRoot.Find("Y6Information");
            if (Tools.ToolRoot.Find("Y6Information") != null)
            {
                Destroy((tempT.gameObject));
            }
        }
        else if (Tools.ToolRoot.Find("Y6Information") != null)
        {
            // Only Y6Information is present here, so it is passed to Tools.InitTools again and the
            // evidence view is shown.
            Tools.InitTools("Y6Information", "Y6Information", string.Empty, 1, string.Empty);
            Tools.instance.ShowEvidence(true);
        }
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        if (Y6LevelPassManager.FinishLevel(6))
        {
            //出现工牌界面
            if (Tools.GetUsingName() == "Y6Information")
            {
                if (open != null)
                {
                    open.SetActive(true);
                }

                // Adds Y6Information2 as evidence, spends one use of the selected tool, removes
                // Y6Information, then saves the tools.
                Tools.InitTools("Y6Information2", "Y6Information2", "Evidence", 1, string.Empty);
                Tools.usingTool.GetComponent<ClickOnTools>().DecreaseUseTims();
                Destroy((Tools.ToolRoot.Find("Y6Information").gameObject));
                GameSave.instance.SaveTools();
                Tools.instance.ShowEvidence(true);
            }
            else
            {
                // Transform.Find also finds hidden children, so the hidden report opens here.
                var y6Report = PanelManager.GetInstance().panel.Find("Y6Report");
                if (y6Report != null)
                {
                    y6Report.gameObject.SetActive(true);
                    // Without Y3Photo1 evidence the Joke option is hidden; it is not reactivated
                    // here when the evidence exists.
                    if (!Y6LevelPassManager.HaveEvidence("Y3Photo1"))
                    {
                        var joke = y6Report.Find("Joke");
                        if (joke != null)
                        {
                            joke.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        else
        {
            // Fades copDia in over 0.4 seconds; HideGo fades it out 2 seconds later and
            // deactivates it when the Image fade ends.
            copDia.SetActive(true);
            var i = copDia.GetComponent<Image>();
            i.color = new Color(i.color.r, i.color.g, i.color.b, 0);
            i.DOFade(1, 0.4f);
            var t = copDia.GetComponentInChildren<Text>();
            t.color = new Color(t.color.r, t.color.g, t.color.b, 0);
            t.DOFade(1, 0.4f);
            StartCoroutine(HideGo(i, t));
        }
    }

    IEnumerator HideGo(Image i, Text t)
    {
        yield return new WaitForSeconds(2);
        i.DOFade(0, 0.4f).OnKill(() => { copDia.SetActive(false); });
        t.DOFade(0, 0.4f);
    }
}
