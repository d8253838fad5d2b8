/*
 * Decides which levels count as finished and shows or hides its object from that. Levels 1, 3, 4
 * and 6 are finished when a named evidence is in the saved evidence list; levels 2 and 5 when a
 * PlayerPrefs flag equals 6. In Start, hide false keeps the object only if every level in
 * checkLevels is finished, and hide true hides it only then. With an empty checkLevels, the first
 * keeps it and the second hides it.
 */
using UnityEngine;
public class Y6LevelPassManager : MonoBehaviour
{
    public int[] checkLevels;
    public bool hide;
    private void Start()
    {
        if (!hide)
        {
            for (int i = 0; i < checkLevels.Length; i++)
            {
                if (!FinishLevel(checkLevels[i])) gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < checkLevels.Length; i++)
            {
                if (!FinishLevel(checkLevels[i])) return;
            }
            gameObject.SetActive(false);
        }
    }
    public static bool FinishLevel(int level)
    {
        if (level == 1) return HaveEvidence("Y1EvidenceMP3") || HaveEvidence("Y1Radio");
        else if (level == 2) return PlayerPrefs.GetInt("Y2Paper") == 6;
        else if (level == 3) return HaveEvidence("Y3DogDaliyPaper");
        else if (level == 4) return HaveEvidence("Y4DogNet");
        else if (level == 5) return PlayerPrefs.GetInt("Level5Pass") == 6;
        else if (level == 6) return HaveEvidence("Y6Information");
        // Any other level number is never finished.
        return false;
    }
    public static bool HaveEvidence(string name)
    {
        // A null evidence list means no evidence is held.
        if (GameSave.instance.df.evidences == null) return false;
        for (int i = 0; i < GameSave.instance.df.evidences.Length; i++)
        {
            if (GameSave.instance.df.evidences[i] == name) return true;
        }
        return false;
    }
    public static bool Finish1_4()
    {
        return FinishLevel(1) && FinishLevel(2) && FinishLevel(3) && FinishLevel(4);
    }
}
