using System.Collections.Generic;

/// <summary>
/// Sastoji se od liste objekata tipa Line, te od ponasajnja objekta (StortItem)
/// </summary>
public class StoryLine : StoryItem
{

    public List<Line> listLines;

    public StoryLine()
    {
        listLines = new List<Line>();

        // Set after the base constructor, replacing TheEnd.
        type = GlobalEnum.StoryItemType.StoryLine;
    }
}
