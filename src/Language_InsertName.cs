/*
 * Localizes the insertName and player labels. SetList calls Inicijalizacija and then registers
 * both labels. OnLanguageChange calls SetFont and then sets their text from LanguageManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language_InsertName : LanguageBase 
{

  public Text insertName;
  public Text player;

  protected override void SetList()
  {
    Inicijalizacija();

    listTextStructura.Add(new TextStructura(insertName));
    listTextStructura.Add(new TextStructura(player));
  }

  public override void OnLanguageChange()
  {
    SetFont();
    // When chosenLanguage is "_ar", each string is split to its label's rect size and then run
    // through FixArabic. Otherwise it is copied as is.
    if (LanguageManager.chosenLanguage == "_ar")
    {
      insertName.text = GlobalVariables.SplitRowsManuely(LanguageManager.insertName, insertName.gameObject.GetComponent<RectTransform>().rect.size, insertName);
      insertName.text = GlobalVariables.FixArabic(insertName.text);

		player.text = GlobalVariables.SplitRowsManuely(LanguageManager.player, player.gameObject.GetComponent<RectTransform>().rect.size, player);
		player.text = GlobalVariables.FixArabic(player.text);
	  }
	  else
	  {
         insertName.text = LanguageManager.insertName;
         player.text = LanguageManager.player;
	  }
  }
}
