/*
 * Holds the game's global settings and session state as static fields, and boots the app from a
 * component that persists across scenes. Awake sets up the asset controller and starts the version
 * downloads. On the first instance only, it also counts launches and loads the rating-popup flags
 * from PlayerPrefs. DownloadVersionsFile reads one scenes version character and one JSON version
 * character, then the XML version string. UpdateXML checks that string before DownloadXMLS saves a
 * localized scene XML into the temporary cache. The '*' value in the version fields means the
 * value is not known from the network.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using System.IO;

public class GeneralSettings : MonoBehaviour
{

    /// <summary>
    /// Set by the first Awake to run. Later copies destroy themselves, so other scripts reach the
    /// surviving object through this field, for example to get its NotificationLogic.
    /// </summary>
    public static GeneralSettings Instance;

    // cross promo
    public static readonly string testURL                   = "https://www.google.com/";
	private static readonly string Platform 				= "Android";
	private static readonly string CP 						= "cp.unity3d";
	// platform / game
	public static readonly string versionsDownloadLink      = "http://cdn.storystudio.example/Stories/" + gameName + "/" + Platform + "/Bundles/versions";
    public static readonly string bundleDownloadURL        = "http://cdn.storystudio.example/Stories/" + gameName + "/" + Platform + "/Bundles/Backgrounds/";
    public static readonly string xmlsURL                   = "http://cdn.storystudio.example/LoveStory/" + gameName + "/XML/";

	public static  bool privacy = true;

	public static readonly string enPrivacyPolicy	= "http://storystudio.example/en/privacy-policy/";
	public static readonly string dePrivacyPolicy 	= "http://storystudio.example/de/datenschutzerklarung/";
	public static readonly string esPrivacyPolicy	= "http://storystudio.example/es/politica-de-privacidad/";
	public static readonly string ptPrivacyPolicy	= "http://storystudio.example/pt/politica-de-privacidade/";
	public static readonly string ruPrivacyPolicy	= "http://storystudio.example/ru/%D0%BF%D0%BE%D0%BB%D0%B8%D1%82%D0%B8%D0%BA%D0%B0-%D0%BA%D0%BE%D0%BD%D1%84%D0%B8%D0%B4%D0%B5%D0%BD%D1%86%D0%B8%D0%B0%D0%BB%D1%8C%D0%BD%D0%BE%D1%81%D1%82%D0%B8/";
	public static readonly string frPrivacyPolicy	= "http://storystudio.example/fr/politique-de-confidentialite/";
	public static readonly string srPrivacyPolicy	= "http://storystudio.example/rs/pravila-o-privatnosti/";

    public static string chapterPrice               = string.Empty;

    public static bool isInAppBought                = false;
    public static int lastBoughtChapter;
    public static bool interstitialShown;
    public static bool rewardVideoShown;
    public static int coins = 0;

    public static int isAdsRemovedInt               = 0;
    public static bool isAdsRemoved                 = false;

    public static readonly string isAdsRemovedString    = "isAdsRemovedInt";
    public static readonly string coinsString           = "coins";
    public static bool isRewardVideoClicked         = false;
    public static bool isInAppClicked               = false;

    public const string gameName           	= "TeenageCrush";
    public static readonly string gameVersion        	= "1.21.0";
    public static readonly int noOfChapters          	= 13;

    public static int gamesInSession;
    public static int numberOfStarts;                //Used to activate 5 star rating pop-up after the number of user sessions
    public static int numberOfAppStarts;             //Number of game launches
    public static int remindMeLater;                 //Used to determine when a popup should be activatedfor a user that doesn't want to rate us immediately

    public static int rateUsOneShown;                //Used to determine if the "Do not show again" checkbox was CLICKED
    public static int rateUsTwoShown;                //Used to determine if the "Do not show again" checkbox was CLICKED
    public static int rateUsThreeShown;              //Used to determine if the "Do not show again" checkbox was CLICKED

    /// <summary>
    /// Stays '*' until the xmlVersion request succeeds; UpdateXML downloads nothing while it is
    /// still '*'.
    /// </summary>
    public static string downloadedXmlVersion       = "*";

    // logging
    public static bool logingFacebook               = false;

    public static char crossPromoVersionFromNet     = '*';
    public static char crossPromoJSONVersionFromNet = '*';
    public static char currentCrossPromoVersion;          // Used for bundles.
    public static char currentCrossPromoJSONVersion;      // Used for json content.

    /// <summary>
    /// Each version is one character read from the versions file; '*' means the file was not read
    /// or the request failed.
    /// </summary>
    public static char jsonVersionFromNet           = '*';
    public static char scenesVersionFromNet         = '*';
    public static char currentjsonVersion;
    public static char currentscenesVersion;
    /// <summary>
    /// Set once the versions request ends, whether it succeeded or not, so a finished fetch can be
    /// told from one still running.
    /// </summary>
    public static bool versionsFileDownloaded       = false;

    public static AssetBundle clothesBundle;
    public static AssetBundle hairBundle;
    public static AssetBundle makeUpBundle;
    public static string backgroundToLoad;

    public static readonly string nativeAdPlacementID = "YOUR_NATIVE_AD_PLACEMENT_ID";

    void Awake()
    {
        AssetController.InitializeAssetController(20);

        StartCoroutine(DownloadVersionsFile());
        StartCoroutine(DownloadVersionsFile());

        // Only the first instance survives. Any later one removes its whole GameObject at once, so
        // the persistent setup below runs a single time.
        if (Instance)
            DestroyImmediate(gameObject);
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
            GC.Collect();

            // A 45 fps cap and a screen that never dims apply to the whole app.
            Application.targetFrameRate = 45;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // The stored count plus one is written back, so the first launch reads 0 and stores 1.
            numberOfAppStarts = PlayerPrefs.GetInt("numberOfAppStarts", 0) + 1;
            PlayerPrefs.SetInt("numberOfAppStarts", numberOfAppStarts);

            // remindMeLater defaults to 1 when it was never stored; the three rate-us flags
            // default to 0.
            remindMeLater = PlayerPrefs.GetInt("remindMeLater", 1);

            rateUsOneShown = PlayerPrefs.GetInt("rateUsOneShown", 0);
            rateUsTwoShown = PlayerPrefs.GetInt("rateUsTwoShown", 0);
            rateUsThreeShown = PlayerPrefs.GetInt("rateUsThreeShown", 0);

            numberOfStarts = PlayerPrefs.GetInt("numberOfStarts", 0);
        }

        // Flushes the new launch count to disk; this runs on every Awake, including the one that
        // destroys a duplicate.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Runs two requests one after the other: first the versions file, then the XML version string.
    /// </summary>
    IEnumerator DownloadVersionsFile()
    {
        WWW www = new WWW(versionsDownloadLink);

        // Waits one frame at a time until the request has finished.
        while (!www.isDone)
            yield return null;

        yield return www;

        if (www.error == null)
        {
            // Save json and scenes version.
            char[] versionsFromNet = www.text.ToCharArray();
            scenesVersionFromNet = versionsFromNet[0];
            jsonVersionFromNet = versionsFromNet[1];

        }
        else
        {
            // On error both fall back to '*', the unknown marker.
            scenesVersionFromNet = '*';
            jsonVersionFromNet = '*';
        }

        versionsFileDownloaded = true;

        www.Dispose();
        www = null;

        // Started only after the first request has been disposed; its whole body becomes the XML
        // version string.
        www = new WWW(xmlsURL + "xmlVersion");

        while (!www.isDone)
            yield return null;

        yield return www;

        // On failure downloadedXmlVersion keeps '*', so UpdateXML will not fetch any scene XML.
        if (www.error == null)
        {
            downloadedXmlVersion = www.text;
            www.Dispose();
        }
        else
        {
            www.Dispose();
        }

        www = null;
    }

    /// <summary>
    /// Builds the chapter/language folder and the scene-plus-language file name. For example,
    /// chapter "1", language "en" and scene "s2" give folder "1/en/" and file "s2en.xml".
    /// </summary>
    public void UpdateXML(StoryScene scene)
    {
        string folderPath = scene.nameChapter + "/" + GlobalVariables.playerLanguage + "/";
        string fileName = scene.nameScene + GlobalVariables.playerLanguage + ".xml";

        // Downloads only once the XML version is known; otherwise the call does nothing.
        if (downloadedXmlVersion != "*")
            StartCoroutine(DownloadXMLS(folderPath, fileName));
    }

    IEnumerator DownloadXMLS(string folderPath, string fileName)
    {
        // The same relative path is used under xmlsURL on the server and under the temporary cache
        // on the device, so the example file lands at temporaryCachePath/1/en/s2en.xml.
        string downloadURL = xmlsURL + folderPath + fileName;
        WWW www = new WWW(downloadURL);

        while (!www.isDone)
            yield return null;

        yield return www;

        if (www.error == null)
        {
            // Save the file.
            Directory.CreateDirectory(Application.temporaryCachePath + "/" + folderPath);
            File.WriteAllBytes(Application.temporaryCachePath + "/" + folderPath + fileName, www.bytes);
            www.Dispose();
        }
        else
        {
            // A failed download writes nothing, so any earlier cached copy stays in place.
            www.Dispose();
        }

        www = null;
    }
}
