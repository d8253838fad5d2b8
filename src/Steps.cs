using System.Collections.Generic;

/// <summary>
/// The level's finished steps, kept in its save record.
/// </summary>
public static class Steps
{
    public static void AddStep(string name)
    {
        GameSave.instance.SaveStep(name);
    }

    public static bool CheckStep(string name)
    {
        string[] done = GameSave.instance.df.finishSteps;
        return done != null && System.Array.IndexOf(done, name) >= 0;
    }

    /// <summary>
    /// True when every step in the list is done.
    /// </summary>
    public static bool CheckStep(List<string> names)
    {
        foreach (string name in names)
        {
            if (!CheckStep(name))
            {
                return false;
            }
        }
        return true;
    }

    public static void ClearSteps()
    {
        GameSave.instance.df.finishSteps = new string[0];
    }
}
