/*
 * Localizes three Text labels: areYouSure, yes and no. SetList calls Inicijalizacija and then
 * registers each label in listTextStructura. OnLanguageChange calls SetFont and then fills each
 * label from the matching LanguageManager string.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language_AreYouSure : LanguageBase {


  public Text areYouSure;
  public Text yes;
  public Text no;

  protected override void SetList()
  {
    Inicijalizacija();

    listTextStructura.Add(new TextStructura(areYouSure));
    listTextStructura.Add(new TextStructura(yes));
    listTextStructura.Add(new TextStructura(no));
  }

  public override void OnLanguageChange()
  {
    SetFont();
    // For "_ar", each string is first split to the label's RectTransform size, and FixArabic then
    // receives that split result. Any other language code gets the LanguageManager string assigned
    // unchanged.
    if (LanguageManager.chosenLanguage == "_ar")
    {
      areYouSure.text = GlobalVariables.SplitRowsManuely(LanguageManager.areYouSure, areYouSure.gameObject.GetComponent<RectTransform>().rect.size, areYouSure);
      areYouSure.text = GlobalVariables.FixArabic(areYouSure.text);

      yes.text = GlobalVariables.SplitRowsManuely(LanguageManager.yes, yes.gameObject.GetComponent<RectTransform>().rect.size, yes);
      yes.text = GlobalVariables.FixArabic(yes.text);

      no.text = GlobalVariables.SplitRowsManuely(LanguageManager.no, no.gameObject.GetComponent<RectTransform>().rect.size, no);
      no.text = GlobalVariables.FixArabic(no.text);

	  }
	  else 
	  {
        areYouSure.text = LanguageManager.areYouSure;
        yes.text = LanguageManager.yes;
        no.text = LanguageManager.no;
	  }
  }
}
