/*
 * Activates go only the first time, marking its name with 6 in PlayerPrefs.
 */
using UnityEngine;

public class Y6ShowOnlyOnce : MonoBehaviour
{
    public GameObject go;

    private void Start()
    {
        if (PlayerPrefs.GetInt(go.name)==6) return;
        PlayerPrefs.SetInt(go.name,6);
        go.SetActive(true);
    }
}
