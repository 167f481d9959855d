/*
 * Runs the loading scene: it fills a progress bar and percentage text while the next story scene
 * is prepared, then activates that scene. Bundles whose names match a fixed set load from the
 * app's packaged assets and start the scene load at once. Every other bundle starts
 * AssetsController's CheckAsset coroutine, and the bar follows its downloadingProgress and then
 * its loadingProgress, each of which must reach exactly 1. If loading progress stalls for more
 * than seven seconds, the cached files for the bundle are deleted, an error message appears and
 * the main menu loads. Arabic text goes through SplitRowsManuely and then FixArabic.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingController : MonoBehaviour {

    #region Variables

    private const string assetsControllerString = "AssetsController";

    public Image loadingFill;
    public Text loadingText;
    private string bundleToLoad = string.Empty;
    public GameObject fillArea;
    public GameObject turnOnNetTextObjects;
    public GameObject errorWhileDownloadingTextObjects;
    public Text turnOnNetText1;
    public Text turnOnNetText2;
    public Text errorText1;
    public Text errorText2;
    private string fadeIn;
    private string fadeOut;

    /// <summary>
    /// The scene load is held back with allowSceneActivation false until the bar completes. Both
    /// paths in Loading overwrite any operation passed in through SetAsyncOperation.
    /// </summary>
    private AsyncOperation asyncOperation;

    /// <summary>
    /// True when the bundle goes through AssetsController; each progress stage then follows its
    /// values instead of running a fixed animation.
    /// </summary>
    private bool downloadBundles = false;

    /// <summary>
    /// errorTimer counts the seconds for which loadingProgress has stayed equal to
    /// previousProgress.
    /// </summary>
    private float errorTimer = 0, previousProgress = 0;
    /// <summary>
    /// Makes the stall-failure path run only once.
    /// </summary>
    private bool errorHandled = false;

    #endregion


    /// <summary>
    /// Awake will get reference to the assets controller and set the localized texts
    /// </summary>
    private AssetsController assetController;
    void Awake()
    {
        // A GeneralSettings object with an AssetsController must exist in the scene, or this
        // lookup fails.
        assetController = GameObject.Find("GeneralSettings").GetComponent<AssetsController>();

        if (LanguageManager.chosenLanguage == "_ar")
        {

            // Arabic text is first split into rows that fit the text's rect size, and only then
            // passed through FixArabic.
            turnOnNetText1.text = GlobalVariables.SplitRowsManuely(LanguageManager.turnOnNetText1, turnOnNetText1.gameObject.GetComponent<RectTransform>().rect.size, turnOnNetText1);
            turnOnNetText1.text = GlobalVariables.FixArabic(turnOnNetText1.text);
            turnOnNetText2.text = GlobalVariables.SplitRowsManuely(LanguageManager.turnOnNetText2, turnOnNetText2.gameObject.GetComponent<RectTransform>().rect.size, turnOnNetText2);
            turnOnNetText2.text = GlobalVariables.FixArabic(turnOnNetText2.text);

            errorText1.text = GlobalVariables.SplitRowsManuely(LanguageManager.errorText1, errorText1.gameObject.GetComponent<RectTransform>().rect.size, errorText1);
            errorText1.text = GlobalVariables.FixArabic(errorText1.text);
            errorText2.text = GlobalVariables.SplitRowsManuely(LanguageManager.errorText2, errorText2.gameObject.GetComponent<RectTransform>().rect.size, errorText2);
            errorText2.text = GlobalVariables.FixArabic(errorText2.text);
        }
        else
        {
            turnOnNetText1.text = LanguageManager.turnOnNetText1;
            turnOnNetText2.text = LanguageManager.turnOnNetText2;

            errorText1.text = LanguageManager.errorText1;
            errorText2.text = LanguageManager.errorText2;
        }
    }

    public void SetAsyncOperation(AsyncOperation operation)
    {
        this.asyncOperation = operation;
    }

    /// <summary>
    /// Start our loading at start of loading scene...
    /// </summary>
    void Start()
    {
        StartCoroutine(Loading());
        // StartCoroutine runs Loading up to its first wait before this collection happens.
        System.GC.Collect();
    }

    /// <summary>
    /// Loading coroutine will show loading progress in loading bar and
    /// load our level and activate it when this level will be fully loaded...
    /// We are using timer to force our game to show during loading more than "n" seconds
    /// and after that we wait our destination scene to load...
    /// </summary>
    /// <returns></returns>
    IEnumerator Loading()
    {

        yield return new WaitForSeconds(1);

        this.bundleToLoad = GeneralSettings.backgroundToLoad;
        if (AssetsController.Instance.bundleForLocalBackgrounds != null)
        {
            // Unloading with true also destroys the assets loaded from the old bundle before a new
            // one can take its place.
            AssetsController.Instance.bundleForLocalBackgrounds.Unload(true);
        }

        #region IF CHAPTER IS HANDMADE
        // "Episode_1_" does not match "Episode_13_..." or "Episode_10_...", because the underscore
        // must follow the 1 directly. That is why episode 13 needs its own test. The other three
        // names must match exactly.
        if (bundleToLoad.Contains("Episode_1_")
            || bundleToLoad.Contains("Episode_13_")
            || bundleToLoad.Equals("Episode_2_Mall")
            || bundleToLoad.Equals("Episode_4_Cafes")
            || bundleToLoad.Equals("Episode_8_Diner"))
        {
            // The jar:file path with !/assets/ points at a file packed inside the Android
            // application package.
            AssetsController.Instance.bundleForLocalBackgrounds = AssetBundle.LoadFromFile("jar:file://" + Application.dataPath + "!/assets/" + "Android/Backgrounds/" + bundleToLoad + ".unity3d");

            this.asyncOperation = SceneManager.LoadSceneAsync(GlobalVariables.storyBook.GetCurrentScene().nameScene);
            // Activation is held off so the scene switches only after the bar reaches the end.
            this.asyncOperation.allowSceneActivation = false;
        }
        #endregion
        #region IF CHAPTER IS GENERATED
        else
        {
            this.downloadBundles = true;

            // An earlier CheckAsset run is stopped so only one run updates the progress fields.
            // The new run belongs to this component, so it stops if this object is disabled.
            if (assetController.checkAssetCoroutine != null)
            {
                StopCoroutine(assetController.checkAssetCoroutine);
            }
            assetController.checkAssetCoroutine = StartCoroutine(assetController.CheckAsset(true, bundleToLoad));

            // On this path the scene load starts only after the assets have loaded.
            this.asyncOperation = null;
        }
        #endregion

        //UPDATE FILL AMOUNT WHILE YOU DOWNLOAD/CUT/UNLOAD FOR LARGER CHAPTERS
        if (downloadBundles)
        {
            //Download progress
            while (assetController.downloadingProgress != 1f)
            {
                // Downloading fills the first half of the bar: a progress of 0.6 shows a fill of
                // 0.3 and the text 30%. The loop exits only when downloadingProgress equals 1f
                // exactly.
                loadingFill.fillAmount = assetController.downloadingProgress * 0.5f;

                if (LanguageManager.chosenLanguage == "_ar")
                {
                    loadingText.text = GlobalVariables.FixArabic(string.Format(LanguageManager.downloading + "... " + ((assetController.downloadingProgress / 2f) * 100f).ToString("F0") + "%"));
                }
                else
                {
                    loadingText.text = string.Format(LanguageManager.downloading + "... " + ((assetController.downloadingProgress / 2f) * 100f).ToString("F0") + "%");
                }
                yield return null;
            }
        }
        else
        {
            // Without a download, the first half is a fixed animation from 0 upward in 0.05 steps,
            // one step per frame, about ten frames in all.
            for (float loadingFillAmount = 0.0f; loadingFillAmount < 0.5f; loadingFillAmount += 0.05f)
            {
                loadingFill.fillAmount = loadingFillAmount;

                if (LanguageManager.chosenLanguage == "_ar")
                {
                    loadingText.text = GlobalVariables.FixArabic(string.Format(LanguageManager.loading + "... " + ((loadingFillAmount) * 100f).ToString("F0") + "%"));
                }
                else
                {
                    loadingText.text = string.Format(LanguageManager.loading + "... " + ((loadingFillAmount) * 100f).ToString("F0") + "%");
                }
                yield return null;
            }
        }

        if (downloadBundles)
        {
            //Loading progress
            while (assetController.loadingProgress != 1f)
            {

                // Loading maps onto 0.5 to 0.9 of the bar: a progress of 0.5 gives a fill of 0.7,
                // and the text prints the fill as 70%, not the raw progress.
                loadingFill.fillAmount = 0.5f + (assetController.loadingProgress * 0.4f);

                if (LanguageManager.chosenLanguage == "_ar")
                {
                    loadingText.text = GlobalVariables.FixArabic(string.Format(LanguageManager.loading + "... " + ((loadingFill.fillAmount) * 100f).ToString("F0") + "%"));
                }
                else
                {
                    loadingText.text = string.Format(LanguageManager.loading + "... " + ((loadingFill.fillAmount) * 100f).ToString("F0") + "%");
                }

                //MONITORING FOR ERROR WHILE LOADING
                if (previousProgress == assetController.loadingProgress)
                {
                    if (errorTimer <= 7f)
                    {
                        errorTimer += Time.deltaTime;
                    }
                    else
                    {
                        if (!errorHandled)
                        {
                            errorHandled = true;
                            DeleteLevel(bundleToLoad);
                            TurnOnErrorWhileDownloadingText();
                            this.assetController.checkingDone = true;
                            yield return new WaitForSeconds(2f);
                            LoadBackToMenu();
                        }
                    }
                }
                else
                {
                    errorTimer = 0;
                    previousProgress = assetController.loadingProgress;
                }
                yield return null;
            }
        }
        else
        {
            // Fixed animation from 0.5 up to about 0.9 in 0.05 steps.
            for (float loadingFillAmount = 0.5f; loadingFillAmount <= 0.9f; loadingFillAmount += 0.05f)
            {
                loadingFill.fillAmount = loadingFillAmount;

                if (LanguageManager.chosenLanguage == "_ar")
                {
                    loadingText.text = GlobalVariables.FixArabic(string.Format(LanguageManager.loading + "... " + ((loadingFillAmount) * 100f).ToString("F0") + "%"));
                }
                else
                {
                    loadingText.text = string.Format(LanguageManager.loading + "... " + ((loadingFillAmount) * 100f).ToString("F0") + "%");
                }
                yield return null;
            }
        }

        // On the download path the scene load starts here, once assets have loaded.
        if (asyncOperation == null)
        {
            this.asyncOperation = SceneManager.LoadSceneAsync(GlobalVariables.storyBook.GetCurrentScene().nameScene);
            this.asyncOperation.allowSceneActivation = false;
        }

        // The final stretch runs from 0.9 to just under 1 in 0.02 steps, about five frames; the
        // text is then set to 100%.
        for (float loadingFillAmount = 0.9f; loadingFillAmount < 1f; loadingFillAmount += 0.02f)
        {
            loadingFill.fillAmount = loadingFillAmount;

            if (LanguageManager.chosenLanguage == "_ar")
            {
                loadingText.text = GlobalVariables.FixArabic(string.Format(LanguageManager.loading + "... " + ((loadingFillAmount) * 100f).ToString("F0") + "%"));
            }
            else
            {
                loadingText.text = string.Format(LanguageManager.loading + "... " + ((loadingFillAmount) * 100f).ToString("F0") + "%");
            }
            yield return null;
        }

        downloadBundles = false;

        if (LanguageManager.chosenLanguage == "_ar")
        {
            loadingText.text = GlobalVariables.FixArabic(string.Format(LanguageManager.loading + "... 100%"));
        }
        else
        {
            loadingText.text = string.Format(LanguageManager.loading + "... 100%");
        }

        // Activation waits 1.5 seconds in all after 100% is shown.
        yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(1f);

        // Setting allowSceneActivation to true lets the held load finish and switch scenes.
        this.asyncOperation.allowSceneActivation = true;
    }

    public void TurnOnErrorWhileDownloadingText()
    {
        turnOnNetTextObjects.SetActive(false);
        errorWhileDownloadingTextObjects.SetActive(true);
    }
    public void TurnOnNetText()
    {
        errorWhileDownloadingTextObjects.SetActive(false);
        turnOnNetTextObjects.SetActive(true);
    }

    public void LoadBackToMenu()
    {
        // Starts the coroutine by its method name, so this string must match that name.
        StartCoroutine("LoadBackToMenuCoroutinue");
    }

    /// <summary>
    /// The body runs completely when it is called: MainMenu is loaded and null is returned instead
    /// of an iterator.
    /// </summary>
    private IEnumerator LoadBackToMenuCoroutinue()
    {
        SceneManager.LoadScene("MainMenu");
        return null;
    }

    void OnDisable()
    {
        System.GC.Collect();
    }

    /// <summary>
    /// Deletes files in the compressed and decompressed scene caches whose full path contains the
    /// bundle name, matched as a substring. A missing cache directory is skipped.
    /// </summary>
    void DeleteLevel(string bundle)
    {
        if (System.IO.Directory.Exists(Application.temporaryCachePath + "/ScenesCompressed"))
        {
            string[] files = System.IO.Directory.GetFiles(Application.temporaryCachePath + "/ScenesCompressed");

            for (int i = 0; i < files.Length; i++)
            {
                if (files[i].Contains(bundle))
                {
                    System.IO.File.Delete(files[i]);
                }
            }
        }

        if (System.IO.Directory.Exists(Application.temporaryCachePath + "/ScenesDecompressed"))
        {
            string[] files = System.IO.Directory.GetFiles(Application.temporaryCachePath + "/ScenesDecompressed");

            for (int i = 0; i < files.Length; i++)
            {
                if (files[i].Contains(bundle))
                {
                    System.IO.File.Delete(files[i]);
                }
            }
        }
    }
}
