/// <summary>
/// StoryLine subtype whose constructor only sets its item type to Narator.
/// </summary>
public class Narator : StoryLine
{
    public Narator()
    {
        type = GlobalEnum.StoryItemType.Narator;
    }
}
