/*
 * If Y6Joke is 6 at start, makes the L5 level button clickable. OpenLevel5 is static and finds the
 * button by path.
 */
using UnityEngine;
public class Y6LevelOpen : MonoBehaviour
{
    void Start()
    {
        if (PlayerPrefs.GetInt("Y6Joke") == 6)/*穿越之后打开level5*/
        {
            OpenLevel5();
        }
    }
    public static void OpenLevel5()
    {
        GameObject.Find("Canvas/Panel/Options/Mask2/Things/L5").GetComponent<UnityEngine.UI.Button>().interactable = true;
    }
}
