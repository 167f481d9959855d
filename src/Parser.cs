/*
 * Builds the in-memory story from XML. ReadXMLBook fills GlobalVariables.storyBook with chapters,
 * their scene stubs and actor data, and ReadXMLScene later loads one scene's file into that
 * scene's listStoryItems. Scene parsing walks each storyItem element and picks a builder from its
 * type attribute. Every builder relies on GetLine, which turns a line element into a Line with its
 * actor, emotion, text and '#'-separated actions. PreChoise items are filtered against the
 * PlayerPrefs value that ActionManager writes, so the stored pre-choice decides which branches the
 * loaded scene contains.
 */
using UnityEngine;
using System.Xml.Linq;
using System.IO;

/// <summary>
/// Every member is static, so the counters below are shared by all callers.
/// </summary>
public class Parser
{
    /// <summary>
    /// The current scene's name with its first six characters removed, set on each ReadXMLScene
    /// call.
    /// </summary>
    private static string sceneName = string.Empty;
    /// <summary>
    /// Counts the items added to the current scene; skipped PreChoise items and TheEnd items are
    /// not counted.
    /// </summary>
    private static int storyItemNum;

    /// <summary>
    /// The actor and emotion attributes are required: if one is missing, Attribute returns null and
    /// reading .Value throws. The emotion text is turned into an ActorEmotion through
    /// GlobalEnum.GetEnumType.
    /// </summary>
    private static Line GetLine(XElement xmlLine)
    {
        Line line = new Line();
        
        line.actor = xmlLine.Attribute("actor").Value;
        line.textLine = xmlLine.Value;
        line.emotion = (GlobalEnum.ActorEmotion)GlobalEnum.GetEnumType(xmlLine.Attribute("emotion").Value, typeof(GlobalEnum.ActorEmotion));
        
        if (xmlLine.Attribute("action") != null)
        {
            // Several actions on one line are joined with '#', so "A#B" becomes two ActionStory
            // entries, added in that order.
            string[] listActionString = xmlLine.Attribute("action").Value.Split('#');
            foreach (string actionString in listActionString)
            {
                ActionStory actionStory = new ActionStory();
                actionStory.SetAction(actionString);
                line.actions.Add(actionStory);
            }
        }
        
        // A stripped copy of the text is built only for word counting, and line.textLine keeps the
        // original. Articles, ellipses, asterisk runs, '#' markers, double spaces and some
        // character names are removed before the split.
        string cuttedLine = line.textLine.Replace(" a ", " ");
        cuttedLine = cuttedLine.Replace(" the ", " ");
        cuttedLine = cuttedLine.Replace(" -", string.Empty);
        cuttedLine = cuttedLine.Replace("... ", string.Empty);
        cuttedLine = cuttedLine.Replace(" ...", string.Empty);
        cuttedLine = cuttedLine.Replace(" ****", string.Empty);
        cuttedLine = cuttedLine.Replace("**** ", string.Empty);
        cuttedLine = cuttedLine.Replace("##", string.Empty);
        cuttedLine = cuttedLine.Replace("#", string.Empty);
        cuttedLine = cuttedLine.Replace("  ", " ");
        cuttedLine = cuttedLine.Replace(" Anna's", string.Empty);
        cuttedLine = cuttedLine.Replace(" Anna", string.Empty);
        cuttedLine = cuttedLine.Replace(" Steven's", string.Empty);
        cuttedLine = cuttedLine.Replace(" Steven", string.Empty);
        cuttedLine = cuttedLine.Replace(" Michael's", string.Empty);
        cuttedLine = cuttedLine.Replace(" Michael", string.Empty);
        // Every piece from the split counts, including empty pieces from leading or repeated
        // spaces; for example, "Hello there" adds 2 to test_sceneNumWord.
        string[] words = cuttedLine.Split(' ');
        test_sceneNumWord += words.Length;
        return line;
    }

    private static Answer GetAnswer(XElement xmlAnswer)
    {
        Answer answer = new Answer();

        // The tex and idResponse attributes are required, and idResponse must parse as an int.
        answer.tex = xmlAnswer.Attribute("tex").Value;
        // idResponse is an index into the owning Choices' listResponses and is range-checked in
        // GetChoices.
        answer.idResponse = int.Parse(xmlAnswer.Attribute("idResponse").Value);
        answer.textAnswer = xmlAnswer.Value;

        if (xmlAnswer.Attribute("action") != null)
        {
            string[] listActionString = xmlAnswer.Attribute("action").Value.Split('#');
            foreach (string actionString in listActionString)
            {
                ActionStory actionStory = new ActionStory();
                actionStory.SetAction(actionString);
                answer.actions.Add(actionStory);
            }
        }
        return answer;
    }

    private static Response GetResponse(XElement xmlResponse)
    {
        Response response = new Response();

        // index must be an integer attribute; it is only stored, and the responses keep their
        // document order.
        response.index = int.Parse(xmlResponse.Attribute("index").Value);

        var listLinesXml = xmlResponse.Elements("line");
        foreach (XElement xmlLine in listLinesXml)
        {
            Line line = GetLine(xmlLine);
            response.listLines.Add(line);
        }
        return response;
    }
    
    private static Narator GetNarator(XElement xmlNarator)
    {
        Narator narator = new Narator();

        var listLinesXml = xmlNarator.Elements("line");
        foreach (XElement xmlLine in listLinesXml)
        {
            Line line = GetLine(xmlLine);
            narator.listLines.Add(line);
        }
        return narator;
    }

    private static StoryLine GetStoryLine(XElement xmlStoryLine)
    {
        StoryLine storyLine = new StoryLine();
        var listLinesXml = xmlStoryLine.Elements("line");
        foreach (XElement xmlLine in listLinesXml)
        {
            Line line = GetLine(xmlLine);
            storyLine.listLines.Add(line);
        }
        return storyLine;
    }
    
    private static Choices GetChoices(XElement xmlChoices)
    {
        Choices choices = new Choices();
        // The question element is required; Element returns null when it is absent, and GetLine
        // then fails.
        XElement questionXml = xmlChoices.Element("question");
        choices.question = GetLine(questionXml);

        // Responses are nested storyItem elements kept in document order, so an idResponse of 0
        // refers to the first of them.
        var listResponsesXml = xmlChoices.Elements("storyItem");
        foreach (XElement xmlResponse in listResponsesXml)
        {
            Response response = GetResponse(xmlResponse);
            choices.listResponses.Add(response);
        }

        // Answers are read after all responses, so the range check compares each idResponse
        // against the full response count.
        var listAnswersXml = xmlChoices.Elements("answer");
        foreach (XElement xmlAnswer in listAnswersXml)
        {
            Answer answer = GetAnswer(xmlAnswer);
            choices.listAnswers.Add(answer);
            // An out-of-range id is only logged, and the answer is still added; with two
            // responses, ids 0 and 1 pass while -1 or 2 is logged.
            if (answer.idResponse < 0 || answer.idResponse >= choices.listResponses.Count)
            {
                Debug.LogError("Ne postoji responese: " + answer.idResponse);
            }
        }

        return choices;
    }

    /// <summary>
    /// Running word total for the scene being read; ReadXMLScene resets it and GetLine adds to it.
    /// </summary>
    static int test_sceneNumWord = 0;
    public static void ReadXMLBook()
    {
        // Loads StoryBook from the XML folder in Resources; if the asset is missing, the cast
        // gives null and ToString throws.
        TextAsset txtAsset = Resources.Load("XML/StoryBook") as TextAsset;
        XElement xmlFile = XElement.Parse(txtAsset.ToString());

        var listChaptersXml = xmlFile.Elements("chapter");
        foreach (XElement xmlChapter in listChaptersXml)
        {
            StoryChapter chapter = new StoryChapter();
            chapter.name = xmlChapter.Attribute("name").Value;
            GlobalEnum.ChapterStatus status = (GlobalEnum.ChapterStatus)GlobalEnum.GetEnumType(xmlChapter.Attribute("state").Value, typeof(GlobalEnum.ChapterStatus));
            // Promotion chapters keep their XML state and get no scenes, while other chapters may
            // take a saved state instead.
            if (status != GlobalEnum.ChapterStatus.Promotion)
            {
                // Chapter names must be numeric, and chapter "1" reads saved slot 0. A negative
                // saved value falls back to the XML state; any other value is cast to
                // ChapterStatus.
                int persistentStatus = GlobalVariables.GetChapterStatus((int.Parse(chapter.name) - 1));
                if (persistentStatus < 0)
                {
                    chapter.state = status;
                }
                else
                {
                    chapter.state = (GlobalEnum.ChapterStatus)persistentStatus;
                }
                // Only scene stubs holding the chapter, name and character count are created here;
                // ReadXMLScene loads their story items later.
                var listScenesXml = xmlChapter.Elements("scene");
                foreach (XElement xmlScene in listScenesXml)
                {
                    string nameScene = xmlScene.Attribute("name").Value;
                    int numOfCharacter = int.Parse(xmlScene.Attribute("numOfCharacter").Value);
                    StoryScene scene = new StoryScene();
                    scene.nameChapter = chapter.name;
                    scene.nameScene = nameScene;
                    scene.numOfCharacter = numOfCharacter;
                    chapter.listStoryScene.Add(scene);
                }
            }
            else
            {
                chapter.state = status;
            }
            GlobalVariables.storyBook.listChapter.Add(chapter);
        }

        var listActorsXml = xmlFile.Elements("actor");
        foreach (XElement xmlActor in listActorsXml)
        {
            string nameActor = xmlActor.Attribute("name").Value;
            string texture = xmlActor.Attribute("texture").Value;
            // isAnima2D is read as an int and passed to ActorData unchanged.
            int isAnima2D = int.Parse(xmlActor.Attribute("isAnima2D").Value);

            ActorData actor = new ActorData(nameActor, texture, isAnima2D);
            // Actor names must be unique, because Dictionary.Add throws on a duplicate key.
            GlobalVariables.storyBook.dicActorsData.Add(actor.name, actor);
      
        }
    }

    /// <summary>
    /// If the scene already has items, the method logs an error and returns, so a scene is parsed
    /// only while its item list is empty.
    /// </summary>
    public static void ReadXMLScene(StoryScene tempScene)
    {
        bool skipItem = false;
        // The path is chapter/language/scene followed by the language again; chapter "1", language
        // "EN" and scene "Scene_01" give "1/EN/Scene_01EN".
        string fileName = tempScene.nameChapter + "/" + GlobalVariables.playerLanguage + "/" + tempScene.nameScene + GlobalVariables.playerLanguage;
        if (tempScene.listStoryItems.Count > 0)
        {
            Debug.LogError("lista je puna " + tempScene.listStoryItems.Count);
            return;
        }

        test_sceneNumWord = 0;
        storyItemNum = 0;

        sceneName = tempScene.nameScene;
        // The scene name needs at least six characters or Substring throws; "Scene_01" becomes
        // "01".
        sceneName = sceneName.Substring(6);

        string text;
        // A file under the temporary cache path takes precedence over the Resources copy with the
        // same name.
        if (File.Exists(Application.temporaryCachePath + "/" + fileName + ".xml"))
        {
            text = File.ReadAllText(Application.temporaryCachePath + "/" + fileName + ".xml");
        }
        else
        {
            TextAsset txtAsset = Resources.Load("XML/" + fileName) as TextAsset;
            text = txtAsset.ToString();
        }
        XElement xmlFile = XElement.Parse(text);

        var StoryItemsXml = xmlFile.Elements("storyItem");
        foreach (XElement xmlStoryItem in StoryItemsXml)
        {
            string type = xmlStoryItem.Attribute("type").Value;
            GlobalEnum.StoryItemType storyItemType = (GlobalEnum.StoryItemType)GlobalEnum.GetEnumType(type, typeof(GlobalEnum.StoryItemType));
            StoryItem storyItem = null;
            skipItem = false;
            switch (storyItemType)
            {
                case GlobalEnum.StoryItemType.Narator:
                    storyItem = GetNarator(xmlStoryItem);
                    break;
                case GlobalEnum.StoryItemType.StoryLine:
                    storyItem = GetStoryLine(xmlStoryItem);
                    break;
                case GlobalEnum.StoryItemType.Choices:
                    storyItem = GetChoices(xmlStoryItem);
                    break;
                // Only the PreChoise item that matches the stored value (0 by default) is parsed,
                // as a StoryLine; the other two are skipped, so after SetPreChoise "1" only
                // PreChoise_1 survives.
                case GlobalEnum.StoryItemType.PreChoise_0:
                    if (PlayerPrefs.GetInt("PreChoise", 0) == 0)
                    {
                        Debug.Log("0");
                        storyItem = GetStoryLine(xmlStoryItem);
                    }
                    else
                    {
                        skipItem = true;
                    }
                    break;
                case GlobalEnum.StoryItemType.PreChoise_1:
                    if (PlayerPrefs.GetInt("PreChoise", 0) == 1)
                    {
                        Debug.Log("1");
                        storyItem = GetStoryLine(xmlStoryItem);
                    }
                    else
                    {
                        skipItem = true;
                    }
                    break;
                case GlobalEnum.StoryItemType.PreChoise_2:
                    if (PlayerPrefs.GetInt("PreChoise", 0) == 2)
                    {
                        Debug.Log("2");
                        storyItem = GetStoryLine(xmlStoryItem);
                    }
                    else
                    {
                        skipItem = true;
                    }
                    break;
                case GlobalEnum.StoryItemType.ChoicesCustomization:
                    storyItem = GetChoices(xmlStoryItem);
                    // Parsed exactly like Choices, after which its type is overwritten with
                    // ChoicesCustomization.
                    storyItem.type = GlobalEnum.StoryItemType.ChoicesCustomization;
                    break;
                case GlobalEnum.StoryItemType.TheEnd:
                    Debug.Log("Preskacemo THE END, sekciju, ipak nam nije potrebna");
                    // continue skips both the list add and the item counter.
                    continue;
                default:
                    Debug.LogError("Nije ni jedan od tipova: " + type);
                    // An unrecognised type ends the whole parse, so items after it are dropped
                    // while the items already added stay in the list.
                    return;
            }
            if (skipItem)
                continue;
            tempScene.listStoryItems.Add(storyItem);
            storyItemNum++;
        }
    }

}
