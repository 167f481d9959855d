/*
 * While this panel is enabled, shows the stored chapter price on the first in-app button. In
 * scenes whose name contains "Menu", it also hides the add-coins and settings back buttons and
 * shows them again on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SetInAppPricesToButtons : MonoBehaviour
{
    public Text inAppButton1Text;

    public Text inAppButton2Text;
    public Text inAppButton3Text;

    public GameObject addCoinsPlusButton;
    public GameObject settingsSubMenuBackButton;

    void OnEnable()
    {
        // chapterPrice is set by InAppManager when an inventory query succeeds.
        this.inAppButton1Text.text = GeneralSettings.chapterPrice;

        if (HelperClass.ContainsExtension(SceneManager.GetActiveScene().name, "Menu"))
        {
            addCoinsPlusButton.SetActive(false);
            settingsSubMenuBackButton.SetActive(false);
        }
    }

    void OnDisable()
    {
        if (HelperClass.ContainsExtension(SceneManager.GetActiveScene().name, "Menu"))
        {
            addCoinsPlusButton.SetActive(true);
            settingsSubMenuBackButton.SetActive(true);
        }
    }

    public void InAppBackButtonAction()
    {

    }
}
