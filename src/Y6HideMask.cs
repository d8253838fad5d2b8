/*
 * After 0.2 s, hides this object if Y6Joke is 6.
 */
using UnityEngine;
public class Y6HideMask : MonoBehaviour
{
    void Start()
    {
        Invoke("Hide", .2f);
    }
    void Hide()
    {
        if(PlayerPrefs.GetInt("Y6Joke")==6)gameObject.SetActive(false);
    }
}
