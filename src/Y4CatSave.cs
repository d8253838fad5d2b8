/*
 * Restores the cat after a reload. A Y4Cat value of 1 or 2 names the hole the ball went into, so
 * the animator stops, the cat sits on that hole and the hole is destroyed.
 */
using UnityEngine;
public class Y4CatSave : MonoBehaviour
{
    public Transform hole1, hole2;
    void Start()
    {
        if (PlayerPrefs.GetInt("Y4Cat") == 1)
        {
            GetComponent<Animator>().enabled = false;
            transform.position = hole1.position;
            Destroy(hole1.gameObject);
        }
        else if (PlayerPrefs.GetInt("Y4Cat") == 2)
        {
            GetComponent<Animator>().enabled = false;
            transform.position = hole2.position;
            Destroy(hole2.gameObject);
        }
    }
}
