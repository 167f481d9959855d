using System.Collections.Generic;

/// <summary>
/// Ovo je lista StoryItema, da se ne mora gledat da se u C# print-a
/// </summary>
public class StoryScene {

    public string nameChapter;
    public string nameScene;
    public int numOfCharacter;

    public List<StoryItem> listStoryItems;

    public StoryScene()
    {
        // nameChapter is the string "0" by default; a scene starts with one character.
        nameChapter = "0";
        nameScene = "scene";
        numOfCharacter = 1;

        listStoryItems = new List<StoryItem>();
    }
}
