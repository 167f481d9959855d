/*
 * Runs scene setup and scene changes for the story's menus and chapter scenes. Awake sends a cold
 * start outside MainMenu to the Start scene, and otherwise opens the transition cover and the
 * right menu. Start then records a finished chapter and its unlock state in EndMenu, and shows or
 * loads ads. In scene_ scenes it also starts prefetching backgrounds for the rest of the chapter
 * and for the next one. Scene changes first set GlobalVariables.isNextScene (1 next, 0 home, 2 end
 * menu) and play the cover's closing animation; the matching AfterAnim methods load the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScenaControler : MonoBehaviour
{
    public Backgrounds backgrounds;
    public Button btnRemoveAds;
    public Button btnRestore;

    public bool showAds = true;
    GameObject blackCover;
    MenuManager _menuManager;
    /// <summary>
    /// Found on the first SetScrollChapters call and kept.
    /// </summary>
    ScrollManager scrollManager;

    /// <summary>
    /// A cold start in any scene other than MainMenu goes to "Start" first and skips the rest of
    /// Awake, and Start.
    /// </summary>
    void Awake()
    {
        Resources.UnloadUnusedAssets();
        if (GlobalVariables.isFirstSceneLoaded == false)
        {
            if (SceneManager.GetActiveScene().name != "MainMenu")
            {
                SceneManager.LoadScene("Start");
                GlobalVariables.isFirstSceneLoaded = true;
                enabled = false;
                return;
            }
        }
        _menuManager = gameObject.GetComponent<MenuManager>();
        blackCover = transform.Find("Panel/TransitionCover").gameObject;
        if (SceneManager.GetActiveScene().name != "MainMenu")
        {
            GameObject.Find("Aplikacija").GetComponent<EscapeButton>().StateToEscape = "story";
        }
        else
        {
            _menuManager.PlayOpenSingleAnimaton(blackCover.GetComponent<Animator>());
            if (GlobalVariables.ShowStartLanguage())
            {
                _menuManager.ShowMenu(transform.Find("StartLanguage").GetComponent<Menu>());
            }
            else
            {
    		   _menuManager.ShowMenu(transform.Find("MainMenu").GetComponent<Menu>());
            }
        }
        // Set on every path through Awake, so only the first scene load can redirect.
        GlobalVariables.isFirstSceneLoaded = true;
    }

    void Start()
    {
        string scene = SceneManager.GetActiveScene().name;

        if (scene != "MainMenu")
        {
            // Opens the cover in every scene but MainMenu, where Awake already did it.
            _menuManager.PlayOpenSingleAnimaton(blackCover.GetComponent<Animator>());

            // resolving interstitial and rewardvideo ad after level is loaded
            if (scene.Equals("EndMenu"))
            {
                // resolving end of chapter 
                int chapter = GlobalVariables.storyBook.currentChapter;

                // An exception from the native chapter event is swallowed, so recording the
                // chapter still goes on.
                try
                {
                    AndroidNativeFunctions.currentActivity.Call("SendChapterEvent", new object[] { chapter});
                }
                catch (System.Exception)
                {
                }

                // For chapter 3 this saves Chapter3Completed = 1.
                PlayerPrefs.SetInt("Chapter" + chapter.ToString() + "Completed", 1);
                Transform scroll_item = transform.Find("MainMenu/ButtonEmpty");

                // Finishing a chapter above 4 sets InAppTimer once, which makes NotificationLogic
                // wait 24 hours per chapter instead of 3. That chapter index is then unlocked if
                // already bought, otherwise offered for purchase; lower chapters are marked free
                // to unlock.
                if (chapter > 4)
                {
                    if (!PlayerPrefs.HasKey("InAppTimer"))
                    {
                        PlayerPrefs.SetInt("InAppTimer", 1);
                        PlayerPrefs.Save();
                    }
                    
                    // unlocking chapter
                    if (InAppManager.Instance.CheckIfChapterIsAllreadyPurchased(chapter))
                    {
                        GlobalVariables.storyBook.SetChaoterUnlockAtIndex(chapter);
                    }
                    else
                    {
                        GlobalVariables.storyBook.SetChapterFreeToBuy(chapter);
                    }

                
                }
                else
                {
                    // SETTING THE NEXT CHAPTER AS UNLOCKED ONLY FOR FREE FOR TRIAL
                    GlobalVariables.storyBook.SetChapterFreeToUnlock(chapter);
                }

                Debug.Log("SCENA CONTROLER END INDEX =" + chapter);
                // The end menu's item shows the listChapter entry at the finished chapter's index.
                scroll_item.GetComponent<ScrolItemChapter>().SetData(GlobalVariables.storyBook.listChapter[chapter]);
            }
            else
            {
                // resolving interstitial/rewardvideo in chapter
                if (showAds && !GlobalVariables.autoStory)
                    RewardAndInterstitialAds.Instance.ShowAds("SCENE");
            }

            // CHAPTER
            if (scene == "scene_10" || scene == "scene_18" || scene == "scene_24" || scene == "scene_32" || scene == "scene_42" || scene == "scene_53" || scene == "scene_65" || scene == "scene_76" || scene == "scene_85" || scene == "scene_97" || scene == "scene_105" || scene == "scene_121")
            {
                // These scenes load the CHAPTER ad.
                RewardAndInterstitialAds.Instance.LoadAds("CHAPTER");
            }

            if (scene.Contains("scene_"))
            {
                // setting page numbers in scenes and calling download coroutine for next scenes
                if (GlobalVariables.skipTextEnabled)
                {
                    // Shows the scene's text path when skip text is on: chapter index 0, scene
                    // name s1 and language en give chapter_1/s1en.
                    GeneralSettings.Instance.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "chapter_" + (GlobalVariables.storyBook.currentChapter + 1) + "/" + GlobalVariables.storyBook.listChapter[GlobalVariables.storyBook.currentChapter].listStoryScene[GlobalVariables.storyBook.currentScene].nameScene + GlobalVariables.playerLanguage;
                }
                StartCoroutine("DownloadWhilePlaying");
            }
        }
        else
        {
            // resolving ad on start
            RewardAndInterstitialAds.Instance.LoadAds("SCENE");
            RewardAndInterstitialAds.Instance.LoadAds("REWARD");
            SetRemoveAds();
        }
    }

    /// <summary>
    /// In MainMenu both purchase buttons are hidden; other scenes leave them as they are.
    /// </summary>
    public void SetRemoveAds()
    {
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            btnRemoveAds.gameObject.SetActive(false);
            btnRestore.gameObject.SetActive(false);
        }
    }

    // ANIMATIONS AND SCENE CHANGE

    public void GoToNextScene()
    {
        // In MainMenu the load starts right away and the closing animation plays alongside it;
        // elsewhere only the animation plays, with isNextScene set to 1.
        if (SceneManager.GetActiveScene().name != "MainMenu")
        {
            GlobalVariables.isNextScene = 1;
            _menuManager.PlayStopSingleAnimaton(blackCover.GetComponent<Animator>());
        }
        else
        {
            GoToNextSceneAfterAnima();
            _menuManager.PlayStopSingleAnimaton(blackCover.GetComponent<Animator>());

        }
    }

    public void GoToNextSceneAfterAnima()
    {
        int tempScene = GlobalVariables.storyBook.GetCurrentNumOfScene();
        if (tempScene < 0 || tempScene > 8) tempScene = 0;
        // Hands the background name for the current chapter and scene to GeneralSettings before
        // switching to the Loading scene; out-of-range indices throw here.
        GeneralSettings.backgroundToLoad = backgrounds.episodes[GlobalVariables.storyBook.currentChapter].backgrounds[GlobalVariables.storyBook.currentScene];
        SceneManager.LoadScene("Loading");
    }

    public void LoadTestScene()
    {
        SceneManager.LoadScene("scene_test");
    }

    public void GoToHome()
    {
        GlobalVariables.isNextScene = 0;
        _menuManager.PlayStopSingleAnimaton(blackCover.GetComponent<Animator>());
        // Progress is saved when the closing animation starts.
        Aplikacija.Instance.SaveProgress();
    }

    public void GoToHomeAfterAnim()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void GoToEndMenu()
    {
        GlobalVariables.isNextScene = 2;
        _menuManager.PlayStopSingleAnimaton(blackCover.GetComponent<Animator>());
    }

    public void GoToEndMenuAfterAnim()
    {
        SceneManager.LoadScene("EndMenu");
    }

    // BUTTON CALL BACK

    public void ShowInsertName()
    {
        Animator animator = transform.Find("InsertName").GetComponent<Animator>();
        GetComponent<MenuManager>().PlayOpenAnimation(animator);
    }

    // OPEN SCROLLS

    public void SetScrollChapters()
    {
        // The lookup runs once; later calls reuse the cached ScrollManager.
        if (scrollManager == null)
        {
            scrollManager = transform.Find("Chapters/ChapterScroll/Scroll").GetComponent<ScrollManager>();
            if (scrollManager == null)
            {
                Debug.LogError("Ne mogu da pronadjem objekat Chapters/ChapterScroll/Scroll");
                return;
            }
        }
        scrollManager.OpenScroll("Chapter");
    }

    /// <summary>
    /// In MainMenu the chapter scroll reopens, and in EndMenu the single chapter item refreshes its
    /// status; other scenes do nothing.
    /// </summary>
    public void RefreshChapterInterface(){
        if (SceneManager.GetActiveScene().name == "MainMenu") {
            SetScrollChapters();
        } else if (SceneManager.GetActiveScene().name.Equals("EndMenu")) {
            Transform scroll_item = transform.Find("MainMenu/ButtonEmpty");
            scroll_item.GetComponent<ScrolItemChapter>().OnStatusChange();
        }
    }
    // DOWNLOAD WHILE PLAYING

    public IEnumerator DownloadWhilePlaying()
    {
        // download next scene after sequence is finished if doesn't exit
        for (int i = GlobalVariables.storyBook.currentScene + 1; i < backgrounds.episodes[GlobalVariables.storyBook.currentChapter].backgrounds.Count; i++)
        {
            // Each request waits until AssetsController.checkingDone is true, polling every 0.1 s.
            // For currentScene 2 in a chapter with 6 backgrounds, the loop covers indices 3 to 5.
            while (AssetsController.Instance.checkingDone == false)
            {
                yield return new WaitForSeconds(0.1f);
            }

            // Backgrounds whose names contain these fragments are never requested.
            if (backgrounds.episodes[GlobalVariables.storyBook.currentChapter].backgrounds[i].Contains("Episode_1_") || backgrounds.episodes[GlobalVariables.storyBook.currentChapter].backgrounds[i].Contains("Episode_13_") || backgrounds.episodes[GlobalVariables.storyBook.currentChapter].backgrounds[i].Contains("Episode_2_Mall") || backgrounds.episodes[GlobalVariables.storyBook.currentChapter].backgrounds[i].Contains("Episode_4_Cafes") || backgrounds.episodes[GlobalVariables.storyBook.currentChapter].backgrounds[i].Contains("Episode_8_Diner"))
                continue;

            StartCoroutine(AssetsController.Instance.CheckAsset(false, backgrounds.episodes[GlobalVariables.storyBook.currentChapter].backgrounds[i]));
        }

        // download next chapter if there is one
        if(backgrounds.episodes.Count > GlobalVariables.storyBook.currentChapter + 1)
        {
            // Then every background of the next chapter, if the episodes list has one, is
            // requested the same way, polling each frame.
            for (int i = 0; i < backgrounds.episodes[GlobalVariables.storyBook.currentChapter + 1].backgrounds.Count; i++)
            {
                while (AssetsController.Instance.checkingDone == false)
                {
                    yield return null;
                }

                if (backgrounds.episodes[GlobalVariables.storyBook.currentChapter + 1].backgrounds[i].Contains("Episode_1_") || backgrounds.episodes[GlobalVariables.storyBook.currentChapter + 1].backgrounds[i].Contains("Episode_13_") || backgrounds.episodes[GlobalVariables.storyBook.currentChapter + 1].backgrounds[i].Contains("Episode_2_Mall") || backgrounds.episodes[GlobalVariables.storyBook.currentChapter + 1].backgrounds[i].Contains("Episode_4_Cafes") || backgrounds.episodes[GlobalVariables.storyBook.currentChapter + 1].backgrounds[i].Contains("Episode_8_Diner"))
                    continue;

                // Only the last started request stays in checkAssetCoroutine, since each one
                // overwrites the previous.
                AssetsController.Instance.checkAssetCoroutine = StartCoroutine(AssetsController.Instance.CheckAsset(false, backgrounds.episodes[GlobalVariables.storyBook.currentChapter + 1].backgrounds[i]));
            }
        }
    }

    public bool CheckStreamingAssets(string bundleName)
    {
        // File.Exists cannot read a jar URL, so the bundle is opened from the app and let go.
        AssetBundle bundle = AssetBundle.LoadFromFile("jar:file://" + Application.dataPath + "!/assets/Android/Backgrounds/" + bundleName + ".unity3d");
        // Unload(false) frees the bundle while keeping any objects loaded from it; none are loaded
        // here.
        bool exists = bundle != null;
        if (exists)
            bundle.Unload(false);
        return exists;
    }
}
