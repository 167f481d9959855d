/*
 * Localizes the single youNeedToComplete label. SetList calls Inicijalizacija and then registers
 * it, and OnLanguageChange calls SetFont before setting its text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language_YouNeedToComplete : LanguageBase 
{



  public Text youNeedToComplete;

  protected override void SetList()
  {
    Inicijalizacija();

    listTextStructura.Add(new TextStructura(youNeedToComplete));
  }

  public override void OnLanguageChange()
  {
      SetFont();
      // For "_ar", the string is split to the label's rect size and then passed through FixArabic.
      // Otherwise it is assigned directly.
      if (LanguageManager.chosenLanguage == "_ar")
      {
        youNeedToComplete.text = GlobalVariables.SplitRowsManuely(LanguageManager.youNeedToComplete, youNeedToComplete.gameObject.GetComponent<RectTransform>().rect.size, youNeedToComplete);
        youNeedToComplete.text = GlobalVariables.FixArabic(youNeedToComplete.text);
      }
      else
      {
         youNeedToComplete.text = LanguageManager.youNeedToComplete;
      }
  }
}
