/// <summary>
/// Base story element that holds its item type; the default constructor sets TheEnd.
/// </summary>
public class StoryItem
{
    public GlobalEnum.StoryItemType type;

    public StoryItem()
    {
        type = GlobalEnum.StoryItemType.TheEnd;
    }

    public StoryItem(GlobalEnum.StoryItemType type)
    {
        this.type = type;
    }
}
