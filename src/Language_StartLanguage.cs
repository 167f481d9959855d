using UnityEngine;
using UnityEngine.UI;

public class Language_StartLanguage : LanguageBase 
{

	public Text chooseLanguage;

	protected override void SetList()
	{
		Inicijalizacija();

		listTextStructura.Add(new TextStructura(chooseLanguage));
	}

	public override void OnLanguageChange()
	{
	    SetFont();
	    // Arabic text is wrapped to the rect first and reshaped after, as on the other screens.
	    if (LanguageManager.chosenLanguage == "_ar")
	    {
	      chooseLanguage.text = GlobalVariables.SplitRowsManuely(LanguageManager.chooseLanguage, chooseLanguage.gameObject.GetComponent<RectTransform>().rect.size, chooseLanguage);
	      chooseLanguage.text = GlobalVariables.FixArabic(chooseLanguage.text);
		}
		else 
		{
        chooseLanguage.text = LanguageManager.chooseLanguage;
		}
	}
}
