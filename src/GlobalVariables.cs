/*
 * Static store for session state, player settings and the single StoryBook, backed by PlayerPrefs.
 * SetStoryBook runs the start-up sequence: it settles the language, builds and parses the book,
 * and applies unlock rules. It then restores the saved cursor and appearance choices or writes
 * defaults. ResetStory and SaveCurrentProgress keep the book's five cursor indexes and their
 * PlayerPrefs keys in step, and GetNextScene resolves per-scene redirects stored by SetNextScene.
 * Other helpers load sprites by name, reorder punctuation before Arabic shaping, and bake Unity's
 * line wrapping into text.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GlobalVariables  
{
    public static bool isItHalloween;

	/// <summary>
	/// Bool when start for first time the app.
	/// </summary>
    public static bool noOfAppStarted = false;
	/// <summary>
	/// Bool when scene is load for the first time.
	/// </summary>
	public static bool isFirstSceneLoaded = false;
	/// <summary>
	/// no of next scene from story data, if is not set, increace one.
	/// </summary>
	public static int isNextScene = 0;
    public static int preChoise = -1;
    public static bool shouldTalk = true;
    /// <summary>
    /// Cetiri nivoa za brzinu teksta, za u igricu i za u testu.
    /// </summary>
    public static int testingSpeed = 1;
    public static int storySpeed = 1;
    public static int isChoserAnima = 0;
    public const string CLOTHES = "Clothes";
    public const string HAIR = "Hair";
    public const string MAKEUP = "MakeUp";
    public const string COSTUME = "Costume";
    public static string strAnimActor;
    public static float timeForScrollRefresh = 0.5f;
    public static string playerName;
    public static string playerLanguage;
    public static string playerClothes;
    public static string playerHair;
    public static string playerMakeUp;
    public static string playerCostume;
    /// <summary>
    /// The one book instance; StoryBook's GetCurrentLine and GetNextScene reach the book through
    /// this field rather than through their own instance, so they act on whatever book is stored
    /// here.
    /// </summary>
    public static StoryBook storyBook;
    public static bool skipTextEnabled;
    public static bool autoStory;
    public static int autoChoise;
    public static bool isLoadingFromGame;
    public static bool inAppTimer;
    public static bool disableGUI;
    public static bool isUnlockAll;
    public static int  semafor;
    public static int  semaforLimit = 1;
    public static void SetStoryBook()
    {
        #region Language setting
        // A saved "_hol" or "_el" is replaced by "_us", and a missing key also falls back to
        // "_us"; SetMyLanguage both sets playerLanguage and persists it.
        if (PlayerPrefs.HasKey("choosenLanguage")){
            playerLanguage = PlayerPrefs.GetString("choosenLanguage");
            if (playerLanguage=="_hol" || playerLanguage=="_el")
            {
                SetMyLanguage("_us");
            }
        }
        else
        {
            SetMyLanguage("_us");
        }
        #endregion

        #region reading base
         // The book must exist and be parsed before the steps below, since unlock calls only act
         // on indexes below the chapter count and ResetStory writes through storyBook.
         storyBook = new StoryBook ();
		Parser.ReadXMLBook ();
        #endregion

        #region saving unlock chapter first time
        // Runs once per install: when this marker key is first created and a saved position
        // already exists, chapter 1 is unlocked.
        if (!PlayerPrefs.HasKey("noviKorisnik") )
        {
            PlayerPrefs.SetInt("noviKorisnik", 1);
			if (PlayerPrefs.HasKey ("currentScene")) {
				storyBook.SetChaoterUnlockAtIndex (1);
			}
        }
        #endregion
		
		#region check if game is updated
        // On a version change, chapters 0 up to the highest completed one are unlocked. With 5
        // chapters and keys Chapter3Completed and Chapter1Completed, the loop starts at 4, stops
        // at 3 and unlocks 0 through 3; chapter 0's key is never checked because the loop ends at
        // 1.
        if (!PlayerPrefs.HasKey("gameVersion") || PlayerPrefs.GetString("gameVersion") != GeneralSettings.gameVersion)
			{
            PlayerPrefs.SetString("gameVersion", GeneralSettings.gameVersion);
            for (int i = GeneralSettings.noOfChapters - 1; 0 < i; i--)
			{
                if (PlayerPrefs.HasKey("Chapter" + i + "Completed"))
				{
                    for (int j = 0; j <= i; j++)
					{
                        storyBook.SetChaoterUnlockAtIndex(j);
                    }
                    break;
                }
            }
        }
        #endregion

        #region set data base
        // The "currentScene" key alone decides whether all five saved indexes are restored;
        // without it the whole cursor is reset and written back.
        if (PlayerPrefs.HasKey("currentScene"))
        {
            storyBook.SetCurrentChapter(PlayerPrefs.GetInt("currentChapter"));
            int tempValue = PlayerPrefs.GetInt("currentScene");
            storyBook.SetCurrentScene(tempValue);

            tempValue = PlayerPrefs.GetInt("currentStoryItem");
            storyBook.SetCurrentStoryItem(tempValue);

            tempValue = PlayerPrefs.GetInt("currentAnswer");
            storyBook.SetCurrentAnswerIndex(tempValue);

            tempValue = PlayerPrefs.GetInt("currentLine");
            storyBook.SetCurrentLine(tempValue);
        }
        else
        {
            ResetStory();
        }
        if (PlayerPrefs.HasKey("myname")){
            playerName = PlayerPrefs.GetString("myname");

            HelpTest.CheckTestOnBtn();

        }
        else
        {
            SetMyName("Player");
        }

        if (PlayerPrefs.HasKey("myclothes")){
            playerClothes = PlayerPrefs.GetString("myclothes");
        }
        else
        {
            SetMyClothes("Casual");
        }

        // Unlike the other appearance fields, costume gets no default and stays null when nothing
        // was saved.
        if (PlayerPrefs.HasKey("mycostume"))
        {
            playerCostume = PlayerPrefs.GetString("mycostume");
        }

        if (PlayerPrefs.HasKey("myhair")){
            playerHair = PlayerPrefs.GetString("myhair");
        }
        else
        {
            SetMyHairstyle("Straight");
        }

        if (PlayerPrefs.HasKey("mymakeup")){
            playerMakeUp = PlayerPrefs.GetString("mymakeup");
        }
        else
        {
            SetMyMakeUp("NoMakeUp");
        }

        strAnimActor = "none";
        #endregion
    }
    /// <summary>
    /// Chapter, scene, item and line go to 0 and the answer index to -1, meaning no answer chosen;
    /// the same values are saved so memory and PlayerPrefs agree.
    /// </summary>
    public static void ResetStory()
    {
        storyBook.SetCurrentChapter(0);
        storyBook.SetCurrentScene(0);
        storyBook.SetCurrentStoryItem(0);
        storyBook.SetCurrentAnswerIndex(-1);
        storyBook.SetCurrentLine(0);

        PlayerPrefs.SetInt("currentChapter", 0);
        PlayerPrefs.SetInt("currentScene", 0);
        PlayerPrefs.SetInt("currentStoryItem", 0);
        PlayerPrefs.SetInt("currentAnswer", -1);
        PlayerPrefs.SetInt("currentLine", 0);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// The chapter is read first through GetCurrentNumOfChapter, which may call ResetStory when the
    /// index is past the chapter count; the later getters then read the reset zeros.
    /// </summary>
    public static void SaveCurrentProgress()
    {
        PlayerPrefs.SetInt("currentChapter", storyBook.GetCurrentNumOfChapter());
        PlayerPrefs.SetInt("currentScene", storyBook.GetCurrentNumOfScene());
        PlayerPrefs.SetInt("currentStoryItem", storyBook.GetCurrentNumOfStoryItem());
        PlayerPrefs.SetInt("currentAnswer", storyBook.GetCurrentAnswerIndex());
        PlayerPrefs.SetInt("currentLine", storyBook.GetCurrentNumOfLine());
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Nothing happens when the chapter is already current, so progress inside it is kept;
    /// otherwise the cursor starts at the top of the new chapter and is saved.
    /// </summary>
    public static void SetChapterStory(int index)
    {
        if (storyBook.GetCurrentNumOfChapter() != index)
        {
            ResetStory();

            storyBook.SetCurrentChapter(index);
            SaveCurrentProgress();
        }
    }

    public static void SetChapterStatus(int index, GlobalEnum.ChapterStatus status)
    {
        PlayerPrefs.SetInt("ChapterStatus_" + index.ToString(), (int)status);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Returns the stored ChapterStatus as an int, or -1 when the chapter has no saved status.
    /// </summary>
    public static int GetChapterStatus(int index)
    {
        if (PlayerPrefs.HasKey("ChapterStatus_" + index.ToString()))
        {
            return PlayerPrefs.GetInt("ChapterStatus_" + index.ToString());
        }
        return -1;
    }
    /// <summary>
    /// The redirect is keyed by the current scene's name; GetNextScene later looks for a scene
    /// named "scene_" followed by the stored value.
    /// </summary>
    public static void SetNextScene(string toScene)
    {
        PlayerPrefs.SetString("NextScene_" + storyBook.GetCurrentScene().nameScene, toScene);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Without a redirect the next index is current plus one, so 2 becomes 3. With one, the
    /// chapter's scenes are searched by name; if none matches, the scene count is returned, which
    /// GetCurrentScene answers with null.
    /// </summary>
    public static int GetNextScene()
    {
        int ret = storyBook.GetCurrentNumOfScene();
        string keyScene = storyBook.GetCurrentScene().nameScene;
        if (PlayerPrefs.HasKey("NextScene_" + keyScene))
        {
            string nextScene = PlayerPrefs.GetString("NextScene_" + keyScene);
            int index = 0;
            foreach (StoryScene st in storyBook.GetCurrentChapter().listStoryScene)
            {
                if (st.nameScene == "scene_" + nextScene)
                {
                    return index;
                }
                index++;
            }
            return storyBook.GetCurrentChapter().listStoryScene.Count;
        }
        else
        {
            return ret + 1;
        }
    }

    /// <summary>
    /// The string "null" marks no emotion. The sprite sought is the actor name without "_Phone", an
    /// underscore and the emotion, so "Hero_Phone" with "Joy" looks for "Hero_Joy"; a miss returns
    /// null without logging.
    /// </summary>
    public static Sprite GetSpriteEmotion(string nameEmo, ActorData actor)
    {
        if (nameEmo != "null")
        {
            Sprite[] sprites = Resources.LoadAll<Sprite>("Texture/" + actor.texture);
            foreach (Sprite sp in sprites)
            {
                if (sp.name == actor.name.Replace("_Phone", string.Empty) + "_" + nameEmo)
                {
                    return sp;
                }
            }

        }
        
        return null;
    }

    /// <summary>
    /// Loads every sprite under the Resources path and returns the first exact name match; a "null"
    /// name or a miss logs an error and returns null.
    /// </summary>
    public static Sprite GetSpriteByName(string name, string pathTexture)
    {
        if (name != "null")
        {
            Sprite[] sprites = Resources.LoadAll<Sprite>(pathTexture);
            foreach (Sprite sp in sprites)
            {
                if (sp.name == name)
                {
                    return sp;
                }
            }
        }
        Debug.LogError("Ne postoji Sprite sa imenom: " + name + " , u tex : " + pathTexture);
        return null;
    }

    public static Sprite GetSpriteFromSpriteArray(Sprite[] sprites, string name)
    {
        if (name != "null")
        {
            foreach (Sprite sp in sprites)
            {
                if (sp.name == name)
                {
                    return sp;
                }
            }
        }
        Debug.LogError("Ne postoji Sprite sa imenom: " + name + " , u zadatoj sliti");
        return null;
    }

	/// <summary>
	/// This is function to check when the App is starting.
	/// </summary>
	public static bool ShowStartLanguage()
	{
		// Returns true only when the counter key is absent, on the first launch; later calls bump
		// the stored count and return false.
		if (PlayerPrefs.HasKey ("noOfAppStarted")) 
		{
			int nApp = PlayerPrefs.GetInt ("noOfAppStarted") + 1;
			PlayerPrefs.SetInt ("noOfAppStarted", nApp);
			return false;
		}
		else
		{
			PlayerPrefs.SetInt ("noOfAppStarted", 1);

			PlayerPrefs.Save ();
			
			return true;
		}
	}

	/// <summary>
	/// Metode za settere osobina igraca 
	/// </summary>
	/// <param name="name">Desired name.</param>
	public static void SetMyName(string name)
	{
		// An empty name is ignored silently, while the appearance setters below log an error.
		if(  name != "")
		{
			playerName = name;
			PlayerPrefs.SetString("myname", name);
			PlayerPrefs.Save();
			HelpTest.CheckTestOnBtn();
		}
	}
	
	public static void SetMyLanguage(string language)
	{
		// Validation is a substring test on this concatenated list, so a value passes whenever it
		// occurs anywhere inside it.
		string languages = "_us_en_sr_ru_fr_de_es_pt_it_tr_pl_el_hols_br_ar_ir_id_sk";
		if(languages.Contains(language))
		{
			playerLanguage = language;

			PlayerPrefs.SetString("choosenLanguage", language);
			PlayerPrefs.Save();
		}
		else
		{
			Debug.LogError("Jezik --"+language + "-- ne postoji u listi jezika!!!");
		}
	}
	
	public static void SetMyClothes(string clothes)
	{
		if(  clothes != "")
		{
			playerClothes = clothes;
			PlayerPrefs.SetString("myclothes", clothes);
			PlayerPrefs.Save();
		}
		else
		{
            Debug.LogError("Invalid Format - prazan string");
		}
	}
	
	public static void SetMyHairstyle(string hair)
	{
		if(  hair != "")
		{
			playerHair = hair;
			PlayerPrefs.SetString("myhair", hair);
			PlayerPrefs.Save();
		}
		else
		{
            Debug.LogError("Invalid Format - prazan string");
		}
	}

	public static void SetMyMakeUp(string makeup)
	{
		if(makeup != "")
		{
			playerMakeUp = makeup;
			PlayerPrefs.SetString("mymakeup", makeup);
			PlayerPrefs.Save();
		}
		else
		{
            Debug.LogError("Invalid Format - prazan string");
		}
	}

	public static void SetMyCostume(string costume)
	{
        if (costume != "")
		{
            playerCostume = costume;
			PlayerPrefs.SetString("mycostume", costume);
			PlayerPrefs.Save();
		}
		else
		{
            Debug.LogError("Invalid Format - prazan string");
		}
	}
    /// <summary>
    /// Posebno fixovanje za znakove interpunkcije koje fix ne prozima.
    /// </summary>
    /// <param name="textToFix"></param>
    /// <returns></returns>
    public static string FixArabic(string textToFix)
    {
        char charToSave;
        // i stays at the original last index; each trailing move removes that character and
        // prepends it without changing the length, so the next trailing character slides into
        // position i.
        int i = textToFix.Length - 1;
        if (textToFix.Length > 0)
        {
            int countSamio = 0;
            // Only one end is handled: up to three leading punctuation marks move to the end, or,
            // when the text does not start with one, up to three trailing marks move to the front
            // in their order, so "abc?!" becomes "?!abc". The cap of three also ends the loop when
            // the whole text is punctuation, which would otherwise cycle forever.
            if (textToFix[0] == '.' || textToFix[0] == '!' || textToFix[0] == '?' || textToFix[0] == ':' || textToFix[0] == ';' || textToFix[0] == '-' || textToFix[0] == '"' || textToFix[0] == '\'')
            {
                while ((textToFix[0] == '.' || textToFix[0] == '!' || textToFix[0] == '?' || textToFix[0] == ':' || textToFix[0] == ';' || textToFix[0] == '-' || textToFix[0] == '"' || textToFix[0] == '\'') && countSamio < 3)
                {
                    countSamio++;
                    charToSave = textToFix[0];
                    textToFix = textToFix.Remove(0, 1);
                    textToFix = textToFix + charToSave;
                }
            }
            else
            {
                while ((textToFix[i] == '.' || textToFix[i] == '!' || textToFix[i] == '?' || textToFix[i] == ':' || textToFix[i] == ';' || textToFix[i] == '-' || textToFix[i] == '"' || textToFix[i] == '\'') && countSamio < 3)
                {
                    countSamio++;
                    charToSave = textToFix[i];
                    textToFix = textToFix.Remove(i, 1);
                    textToFix = charToSave + textToFix;
                }
            }
        }
        textToFix = ArabicSupport.ArabicFixer.Fix(textToFix);
        return textToFix;
    }

    /// <summary>
    /// Lets Unity's TextGenerator wrap the text with the component's settings for the given size,
    /// then rebuilds it with a newline at each generated line start, so the wrapping no longer
    /// depends on later layout; one-line text comes back unchanged.
    /// </summary>
    public static string SplitRowsManuely(string textToFix, Vector2 rectSize, UnityEngine.UI.Text textComp)
    {
        TextGenerator textGen = new TextGenerator(textToFix.Length);
        textGen.Populate(textToFix, textComp.GetGenerationSettings(rectSize));

        if (textGen.lineCount > 1)
        {
            string tempString = string.Empty;
            for (int i = 0; i < textGen.lineCount - 1; i++)
            {
                // Each line spans from its own start index to the next line's start, so spaces at
                // a wrap point stay on the earlier line; the last line runs to the end of the
                // text.
                tempString += textToFix.Substring(textGen.lines[i].startCharIdx,
                        textGen.lines[i + 1].startCharIdx - textGen.lines[i].startCharIdx) + System.Environment.NewLine;
            }
            tempString += textToFix.Substring(textGen.lines[textGen.lineCount - 1].startCharIdx, textToFix.Length - textGen.lines[textGen.lineCount - 1].startCharIdx);

            textToFix = tempString;
        }
        return textToFix;
    }

    public static string GetDataPath()
    {
        return Application.persistentDataPath;
    }

	public static Texture2D GetTexture2D( string texName )
	{
		return (Texture2D)Resources.Load( "Textures/" + texName );
	}
}
