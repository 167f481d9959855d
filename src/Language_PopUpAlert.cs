/*
 * Registers no labels; OnLanguageChange only calls SetFont.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language_PopUpAlert : LanguageBase {

  protected override void SetList()
  {
    Inicijalizacija();
  }

  public override void OnLanguageChange()
  {
    SetFont();
  }
}
