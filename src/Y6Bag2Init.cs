/*
 * Outside level 6, hides itself. In level 6, adds each saved evidence name to the tool bar as an
 * Evidence item unless ToolRoot already has a child of that name.
 */
using UnityEngine;
public class Y6Bag2Init : MonoBehaviour
{
    void Start()
    {
        if (GameStart.level != 6) gameObject.SetActive(false);
        else
        {
            if (GameSave.instance.df.evidences != null)
                foreach (string ss in GameSave.instance.df.evidences)
                {
                    if (Tools.ToolRoot.Find(ss) == null)
                        Tools.InitTools(ss, ss, "Evidence", 1);
                }
            else  Debug.Log("null");
        }
    }
}
