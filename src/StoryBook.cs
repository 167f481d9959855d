/*
 * Holds the parsed story as chapters of scenes of story items, an actor table, and a cursor of
 * five indexes: chapter, scene, item, line and chosen answer. Getters read the element under the
 * cursor and return null once an index runs past its list, while the GetNext methods advance one
 * index and reset those below it. A choice item switches from its question to the chosen answer's
 * response lines once SetAnswer records an answer. Unlock changes update each chapter's state and
 * persist it through GlobalVariables.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryBook  
{

    public List<StoryChapter> listChapter;
    public Dictionary<string, ActorData> dicActorsData;

    public int currentChapter;
    public int currentScene;
    public int currentStoryItem;
    public int currentLine;
    /// <summary>
    /// -1 means no answer chosen for the current item.
    /// </summary>
    public int currentAnswerIndex = -1;

    public StoryBook( )
    {
        listChapter = new List<StoryChapter>();
        dicActorsData = new Dictionary<string, ActorData>();		
		currentScene = 0;
	}
	
	/// <summary>
	/// Gets the type of the current story item. 
	/// </summary>
    public GlobalEnum.StoryItemType  GetCurrentType( )
    {
        // A Choices item with a selected answer is reported as Response, and a missing item, past
        // the last item or scene, is reported as TheEnd.
        StoryItem item = GetCurrentStoryItem();

		if(item != null)
		{
	        if(item.type == GlobalEnum.StoryItemType.Choices || item.type == GlobalEnum.StoryItemType.ChoicesCustomization)
	        {
                if (((Choices)item).GetAnswerSelected () != null)
	            {
	                return GlobalEnum.StoryItemType.Response;
	            }
	        }
	        return GetCurrentStoryItem().type;
		}
        return GlobalEnum.StoryItemType.TheEnd;
    }
    public StoryChapter GetCurrentChapter( )
    {
        if(currentChapter < listChapter.Count)
        {
            return listChapter[currentChapter];
        }
        Debug.LogError("currentChapter < listChapter.Count");
        return null;
    }
    /// <summary>
    /// Resets the lower indexes before moving on; past the last chapter GetCurrentChapter logs and
    /// returns null.
    /// </summary>
    public StoryChapter GetNextChapter()  
	{
        currentLine = 0;
        currentStoryItem = 0;
        currentAnswerIndex = -1;
        currentScene = 0;
        currentChapter++;
        return GetCurrentChapter();
    }
    public StoryScene GetCurrentScene()
    {
        StoryChapter ch = GetCurrentChapter();
        if(ch != null)
        {
            if(currentScene < ch.listStoryScene.Count)
            {
                return ch.listStoryScene[currentScene];
            }
            return null;
        }
        
        return null;
    }
    /// <summary>
    /// The scene index comes from GlobalVariables.GetNextScene, which follows a stored redirect or
    /// else adds one.
    /// </summary>
    public StoryScene GetNextScene()
    {
        currentLine = 0;
        currentStoryItem = 0;
        currentAnswerIndex = -1;
        currentScene = GlobalVariables.GetNextScene();
        SetCurrentScene(currentScene);
        return GetCurrentScene ();
    }

    // Private because it bypasses the Response validation done in GetCurrentType()
    private StoryItem GetCurrentStoryItem()
    {
        StoryScene sc = GetCurrentScene();
        if(sc != null)
        {
            if(currentStoryItem < sc.listStoryItems.Count)
            {
                return sc.listStoryItems[currentStoryItem];
            }
            return null;
        }
        return null;
    }
    public StoryItem GetNextStoryItem()
	{
        currentLine = 0;
        currentStoryItem++;
        currentAnswerIndex = -1;
        return GetCurrentStoryItem ();
    }
    /// <summary>
    /// Requires the current item to be a Choices item; any other item fails the cast.
    /// </summary>
    public List<Answer> GetListAnswer()
	{
        return ((Choices)GetCurrentStoryItem()).listAnswers;
    }
    public Line GetCurrentQuestion()
	{
        return ((Choices)GetCurrentStoryItem()).GetQuestion ();
    }
	
    public Line GetCurrentLine()
    {
        StoryItem item = GetCurrentStoryItem();
        if(item != null)
        {
            if(item.type != GlobalEnum.StoryItemType.Choices && item.type != GlobalEnum.StoryItemType.ChoicesCustomization)
            {
                // Entering a plain item clears any answer index left from an earlier choice; a
                // Response item keeps it.
                if(item.type != GlobalEnum.StoryItemType.Response)
                {
                    GlobalVariables.storyBook.SetCurrentAnswerIndex(-1);
                }
                if(currentLine < ((StoryLine)item).listLines.Count)
                {
                    return ((StoryLine)item).listLines[currentLine];
                }
            }
            else
            {
                if(((Choices)item).GetAnswerSelected() != null)
                {
                    if (currentLine < ((Choices)item).GetResponse().listLines.Count)
                    {
                        return ((Choices)item).GetResponse().listLines[currentLine];
                    }
                }
                else
                {
                    if (currentLine == 0)
                    {
                        return ((Choices)item).GetQuestion();
                    }
                }
            }
        }
        
        
        return null;
    }
    /// <summary>
    /// Null from here marks the end of the current item's lines.
    /// </summary>
    public Line GetNextLine()
    {
        currentLine++;
        return GetCurrentLine ();
    }
    public ActorData GetActorData(string name)
	{
        if(dicActorsData.ContainsKey(name))
        {
            return dicActorsData[name];
        }
        return null;
    }
    public int GetCurrentNumOfChapter()
    {
		if (currentChapter > listChapter.Count) // Resets the entire story progress if currentChapter is out of bounds (for instance if the player deletes a chapter between two successive game updates).
		{
			GlobalVariables.ResetStory ();
		}

        return currentChapter;
    }
    public int GetCurrentNumOfScene()
    {
        return currentScene;
    }
    public int GetCurrentNumOfStoryItem()
    {
        return currentStoryItem;
    }
    public int GetCurrentNumOfLine()
    {
        return currentLine;
    }
    public int GetCurrentAnswerIndex()
    {
        return currentAnswerIndex;
    }

    /// <summary>
    /// Chapter 0 and chapters not in the list, where IndexOf gives -1, are never changed here.
    /// </summary>
    public void SetChaoterUnlock(StoryChapter data)
    {
        int index = listChapter.IndexOf(data);
        if (index > 0)
        {
            SetChaoterUnlockAtIndex(index);
        }
    }

    /// <summary>
    /// Only a chapter still in Lock moves to FreeToUnlock, so an unlocked or purchasable chapter is
    /// not demoted; the new state is kept in memory and in PlayerPrefs.
    /// </summary>
    public void SetChapterFreeToUnlock(int index) {
        GlobalEnum.ChapterStatus status = GlobalEnum.ChapterStatus.FreeToUnlock;
        // Secure bounds check
		if (index < listChapter.Count && listChapter[index].state == GlobalEnum.ChapterStatus.Lock) {
			listChapter [index].state = status;
			GlobalVariables.SetChapterStatus (index, status);
		}
	}

	public void SetChapterFreeToBuy(int index) {
		GlobalEnum.ChapterStatus status = GlobalEnum.ChapterStatus.inApp;
		// Secure bounds check
		if (index < listChapter.Count && listChapter[index].state == GlobalEnum.ChapterStatus.Lock) {
			listChapter [index].state = status;
			GlobalVariables.SetChapterStatus (index, status);
		}
	}
    public void SetChaoterUnlockAtIndex(int index)
    {
        SetChapterStatus(index, GlobalEnum.ChapterStatus.Unlock);
    }

    /// <summary>
    /// Unlike the two methods above, this overwrites whatever state the chapter had.
    /// </summary>
    private void SetChapterStatus(int index, GlobalEnum.ChapterStatus status)
    {
        if (index < listChapter.Count)
        {
            listChapter[index].state = status;
            GlobalVariables.SetChapterStatus(index, status);
        }
    }
    public void SetCurrentChapter( int current )
    {
        currentChapter = current;
    }
    public void SetCurrentScene( int current )
    {
        currentScene = current;
    }
    public void SetCurrentStoryItem( int current )
    {
        currentStoryItem = current;
    }
    public void SetCurrentLine( int current )
    {
        currentLine = current;
    }
    public void SetCurrentAnswerIndex( int current )
    {
        currentAnswerIndex = current;
    }

    public List<ActionStory> SetAnswer( int index )
	{
	    currentLine = 0;
        currentAnswerIndex = index;
        ((Choices)GetCurrentStoryItem()).SetAnswer(index);
        return ((Choices)GetCurrentStoryItem()).GetAnswerSelected().actions;
    }
    /// <summary>
    /// Runs only for an existing scene; the update itself is done by GeneralSettings.
    /// </summary>
    public void CheckUpdate()
    {
        StoryScene scene = GetCurrentScene();
        if (scene != null)
        {
            GeneralSettings.Instance.UpdateXML(scene);
        }
    }
    /// <summary>
    /// A null scene means the cursor is past the chapter's last scene.
    /// </summary>
    public void ReadCurrentScene()
    {
        StoryScene scene = GetCurrentScene();
        if (scene != null)
        {
            Parser.ReadXMLScene(scene);
        }
        else
        {
            Debug.LogError("THE END OF STORY!!!!");
        }
    }
    /// <summary>
    /// Empties every scene's item list while keeping the chapters and scenes themselves.
    /// </summary>
    public void ClearAllStoryItems()
    {
        foreach (StoryChapter sc in listChapter)
        {
            foreach (StoryScene ss in sc.listStoryScene)
            {
                ss.listStoryItems.Clear();
            }
        }
    }
}

/// <summary>
/// Actor record; both constructors start with a neutral emotion and the same default appearance.
/// </summary>
public class ActorData  
{
    public string name;                    
    public string texture;                   
    public GlobalEnum.ActorEmotion emotion;  
    public string clothes;
    public string hair;
    public string makeUp;

    public bool isAnima2D = false;
    
    public ActorData()
    {
        name = "Me";
        texture = "actor_0";
        emotion = GlobalEnum.ActorEmotion.Neutral;
        clothes = "Default";
        hair = "Straight";
        makeUp = "NoMakeUp";
        isAnima2D = false;
    }

    /// <summary>
    /// An isAnim of 1 enables isAnima2D; any other value leaves it false.
    /// </summary>
    public ActorData(string name, string texture, int isAnim)
    {
        this.name = name;
        this.texture = texture;
        emotion = GlobalEnum.ActorEmotion.Neutral;
        clothes = "Default";
        hair = "Straight";
        makeUp = "NoMakeUp";
        isAnima2D = isAnim == 1 ? true : false;
    }
}
