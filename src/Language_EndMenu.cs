/*
 * Localizes three Text labels: end, moreGames and watchVideo. SetList calls Inicijalizacija and
 * then adds the labels to listTextStructura. OnLanguageChange calls SetFont first, then writes
 * each label's text from LanguageManager, taking a different path for Arabic.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language_EndMenu : LanguageBase {

  public Text end;
  public Text moreGames;
  public Text watchVideo;

  protected override void SetList()
  {
    Inicijalizacija();

    listTextStructura.Add(new TextStructura(end));
    listTextStructura.Add(new TextStructura(moreGames));
    listTextStructura.Add(new TextStructura(watchVideo));
  }

  public override void OnLanguageChange()
  {
    SetFont();
    // The Arabic path runs two steps per label: SplitRowsManuely with the label's rect size, then
    // FixArabic on the text it produced. Swapping them would hand FixArabic the raw string.
    if (LanguageManager.chosenLanguage == "_ar")
    {
		  end.text = GlobalVariables.SplitRowsManuely(LanguageManager.end, end.gameObject.GetComponent<RectTransform>().rect.size, end);
		  end.text = GlobalVariables.FixArabic(end.text);

		  moreGames.text = GlobalVariables.SplitRowsManuely(LanguageManager.moreGames, moreGames.gameObject.GetComponent<RectTransform>().rect.size, moreGames);
		  moreGames.text = GlobalVariables.FixArabic(moreGames.text);

			watchVideo.text = GlobalVariables.SplitRowsManuely(LanguageManager.watchVideo, watchVideo.gameObject.GetComponent<RectTransform>().rect.size, watchVideo);
			watchVideo.text = GlobalVariables.FixArabic(watchVideo.text);
		}
		else 
		{
		       // Non-Arabic languages skip both SplitRowsManuely and FixArabic and take the
		       // strings as stored.
		       end.text = LanguageManager.end;
		       moreGames.text = LanguageManager.moreGames;
               watchVideo.text = LanguageManager.watchVideo; 
		}
  }
}
