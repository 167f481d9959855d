/*
 * Keeps the user interface strings as static fields with English defaults and replaces them from
 * an XML resource picked by the current language suffix. SetChangeLanguageSceneMenu records the
 * language in GlobalVariables and chosenLanguage, reloads the strings, and tells each menu in
 * arrAllMeniWithLanguage to refresh through its LanguageBase. Start runs this with the saved
 * player language, and a sceneLoaded handler repeats it whenever the build-index-0 scene loads.
 * GetFont swaps a menu's original font for a fallback or alternative font when the suffix is
 * listed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;


//Language Strings
public class LanguageManager : MonoBehaviour
{
    /// <summary>
    /// Cleared and refilled from positions 45 to 48 on each reload that gets that far.
    /// </summary>
    public static List<string> crossPromos = new List<string>();

    public static string
           detectives = "Detectives",
           instalNow = "INSTAL NOW",
           loading = "Loading",
           turnOnNetText1 = "Internet is needed to download new levels.",
           turnOnNetText2 = "Please turn on WiFi or mobile data transfer.",
           enableInternet = "ENABLE INTERNET CONNECTION",
           errorText1 = "There was an error while downloading new levels.",
           errorText2 = "Please try again later.",
           downloading = "Downloading",
           timeToWait = "Time to wait",
           or = "OR",
           unlockNowForOnly = "Unlock now for only",
           buyNow = "Buy now",
           unlockChapter = "Unlock chapter",
           support = "Support",
           subject = "Subject",
           email = "Email",
           describe = "Describe",
           submit = "Submit",
           cancel = "Cancel",
           submitting = "Submitting...",
           feedbackSuccessfullySub = "Feedback successfully submitted.",
           iAcceptTheTermsAndCond = "I accept the Terms and Conditions.",
           termsAndCond = "Terms and Conditions.",
           pleaseProvideAccurateEmail = "Please provide us with an accurate e-mail address so that we could respond swiftly.";

    /// <summary>
    /// Appended to the resource name; for example, _en loads Resources/XML/Language/Language_en.
    /// </summary>
    public static string chosenLanguage = "_en";
    /// <summary>
    /// GetFont tests chosenLanguage as a substring of these strings, not as an exact token.
    /// </summary>
    public static string badLanguages = "_sr_ru_zh_jp_el_ar_pl_tr_ir";
    public static string badLanguages2 = "_ko";
    public Font regularFont;
    public Font fallBackFont;
    public Font koreanFont;
    public static Dictionary<string, string> dicDugmeJezik;
    public static Dictionary<string, string> dicJezikDugme;

    public GameObject[] arrAllMeniWithLanguage;

    public static string subTitle = "My love story";
    public static string mainTitle = "Teen Crush";
    public static string settings = "Settings";
    public static string soundOn = "Sound ON";
    public static string soundOff = "Sound OFF";
    public static string languages = "Languages";
    public static string rate = "Rate App";

    public static string setName = "Set name";
    public static string player = "Player";
    public static string removeAds = "Remove Ads";
    public static string restore = "Restore";

    public static string chooseLanguage = "Choose story language:";
    public static string insertName = "Insert name:";

    public static string end = "THE END";
    public static string moreGames = "MORE GAMES";
    public static string watchVideo = "WATCH VIDEO";
    public static string chapter = "Chapter";
    public static string toBeContinue = "To be continue...";
    public static string chapterUnlocked = "Chapter unlocked.";
    public static string teenStory = "Teen Love Story Games for Girls";
    public static string areYouSure = "Are You Sure?";
    public static string yes = "Yes";
    public static string no = "No";
    public static string youNeedToComplete = "YOU NEED TO COMPLETE PREVIOUS CHAPTERS TO UNLOCK THIS ONE!";

    public static string noVideoAvailable = "No Video Available!";

    public static bool hasWhiteSpaces = true;

    private Vector3 scaleSave;

    public static bool languageActive = false;

    private static LanguageManager instance;

    /// <summary>
    /// Finds the first active LanguageManager on first access and caches it, and returns null when
    /// there is none. Once that object is destroyed, the cached reference compares equal to null
    /// and triggers a new search.
    /// </summary>
    public static LanguageManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LanguageManager)) as LanguageManager;
            }
            return instance;
        }
    }

    public static DataPopUpText[] listPopUpText;

    void Awake()
    {
        // Rebuilt with three fixed entries each time Awake runs. These entries are not read from
        // the language XML.
        listPopUpText = new DataPopUpText[]
        {
            new DataPopUpText("Reset design", "Da li zelite da uklonite dizajn sa nokta?", "Yes", "No"),
            new DataPopUpText("ResetAll design", "Da li zelite da uklonite dizajn sa cele sake?", "Yes", "No"),
            new DataPopUpText("Delete save", "Da li zelite da obrisete save?", "Yes", "No")
        };
    }


    // Use this for initialization
	void Start () 
    {
	    SetChangeLanguageSceneMenu(GlobalVariables.playerLanguage);
	}

    private void OnEnable()
    {
        // Subscribes only while enabled, so a disabled or destroyed manager stops reacting to
        // scene loads.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.buildIndex == 0) // Home scene
        {
            // Re-running Start re-applies the saved player language and refreshes the menus each
            // time that scene loads.
            Start();
        }
    }
    
    public void SetChangeLanguageSceneMenu(string name)
    {
        GlobalVariables.SetMyLanguage(name);
        chosenLanguage = name;
    
        RefreshTexts();
    
        foreach (GameObject go in arrAllMeniWithLanguage)
        {
            // Each entry must carry a LanguageBase component, or GetComponent yields null and this
            // call throws.
            go.GetComponent<LanguageBase>().OnLanguageChange();
        }
    }

    public static void RefreshTexts()
    {
        TextAsset mytxtData = (TextAsset)Resources.Load("XML/Language/Language" + chosenLanguage);
        if (mytxtData == null)
        {
            // Keeps the current strings when no resource exists for the suffix.
            return;
        }

        // Malformed XML throws here, before the guarded block below.
        XElement root = XElement.Parse((mytxtData.ToString()));
        IEnumerable<XElement> elements = root.Elements();

        // Strings are read by position among the root's direct children, so the XML order must
        // match these indices. Position 20 is skipped, and at least 50 elements are needed. If the
        // file is shorter, ElementAt throws at the first missing index. Fields set before that
        // point keep their new text, and the rest keep their previous values.
        try
        {
            mainTitle = elements.ElementAt(0).Value;
            subTitle = elements.ElementAt(1).Value;
            settings = elements.ElementAt(2).Value;
            soundOn = elements.ElementAt(3).Value;
            soundOff = elements.ElementAt(4).Value;
            insertName = elements.ElementAt(5).Value;
            setName = elements.ElementAt(6).Value;
            chooseLanguage = elements.ElementAt(7).Value;
            rate = elements.ElementAt(8).Value;
            end = elements.ElementAt(9).Value;
            moreGames = elements.ElementAt(10).Value;
            watchVideo = elements.ElementAt(11).Value;
            chapter = elements.ElementAt(12).Value;
            toBeContinue = elements.ElementAt(13).Value;
            chapterUnlocked = elements.ElementAt(14).Value;
            player = elements.ElementAt(15).Value;
            areYouSure = elements.ElementAt(16).Value;
            yes = elements.ElementAt(17).Value;
            no = elements.ElementAt(18).Value;
            youNeedToComplete = elements.ElementAt(19).Value;

            enableInternet = elements.ElementAt(21).Value;
            loading = elements.ElementAt(22).Value;
            downloading = elements.ElementAt(23).Value;
            turnOnNetText1 = elements.ElementAt(24).Value;
            turnOnNetText2 = elements.ElementAt(25).Value;
            errorText1 = elements.ElementAt(26).Value;
            errorText2 = elements.ElementAt(27).Value;
            unlockChapter = elements.ElementAt(28).Value;

            timeToWait = elements.ElementAt(29).Value;
            or = elements.ElementAt(30).Value;
            unlockNowForOnly = elements.ElementAt(31).Value;
            buyNow = elements.ElementAt(32).Value;

            support = elements.ElementAt(33).Value;
            subject = elements.ElementAt(34).Value;
            email = elements.ElementAt(35).Value;
            describe = elements.ElementAt(36).Value;
            submit = elements.ElementAt(37).Value;
            cancel = elements.ElementAt(38).Value;
            submitting = elements.ElementAt(39).Value;
            feedbackSuccessfullySub = elements.ElementAt(40).Value;

            iAcceptTheTermsAndCond = elements.ElementAt(41).Value;
            termsAndCond = elements.ElementAt(42).Value;
            pleaseProvideAccurateEmail = elements.ElementAt(43).Value;
            detectives = elements.ElementAt(44).Value;

            // If element 45 is missing, the list is left empty. If element 47 is missing, it keeps
            // two entries.
            crossPromos.Clear();
            crossPromos.Add(elements.ElementAt(45).Value);
            crossPromos.Add(elements.ElementAt(46).Value);
            crossPromos.Add(elements.ElementAt(47).Value);
            crossPromos.Add(elements.ElementAt(48).Value);

            instalNow = elements.ElementAt(49).Value;
        }
        catch
        {
            Debug.Log("Error XML parssing....");            
        }

    }

    /// <summary>
    /// Returns the given font unless the suffix is listed. For example, _ru is found in
    /// badLanguages and gets fallBackFont, _ko gets koreanFont, and _en keeps the original.
    /// badLanguages is checked first.
    /// </summary>
    public Font GetFont(Font myFont)
    {
        Font f = myFont;

        if (badLanguages.Contains(chosenLanguage))
        {
            f = fallBackFont;
        }
        else if (badLanguages2.Contains(chosenLanguage))
        {
            f = koreanFont;
        }

        return f;
    }
}
