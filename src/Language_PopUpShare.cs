/*
 * Registers btnShare in listTextStructura, but OnLanguageChange only calls SetFont and assigns no
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language_PopUpShare : LanguageBase 
{

  public Text btnShare;

  protected override void SetList()
  {
    Inicijalizacija();

    listTextStructura.Add(new TextStructura(btnShare));
  }

  public override void OnLanguageChange()
  {
    SetFont();
  }


}
