/*
 * On start, a correct instance starts game 5 through Menu.PlayGame; otherwise it spawns
 * ChooseWrong under the panel.
 */
using UnityEngine;
public class Y6JokeCorrect : MonoBehaviour
{
    public bool correct;
    void Start()
    {
        if (correct) Menu.PlayGame(5);
        else Instantiate(Resources.Load("ChooseWrong"), PanelManager.GetInstance().panel, false);
    }
}
