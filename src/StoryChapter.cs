using System.Collections.Generic;

/// <summary>
/// Ovakav objekt Unity ne moze serijalizati, pobrinuli su se da se lako placa u json, a da unity-u to izgleda kao obicna asocijativna lista.
/// </summary>
public class StoryChapter
{
    public List<StoryScene> listStoryScene;
    public string name;
    public GlobalEnum.ChapterStatus state;
    public string linkios;
    public string linkgp;

    public StoryChapter()
    {
        listStoryScene = new List<StoryScene>();
        name = "0";
        // New chapters start locked. Store links start as empty strings, not null.
        state = GlobalEnum.ChapterStatus.Lock;
        linkios = string.Empty;
        linkgp = string.Empty;
    }
}
