/*
 * Collects test helpers for the story menus: clearing saved preferences, capturing screenshots,
 * attaching ScrollBarDisableRotOfModel to interactive UI controls, finding skinned meshes with NaN
 * bounds, and jumping to a chosen chapter and scene. The chapter chosen through SetChapNum lives
 * in a static counter shared by every instance. SetNextSceneParam pairs that counter with the
 * scene number taken from a button's name. Scene jumps write the same position into
 * GlobalVariables.storyBook and into PlayerPrefs. CheckTestOnBtn reads markers in
 * GlobalVariables.playerName to unlock chapters and to switch tester modes on or off.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HelpTest : MonoBehaviour
{
    public static void ResetPlayerPrefs()
    {
        Debug.Log("ResetPlayerPrefs");
        PlayerPrefs.DeleteAll();
        // Save flushes the deletion to disk at once instead of waiting for the application to
        // quit.
        PlayerPrefs.Save();
    }

    public static void UnlockAll()
    {
        Debug.Log("!!!Unlock All!!!");
    }

    public static void DailyRewardAllFinished()
    {
        Debug.Log("!!! DailyRewardsAll !!!");
    }

    public static void SaveScreenShoot()
    {
        string folderToSave = Application.dataPath + "/DataSave";
        // The folder is created on first use so the capture has somewhere to write.
        if (!Directory.Exists(folderToSave))
        {
            Directory.CreateDirectory(folderToSave);
        }

        // The time fields are not zero padded, so minute 5 appears as _5_. Two captures within the
        // same second get the same path.
        string path = Application.dataPath + "/DataSave/" + "scr_" + DateTime.Now.Year + "_" + DateTime.Now.Month + "_" +
                      DateTime.Now.Day + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Second +
                      ".png";

        // Unity writes the file after the current frame has rendered, so it may not exist yet when
        // the log line below runs.
        Application.CaptureScreenshot(path);
        Debug.Log("--- TakeScreenShot : " + path);
    }

    /// <summary>
    /// Walks the whole hierarchy below root depth first; root itself is not checked. Every
    /// descendant with a Button, Slider, ScrollRect or Scrollbar gets the handler, and the walk
    /// also continues into matched children. Running this twice on the same tree adds a second copy
    /// to each match.
    /// </summary>
    public static void AddScriptToGuiElements(GameObject root)
    {
        foreach (Transform child in root.transform)
        {
            GameObject go = child.gameObject;

            if (go.transform.GetComponent<UnityEngine.UI.Button>() != null ||
                go.transform.GetComponent<UnityEngine.UI.Slider>() != null ||
                go.transform.GetComponent<UnityEngine.UI.ScrollRect>() != null ||
                go.transform.GetComponent<UnityEngine.UI.Scrollbar>() != null)
            {
                go.AddComponent<ScrollBarDisableRotOfModel>();
            }

            AddScriptToGuiElements(go);
        }
    }

    /// <summary>
    /// Depth-first search below root for the first SkinnedMeshRenderer whose bounds centre has a
    /// NaN x. It returns that GameObject, or null if there is none. Only x is tested, and each
    /// child's own renderer is checked before the search descends into that child's children.
    /// </summary>
    public static GameObject CheckInfinityError(GameObject root)
    {
        foreach (Transform child in root.transform)
        {
            GameObject go = child.gameObject;

            if (go.GetComponent<SkinnedMeshRenderer>() != null)
            {
                SkinnedMeshRenderer smr = go.GetComponent<SkinnedMeshRenderer>();

                if (float.IsNaN(smr.bounds.center.x))
                {
                    return go;
                }
            }

            GameObject findRes = CheckInfinityError(go);
            if (findRes != null)
            {
                return findRes;
            }
        }

        return null;
    }


    public int experience = 0;

    /// <summary>
    /// The button's name must be a plain integer; for example, a button named 4 selects scene 4,
    /// and int.Parse throws on any other name. The chapter comes from the static chapNum. The story
    /// item and line reset to 0 and the answer index to -1.
    /// </summary>
    public void SetNextSceneParam(GameObject btnSceneIndex)
    {
        int scene = int.Parse(btnSceneIndex.name);

        GlobalVariables.storyBook.SetCurrentChapter( chapNum);
        GlobalVariables.storyBook.SetCurrentScene(scene);
        GlobalVariables.storyBook.SetCurrentStoryItem(0);
        GlobalVariables.storyBook.SetCurrentAnswerIndex(-1);
        GlobalVariables.storyBook.SetCurrentLine(0);

        // Stores the same five values in PlayerPrefs and flushes them to disk right away.
        PlayerPrefs.SetInt("currentChapter", chapNum);
        PlayerPrefs.SetInt("currentScene", scene);
        PlayerPrefs.SetInt("currentStoryItem", 0);
        PlayerPrefs.SetInt("currentAnswer", -1);
        PlayerPrefs.SetInt("currentLine", 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Works like SetNextSceneParam, except the chapter is always 0 and the scene index comes in as
    /// an argument.
    /// </summary>
    public void SetNextSceneIndex(int index)
    {
        GlobalVariables.storyBook.SetCurrentChapter(0);
        GlobalVariables.storyBook.SetCurrentScene(index);
        GlobalVariables.storyBook.SetCurrentStoryItem(0);
        GlobalVariables.storyBook.SetCurrentAnswerIndex(-1);
        GlobalVariables.storyBook.SetCurrentLine(0);

        PlayerPrefs.SetInt("currentChapter", 0);
        PlayerPrefs.SetInt("currentScene", index);
        PlayerPrefs.SetInt("currentStoryItem", 0);
        PlayerPrefs.SetInt("currentAnswer", -1);
        PlayerPrefs.SetInt("currentLine", 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Static, so the chosen chapter is shared by all instances and lasts across scene loads within
    /// the session.
    /// </summary>
    private static int chapNum = 0;
    private Button chapBtn;
    public void SetChapNum()
    {
        // Cycles through 0 to 12; from 12 it goes to 13 and wraps to 0. The label shows the value
        // one-based, as Chapter 1 to Chapter 13. chapBtn is only assigned by Start in the MainMenu
        // scene.
        chapNum++;
        chapNum = chapNum % 13;

        chapBtn.GetComponentInChildren<Text>().text = "Chapter " + (chapNum + 1).ToString();
        UpdateSceneNames();
        RefreshTestBtnName();
    }

    /// <summary>
    /// Fills child slots 0 to 15 of TestCoshka with the current chapter's scene names, with the
    /// scene_ prefix removed, and hides the slots past the scene count. For example, a chapter with
    /// 10 scenes shows slots 0 to 9 and hides 10 to 15. TestCoshka needs at least 16 children.
    /// </summary>
    public void UpdateSceneNames()
    {
        if (GameObject.Find("TestCoshka"))
        {
            for (int i = 0; i <= 15; i++)
            {
                if (GlobalVariables.storyBook.listChapter[chapNum].listStoryScene.Count > i)
                {
                    GameObject.Find("TestCoshka").transform.GetChild(i).gameObject.SetActive(true);
                    GameObject.Find("TestCoshka").transform.GetChild(i).GetChild(0).GetComponent<Text>().text = GlobalVariables.storyBook.listChapter[chapNum].listStoryScene[i].nameScene.Replace("scene_",string.Empty);
                }
                else
                {
                    GameObject.Find("TestCoshka").transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

    private void Start()
    {
        // Only in MainMenu: finds the chapter button under Canvas/TestON and labels it with the
        // current chapter before filling the scene slots.
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            chapBtn = GameObject.Find("Canvas").transform.Find("TestON/TestChapter").GetComponent<Button>();
            chapBtn.transform.GetChild(0).GetComponent<Text>().text = "Chapter " + (chapNum+1).ToString();

            RefreshTestBtnName();
            UpdateSceneNames();
        }
    }

    private void RefreshTestBtnName()
    {}

    public static void CheckTestOnBtn()
    {
        if (GlobalVariables.playerName.Contains("UNLOCK_CHAPTER_"))
        {
            // Takes the third underscore-separated part of the whole name as the count. For
            // example, UNLOCK_CHAPTER_5 unlocks indices 0 to 4. short.Parse throws if that part is
            // not a number.
            short count = short.Parse(GlobalVariables.playerName.Split('_')[2]);

            for (int i = 0; i < count; i++)
            {
                GlobalVariables.storyBook.SetChaoterUnlockAtIndex(i);
            }
        }

        if (GlobalVariables.playerName.Contains("LanredorTester6"))
        {
            // The first tester marker shows the TestON panel, turns on text skipping, and shows
            // GeneralSettings' first child with its label emptied.
            GameObject.Find("Canvas").transform.Find("TestON").gameObject.SetActive(true);
            GlobalVariables.skipTextEnabled = true;

            GeneralSettings.Instance.transform.GetChild(0).gameObject.SetActive(true);
            GeneralSettings.Instance.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "";
        }
        else if (GlobalVariables.playerName.Contains("LanredorTester7"))
        {
            GameObject.Find("Canvas").transform.Find("TestON").gameObject.SetActive(true);
            GlobalVariables.skipTextEnabled = true;
            GlobalVariables.autoStory = true;

            // Any text after the second marker configures auto play. For example, the marker
            // followed by " 2 15" sets autoChoise to 1 (the first character after the marker and a
            // space, minus one) and storySpeed to 15 (the third space-separated part). Without
            // extra text the defaults are 0 and 10.
            if (GlobalVariables.playerName.Replace("LanredorTester7", string.Empty) != string.Empty)
            {
                GlobalVariables.autoChoise = int.Parse(GlobalVariables.playerName.Replace("LanredorTester7 ", string.Empty).Substring(0, 1)) - 1;
                GlobalVariables.storySpeed = int.Parse(GlobalVariables.playerName.Split(' ')[2]);
            }
            else
            {
                GlobalVariables.autoChoise = 0;
                GlobalVariables.storySpeed = 10;
            }

            GeneralSettings.Instance.transform.GetChild(0).gameObject.SetActive(true);
            GeneralSettings.Instance.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "";
        }
        else
        {
            // Every other name hides the tester panel and clears both skip and auto flags,
            // including names that carry only the unlock marker.
            GameObject.Find("Canvas").transform.Find("TestON").gameObject.SetActive(false);
            GlobalVariables.skipTextEnabled = false;
            GlobalVariables.autoStory = false;
        }
    }

}
