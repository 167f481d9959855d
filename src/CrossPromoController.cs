/*
 * Each time the object is enabled, it picks one random promo entry and shows that entry's sprite
 * and localized title. OpenLink later opens the store page for the same entry, so randomNumber
 * links the two calls. The title at an index of LanguageManager.crossPromos must belong to the
 * promo at that index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CrossPromoController : MonoBehaviour
{
    public Image crossPromo;
    public Text title;
    public Text buttonText;

    private int randomNumber;

    [System.Serializable]
    public class CrossPromo
    {
        public string name;
        public Sprite sprite;
        public string packageName;
    }

    public List<CrossPromo> crossPromos;

    void OnEnable()
    {
        // The integer Random.Range excludes the upper bound, so the index falls in 0..Count-1; an
        // empty list makes the next line throw.
        randomNumber = UnityEngine.Random.Range(0, crossPromos.Count);
        crossPromo.sprite = crossPromos[randomNumber].sprite;

        // Arabic text is first split into rows that fit the rect size and then passed through
        // FixArabic; other languages are assigned unchanged.
        if (LanguageManager.chosenLanguage == "_ar")
        {
            title.text = GlobalVariables.SplitRowsManuely(LanguageManager.crossPromos[randomNumber], title.gameObject.GetComponent<RectTransform>().rect.size, title);
            title.text = GlobalVariables.FixArabic(title.text);

            buttonText.text = GlobalVariables.SplitRowsManuely(LanguageManager.instalNow, buttonText.gameObject.GetComponent<RectTransform>().rect.size, buttonText);
            buttonText.text = GlobalVariables.FixArabic(buttonText.text);
        }
        else
        {
            title.text = LanguageManager.crossPromos[randomNumber];

            buttonText.text = LanguageManager.instalNow;

        }
    }


    public void OpenLink()
    {
        // The referrer value is URL-encoded: %3D stands for '=' and %26 for '&' inside the utm
        // parameters.
        Application.OpenURL("market://details?id=" 
            + crossPromos[randomNumber].packageName 
            + "&referrer=utm_source%3D" 
            + GeneralSettings.gameName 
            +"%26utm_campaign%3DNativeCP");
    }

}
