using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public abstract class LanguageBase : MonoBehaviour
{
    // ReSharper disable once InconsistentNaming
    public List<TextSturuktua> listTextStructura;


    public void Inicijalizacija()
    {
        if (listTextStructura == null)
        {
            listTextStructura =  new List<TextSturuktua>();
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

        foreach (TextSturuktua ts in listTextStructura)
        {
            ts.SetFont();
        }
    }


}

public class TextSturuktua
{
    public Text textGUI;
    public Font fontStart;

    public TextSturuktua(Text txt)
    {
        textGUI = txt;
        fontStart = textGUI.font;
    }

    public void SetFont()
    {
        textGUI.font = LanguageManager.Instance.GetFont(fontStart);
    }
}
