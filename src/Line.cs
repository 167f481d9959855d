using System.Collections.Generic;

/// <summary>
/// Sastoji se od stringova tekstaLinije i actora, liste azzija koja se treba izvrisiti i liste checkova koji se trebaju izvrisiti.
/// </summary>
public class Line
{
    public string textLine;
    public string actor;
    public GlobalEnum.ActorEmotion emotion;

    public List<ActionStory> actions;

    public Line()
    {
        textLine = string.Empty;
        // Defaults: actor "me", neutral emotion, and an empty actions list, so actions can be
        // added without a null check.
        actor = "me";
        emotion = GlobalEnum.ActorEmotion.Neutral;

        actions = new List<ActionStory>();
    }
}
