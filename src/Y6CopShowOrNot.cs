/*
 * With levels 1 to 4 finished and level 6 not, hides copMask. The first time, which setting
 * CopLeft to 6 marks, it also starts the j4 dialogue at order 1. If the level check fails, the
 * mask is left unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
public class Y6CopShowOrNot : MonoBehaviour
{
    public GameObject copMask;
    void Start()
    {
        if (Y6LevelPassManager.FinishLevel(1) && Y6LevelPassManager.FinishLevel(2) && Y6LevelPassManager.FinishLevel(3) && Y6LevelPassManager.FinishLevel(4) && !Y6LevelPassManager.FinishLevel(6))
        {
            Debug.Log(PlayerPrefs.GetInt("CopLeft"));
            if (PlayerPrefs.GetInt("CopLeft") != 6)
            {
                PlayerPrefs.SetInt("CopLeft", 6);
                var cs = Instantiate(Resources.Load<GameObject>("Em"), PanelManager.GetInstance().panel, false).AddComponent<ClickToShowDialogue>();
                cs.autoStart = true;
                cs.dialogueIndexes = new List<string>() { "j4" };
                cs.order = new List<int>() { 1 };
                copMask.SetActive(false);
                // Toggling off and on re-enables the dialogue component after its fields are set.
                cs.gameObject.SetActive(false); cs.gameObject.SetActive(true);
            }
            else copMask.SetActive(false);
        }
    }
}
