using System.Collections.Generic;

/// <summary>
/// Sastoji se od stringova tekstOdgovora i tex koji se prikazuje kao hint da se nebi morao snimati glasovni opis za svaki mogucni odgovor.
/// </summary>
public class Answer
{
    public string textAnswer;
    public string tex;

    public int idResponse;

    public List<ActionStory> actions;

    public Answer()
    {
        textAnswer = string.Empty;
        // tex defaults to the string "null", not a null reference. idResponse 0 points at the
        // first Response.
        tex = "null";
        idResponse = 0;

        actions = new List<ActionStory>();
    }
}
