/*
 * Registers four Text labels in listTextStructura after Inicijalizacija. OnLanguageChange calls
 * SetFont, then writes text only into subTitle and mainTitle from LanguageManager. removeAds and
 * restore are registered in the list but get no text here.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language_MainMenu : LanguageBase 
{

  public Text removeAds;
  public Text restore;
  public Text subTitle;
  public Text mainTitle;

  protected override void SetList()
  {
    Inicijalizacija();

    listTextStructura.Add(new TextStructura(removeAds));
    listTextStructura.Add(new TextStructura(restore));
    listTextStructura.Add(new TextStructura(subTitle));
	listTextStructura.Add(new TextStructura(mainTitle));
  }


  public override void OnLanguageChange()
  {
      SetFont();
      // For "_ar", each title is split against its own RectTransform size before FixArabic. Other
      // codes assign the stored strings directly.
      if (LanguageManager.chosenLanguage == "_ar")
      {
        subTitle.text = GlobalVariables.SplitRowsManuely(LanguageManager.subTitle, subTitle.gameObject.GetComponent<RectTransform>().rect.size, subTitle);
        subTitle.text = GlobalVariables.FixArabic(subTitle.text);

        mainTitle.text = GlobalVariables.SplitRowsManuely(LanguageManager.mainTitle, mainTitle.gameObject.GetComponent<RectTransform>().rect.size, mainTitle);
        mainTitle.text = GlobalVariables.FixArabic(mainTitle.text);
      }
      else
      {
         subTitle.text = LanguageManager.subTitle;

		 mainTitle.text = LanguageManager.mainTitle;
      }

  }
}
