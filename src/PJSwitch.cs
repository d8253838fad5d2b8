using UnityEngine;

/// <summary>
/// Whether rating the game earns coins; off unless the scene turns it on.
/// </summary>
public class PJSwitch : MonoBehaviour
{
    public static bool switchOpen;

    public bool open;

    void Awake()
    {
        switchOpen = open;
    }
}
