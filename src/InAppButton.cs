/*
 * Fills in the labels of a chapter-unlock button whenever it is enabled, and starts the purchase
 * when it is clicked. The price comes straight from GeneralSettings and is never reformatted. For
 * Arabic, each label is split into rows that fit its rect and then passed through FixArabic. For
 * other languages, the strings are assigned directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class InAppButton : MonoBehaviour
{
    public Text timeToWait;
    public Text time;
    public Text or;
    public Text unlockNowForOnly;
    public Text price;
    public Text buyNow;

    public Slider slider;
    public Image bgImage;
    public Image chapterImage;

    public int chapterNumber;

    void OnEnable()
    {
        // The price is set before the language check, so it never goes through Arabic row
        // splitting.
        price.text = GeneralSettings.chapterPrice;

        if (LanguageManager.chosenLanguage == "_ar")
        {
            // The rows are split before FixArabic runs, and FixArabic then processes the already
            // split text.
            timeToWait.text = GlobalVariables.SplitRowsManuely(LanguageManager.timeToWait, timeToWait.gameObject.GetComponent<RectTransform>().rect.size, timeToWait);
            timeToWait.text = GlobalVariables.FixArabic(timeToWait.text);

            or.text = GlobalVariables.SplitRowsManuely(LanguageManager.or, or.gameObject.GetComponent<RectTransform>().rect.size, or);
            or.text = GlobalVariables.FixArabic(or.text);

            unlockNowForOnly.text = GlobalVariables.SplitRowsManuely(LanguageManager.unlockNowForOnly, unlockNowForOnly.gameObject.GetComponent<RectTransform>().rect.size, unlockNowForOnly);
            unlockNowForOnly.text = GlobalVariables.FixArabic(unlockNowForOnly.text);

            buyNow.text = GlobalVariables.SplitRowsManuely(LanguageManager.buyNow, buyNow.gameObject.GetComponent<RectTransform>().rect.size, buyNow);
            buyNow.text = GlobalVariables.FixArabic(buyNow.text);
        }
        else
        {
            timeToWait.text = LanguageManager.timeToWait;
            or.text = LanguageManager.or;
            unlockNowForOnly.text = LanguageManager.unlockNowForOnly;
            buyNow.text = LanguageManager.buyNow;
        }
    }

    public void InAppButtonClicked()
    {
        // The button hides itself before the purchase request for chapterNumber goes to
        // InAppManager.
        transform.gameObject.SetActive(false);
        InAppManager.Instance.PurchaseProduct(chapterNumber);
 
    }
}
