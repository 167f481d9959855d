/// <summary>
/// StoryLine subtype tagged Response, with an integer index starting at zero.
/// </summary>
public class Response : StoryLine
{
    public int index;

    public Response()
    {
        type = GlobalEnum.StoryItemType.Response;
        index = 0;
    }
}
