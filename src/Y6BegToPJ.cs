/*
 * Spawns BegToPJ under the panel when the current level is 2 or 4.
 */
using UnityEngine;
public class Y6BegToPJ : MonoBehaviour
{
    void Start()
    {
        if (GameStart.level == 2 || GameStart.level == 4)
            Instantiate(Resources.Load<GameObject>("BegToPJ"), PanelManager.GetInstance().panel, false);
    }
}
