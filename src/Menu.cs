using UnityEngine.SceneManagement;

public static class Menu
{
    /// <summary>
    /// Build index 0 is the menu and 1 the game scene, where GameStart loads the level.
    /// </summary>
    public static void PlayGame(int level)
    {
        GameStart.level = level;
        SceneManager.LoadScene(1);
    }
}
