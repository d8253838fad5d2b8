/*
 * Persists a player's progress in PlayerPrefs as JSON and restores it into the scene when the
 * scene starts. Awake fills the shared DataForSave from a per-level key ("Y" plus
 * GameStart.level), then overlays its evidences array from a separate "Evidences" key kept across
 * levels. Start replays that data in order: finished steps, tools, opened objects, then destroyed
 * objects. Each Save method merges one value into the in-memory arrays without duplicates and
 * writes the whole record back at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameSave : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can only use it after this component has awoken; the saving
    /// methods all go through it rather than this.
    /// </summary>
    public static GameSave instance;
    /// <summary>
    /// Starts with every array null; the loaders below check for null before reading.
    /// </summary>
    public DataForSave df = new DataForSave();

    private void Awake()
    {
        instance = this;

        #region Level
        // PlayerPrefs returns an empty string for a missing key, so a level with no save keeps the
        // fresh DataForSave.
        string evidenceJson = PlayerPrefs.GetString("Y" + GameStart.level.ToString());
        if (evidenceJson != string.Empty)
        {
            instance.df = JsonUtility.FromJson<DataForSave>(evidenceJson);
        }
        #endregion

        #region Evidences
        // Runs after the level load on purpose, so the shared evidences replace whatever evidences
        // the level record held.
        string evidencesJson = PlayerPrefs.GetString("Evidences");
        if (evidencesJson != string.Empty)
        {
            instance.df.evidences = JsonUtility.FromJson<DataForSave>(evidencesJson).evidences;
        }
        #endregion
    }

    private void Start()
    {
        PanelManager pm = PanelManager.GetInstance();
        // OpenOjs must run before DeletOjs: it skips paths that are also listed for deletion, and
        // DeletOjs then destroys those objects.
        AddSteps();
        InitTools();
        OpenOjs();
        DeletOjs();
    }

    /// <summary>
    /// Rebuilds the array as a list to add one name, ignoring duplicates, then writes only to the
    /// "Evidences" key; the whole record is serialized, but Awake reads back only its evidences.
    /// </summary>
    public void SaveEvidences(string name)
    {
        List<string> evidences = new List<string>();
        if (instance.df.evidences != null && instance.df.evidences.Length > 0)
        {
            foreach (string e in instance.df.evidences)
            {
                evidences.Add(e);
            }
        }

        if (!evidences.Contains(name))
        {
            evidences.Add(name);
        }

        instance.df.evidences = evidences.ToArray();

        SaveEvidencesToJson();
    }

    private void AddSteps()
    {
        if (instance.df.finishSteps != null && instance.df.finishSteps.Length > 0)
        {
            foreach (string s in instance.df.finishSteps)
            {
                Steps.AddStep(s);
                Debug.Log(s);
            }
        }
    }

    private void InitTools()
    {
        if (instance.df.toolsHaving != null && instance.df.toolsHaving.Length > 0)
        {
            for (int i = 0; i < instance.df.toolsHaving.Length; i++)
            {
                // Tools already present under ToolRoot by name are not created again.
                if (Tools.ToolRoot.Find(instance.df.toolsHaving[i]) == null)
                {

                    // The five tool arrays are parallel and indexed together, so they must have
                    // equal lengths, as DelaySaveTools writes them.
                    Tools.InitTools(instance.df.toolsHaving[i], instance.df.toolsHaving[i], instance.df.toolsTags[i], instance.df.toolsTimes[i], instance.df.toolsCombineName[i]);
                }
            }
        }
    }

    /// <summary>
    /// Paths are relative to the panel's transform, as built by GetEntirePath; a path that no
    /// longer resolves is skipped silently.
    /// </summary>
    public void OpenOjs()
    {
        if (instance.df.openPath != null && instance.df.openPath.Length > 0)
        {
            List<string> deletePath = new List<string>();
            deletePath.AddRange(instance.df.deletePath);
            foreach (string s in instance.df.openPath)
            {
                if (!deletePath.Contains(s))
                {
                    Transform opOj = PanelManager.GetInstance().panel.Find(s);
                    if (opOj != null)
                    {
                        opOj.gameObject.SetActive(true);
                        #region Use Image
                        Image im = opOj.GetComponent<Image>();
                        if (im != null)
                        {
                            // Resets any tint to white so a restored object looks fully shown.
                            im.color = Color.white;
                        }
                        #endregion
                    }
                }
            }
        }
    }

    public void DeletOjs()
    {
        if (instance.df.deletePath != null && instance.df.deletePath.Length > 0)
        {
            foreach (string s in instance.df.deletePath)
            {
                Transform opOj = PanelManager.GetInstance().panel.Find(s);
                if (opOj != null)
                {
                    Destroy(opOj.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Searches depth-first: direct child first, then for each child its own direct child and then
    /// its whole subtree, returning the first match or null.
    /// </summary>
    private Transform FindByName(string name, Transform parent)
    {
        Debug.Log(parent.name);
        Transform child = null;
        if (parent.childCount > 0)
        {
            child = parent.Find(name);
            if (child != null)
            {
                return child;
            }
            else
            {
                for (int i = 0; i < parent.childCount; i++)
                {
                    Transform t = parent.GetChild(i);
                    child = t.Find(name);

                    if (child != null)
                    {
                        return child;
                    }

                    child = FindByName(name, t);
                    if (child != null)
                    {
                        return child;
                    }
                }
            }
        }
        return child;
    }

    /// <summary>
    /// Same merge-without-duplicates pattern as the other Save methods; the result goes to the
    /// per-level key.
    /// </summary>
    public void SaveStep(string strs)
    {
        List<string> step = new List<string>();
        if (instance.df.finishSteps != null && instance.df.finishSteps.Length > 0)
        {
            foreach (string s in instance.df.finishSteps)
            {
                step.Add(s);
            }
        }

        if (!step.Contains(strs))
        {
            step.Add(strs);
        }
        instance.df.finishSteps = step.ToArray();
        SaveDataToJson();
    }

    public void SaveTools()
    {
        StartCoroutine(DelaySaveTools());
    }

    IEnumerator DelaySaveTools()
    {
        // The snapshot of ToolRoot is taken 0.1 seconds after SaveTools is called, not at the call
        // itself.
        yield return new WaitForSeconds(0.1f);

        // toolsHaving is rebuilt from the current children, while toolsGot keeps every name ever
        // seen and only grows.
        List<string> toolsHaving = new List<string>();
        List<string> toolsGot = new List<string>();
        List<string> toolsTag = new List<string>();
        List<int> toolsTime = new List<int>();
        List<string> toolsCN = new List<string>();

        if (instance.df.toolsGot != null)
        {
            toolsGot.AddRange(instance.df.toolsGot);
        }


        foreach (Transform i in Tools.ToolRoot)
        {
            toolsHaving.Add(i.name);
            if (!toolsGot.Contains(i.name))
            {
                toolsGot.Add(i.name);
            }

            // Only the tags "CanOpen" and "Evidence" are kept; any other tag is stored as an empty
            // string so indexes stay aligned.
            if (i.tag == "CanOpen" || i.tag == "Evidence")
            {
                toolsTag.Add(i.tag);
            }
            else
            {
                toolsTag.Add(string.Empty);
            }

            // Every child of ToolRoot is expected to carry ClickOnTools, since its fields are read
            // without a null check.
            ClickOnTools ct = i.GetComponent<ClickOnTools>();

            toolsTime.Add(ct.useTimes);
            toolsCN.Add(ct.combineName);
        }
        instance.df.toolsGot = toolsGot.ToArray();
        instance.df.toolsHaving = toolsHaving.ToArray();
        instance.df.toolsTags = toolsTag.ToArray();
        instance.df.toolsTimes = toolsTime.ToArray();
        instance.df.toolsCombineName = toolsCN.ToArray();
        SaveDataToJson();

    }

    public void SaveDeletePath(string path)
    {
        List<string> deletePathList = new List<string>();
        if (instance.df.deletePath != null)
        {
            foreach (string i in instance.df.deletePath)
            {
                deletePathList.Add(i);
            }
        }

        if (!deletePathList.Contains(path))
        {
            deletePathList.Add(path);
        }

        instance.df.deletePath = deletePathList.ToArray();
        SaveDataToJson();
    }

    public void SaveOpenPath(string path)
    {
        List<string> opList = new List<string>();

        if (instance.df.openPath != null)
        {
            foreach (string s in instance.df.openPath)
            {
                opList.Add(s);
            }
        }

        if (!opList.Contains(path))
        {
            opList.Add(path);
        }

        instance.df.openPath = opList.ToArray();
        SaveDataToJson();
    }

    void SaveDataToJson()
    {
        string dataJson = JsonUtility.ToJson(GameSave.instance.df);
        PlayerPrefs.SetString("Y" + GameStart.level.ToString(), dataJson);
    }

    /// <summary>
    /// Writes the full record under the shared key, which is why evidences survive a level being
    /// cleared.
    /// </summary>
    void SaveEvidencesToJson()
    {
        string dataJson = JsonUtility.ToJson(GameSave.instance.df);
        PlayerPrefs.SetString("Evidences", dataJson);
    }

    #region Restart Game
    /// <summary>
    /// This function is used in the button ReStart
    /// </summary>
    public void DeletData(int l)
    {
        // An empty string is what Awake treats as no save, so this resets the level's progress;
        // the shared evidences key is left as it is.
        PlayerPrefs.SetString("Y" + l, string.Empty);
        if (l == 4)
        {
            PlayerPrefs.SetInt("Y4Cat", 0);
        }
        Steps.ClearSteps();
    }
    #endregion

    /// <summary>
    /// Builds a slash path from the object up to, but not including, the ancestor named "Panel".
    /// For Panel/Room/Door it starts from "Door", prepends "Room/", then stops at Room because its
    /// parent is Panel, giving "Room/Door". A direct child of Panel returns the passed string
    /// unchanged, empty by default.
    /// </summary>
    public static string GetEntirePath(Transform tr, string empty = "")
    {
        if (tr.parent != null)
        {
            if (tr.parent.name != "Panel")
            {
                if (empty == string.Empty)
                {
                    empty = tr.name;
                }
                empty = empty.Insert(0, tr.parent.name + "/");

                empty = GetEntirePath(tr.parent, empty);
            }
        }
        return empty;
    }
}

#region DataForSave
/// <summary>
/// This class holds the progress data that is saved
/// </summary>
public class DataForSave
{
    /// <summary>
    /// Each array holds names or paths; the five tool arrays share one index per tool.
    /// </summary>
    public string[] finishSteps;
    public string[] toolsHaving;
    public string[] toolsCombineName;
    public string[] toolsTags;
    public string[] toolsGot;
    public int[] toolsTimes;
    public string[] deletePath;
    public string[] openPath;
    public string[] evidences;

    public static DataForSave instance;
}
#endregion
