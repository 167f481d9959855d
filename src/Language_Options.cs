/*
 * Localizes six Text labels for a settings screen. SetList calls Inicijalizacija and then
 * registers the labels in listTextStructura. OnLanguageChange calls SetFont and then fills each
 * label from LanguageManager. The sound label is the exception: its string is picked from
 * SoundManager.soundOn as it stands at that call. Arabic text goes through SplitRowsManuely and
 * then FixArabic, and other languages take the strings unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language_Options : LanguageBase 
{

  public Text settings;
  public Text sound;
  public Text rate;
  public Text setName;
  public Text support;
  public Text chooseLang;


  protected override void SetList()
  {
    Inicijalizacija();

	// The registration order here differs from the field order, with chooseLang added before
	// support.
	listTextStructura.Add(new TextStructura(settings));
	listTextStructura.Add(new TextStructura(sound));
	listTextStructura.Add(new TextStructura(rate));
	listTextStructura.Add(new TextStructura(setName));
	listTextStructura.Add(new TextStructura(chooseLang));
	listTextStructura.Add(new TextStructura(support));
  }

  public override void OnLanguageChange()
  {
      SetFont();
      // Five labels each get the same Arabic treatment: split to their own rect size, then
      // FixArabic on that result.
      if (LanguageManager.chosenLanguage == "_ar")
      {
        settings.text = GlobalVariables.SplitRowsManuely(LanguageManager.settings, settings.gameObject.GetComponent<RectTransform>().rect.size, settings);
        settings.text = GlobalVariables.FixArabic(settings.text);

        rate.text = GlobalVariables.SplitRowsManuely(LanguageManager.rate, rate.gameObject.GetComponent<RectTransform>().rect.size, rate);
        rate.text = GlobalVariables.FixArabic(rate.text);

        setName.text = GlobalVariables.SplitRowsManuely(LanguageManager.setName, setName.gameObject.GetComponent<RectTransform>().rect.size, setName);
        setName.text = GlobalVariables.FixArabic(setName.text);

		// The field is named chooseLang, but its string comes from LanguageManager.chooseLanguage.
		chooseLang.text = GlobalVariables.SplitRowsManuely(LanguageManager.chooseLanguage, chooseLang.gameObject.GetComponent<RectTransform>().rect.size, chooseLang);
		chooseLang.text = GlobalVariables.FixArabic(chooseLang.text);

		support.text = GlobalVariables.SplitRowsManuely(LanguageManager.support, support.gameObject.GetComponent<RectTransform>().rect.size, support);
		support.text = GlobalVariables.FixArabic(support.text);



	    // The sound label shows soundOn or soundOff text depending on SoundManager.soundOn when
	    // this method runs. If the flag changes later, the label keeps the old text until
	    // OnLanguageChange is called again.
	    if (SoundManager.soundOn)
		 { 
		 sound.text = GlobalVariables.SplitRowsManuely(LanguageManager.soundOn, sound.gameObject.GetComponent<RectTransform>().rect.size, sound);
         } else 
         {
         sound.text = GlobalVariables.SplitRowsManuely(LanguageManager.soundOff, sound.gameObject.GetComponent<RectTransform>().rect.size, sound);
         }
        
		// FixArabic is applied once here, after whichever branch above chose and split the sound
		// string.
		sound.text = GlobalVariables.FixArabic(sound.text);
      }
      else
      {
         settings.text = LanguageManager.settings;
         rate.text = LanguageManager.rate;
         setName.text = LanguageManager.setName;
         chooseLang.text = LanguageManager.chooseLanguage;
         support.text = LanguageManager.support;


         // Same soundOn/soundOff choice as the Arabic path, but without splitting or FixArabic.
         if (SoundManager.soundOn)
             sound.text = LanguageManager.soundOn;
         else 
             sound.text = LanguageManager.soundOff;
      }

  }
}
