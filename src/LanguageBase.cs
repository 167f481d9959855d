/*
 * Holds one menu's Text components, each paired with its original font, so fonts are always
 * swapped starting from that original. Subclasses fill the list in SetList and react to
 * OnLanguageChange, and SetFont asks LanguageManager for each replacement font.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public abstract class LanguageBase : MonoBehaviour
{
    // ReSharper disable once InconsistentNaming
    public List<TextStructura> listTextStructura;


    public void Inicijalizacija()
    {
        if (listTextStructura == null)
        {
            listTextStructura =  new List<TextStructura>();
        }
    }

    public abstract void OnLanguageChange();

    protected abstract void SetList();

    public void SetFont()
    {
        if (listTextStructura == null)
        {
            SetList();
        }

        foreach (TextStructura ts in listTextStructura)
        {
            ts.SetFont();
        }
    }


}

public class TextStructura
{
    public Text textGUI;
    public Font fontStart;

    public TextStructura(Text txt)
    {
        textGUI = txt;
        // Captured once here, so repeated SetFont calls map from the original font and never from
        // one already swapped.
        fontStart = textGUI.font;
    }

    public void SetFont()
    {
        textGUI.font = LanguageManager.Instance.GetFont(fontStart);
    }
}
