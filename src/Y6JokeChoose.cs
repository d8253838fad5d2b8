/*
 * JokeMan(i) starts a JokeWrong dialogue and sets what it opens. Choice 3 switches it to
 * JokeCorrect, sets Y6Joke to 6, makes the L5 level button clickable, hides its F5 child and saves
 * Y6BigMask as deleted. Any other choice opens jokeWrong.
 */
using System.Collections.Generic;
using UnityEngine;
public class Y6JokeChoose : MonoBehaviour
{
    public GameObject jokeCorrect, jokeWrong;
    public void JokeMan(int i)
    {
        var src = Instantiate(Resources.Load<GameObject>("Em"), PanelManager.GetInstance().panel, false).AddComponent<ClickToShowDialogue>();
        src.autoStart = true;
        src.dialogueIndexes = new List<string>() { "JokeWrong" }; src.order = new List<int>() { 2 };
        src.gameObject.SetActive(false); src.gameObject.SetActive(true); src.doNotSave = true;
        if (i == 3)/*笑话是第三个选项*/
        {
            src.dialogueIndexes = new List<string>() { "JokeCorrect" };/*对白变更*/
            PlayerPrefs.SetInt("Y6Joke", 6);
            // This is the same L5 button that Y6LevelOpen unlocks on later loads from the Y6Joke
            // flag.
            var f5 = GameObject.Find("/Canvas/Panel/Options/Mask2/Things/L5");
            f5.GetComponent<UnityEngine.UI.Button>().interactable = true;
            f5.transform.Find("F5").gameObject.SetActive(false);
            src.open = jokeCorrect;
            GameSave.instance.SaveDeletePath("Mains/Y6/Y6BigMask");
        }
        else src.open = jokeWrong;
    }

}
