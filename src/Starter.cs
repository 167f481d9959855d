using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.InteropServices;

/// <summary>
/// Splash-screen controller. It preloads the main menu, decides whether the Android app may show a
/// start-up ad, and activates the menu.
/// </summary>
public class Starter : MonoBehaviour
{
    bool adsFailedToLoad;
    bool animationFinished;

    AsyncOperation asyncOperation;

    private void Start()
    {
		// Loading begins at once behind the logo animation, so the menu is ready when activation
		// is allowed.
		asyncOperation = SceneManager.LoadSceneAsync("MainMenu");
    	// Holds the loaded scene back until ShowMainMenu allows activation.
    	asyncOperation.allowSceneActivation = false;
    }

    public void LogoAnimationFinishedCallAds()
    {
        animationFinished = true;

        // On the first launch, or when ads already failed, the app is told "false". Otherwise it
        // is told "true" and the menu is forced to activate after 6 seconds at most.
        if (GeneralSettings.numberOfAppStarts == 1 || adsFailedToLoad)
        {
            // Prvi put je uvijek 1, svejedno šaljem false aplikaciji da mu ne loada ads svejedno. Ovdje šeljem da mu false i ako je bail loadao ads (ova članak adsFailedToLoad == true)
			AndroidNativeFunctions.currentActivity.Call("CallCheckShowAdsOnStart", new object[] { "false" });

			ShowMainMenu();
        }
        else // Ovo nam predstavlja podešavanje da se mogu loadati ads
        {
			// Javi da se mogu loadati ads
			AndroidNativeFunctions.currentActivity.Call("CallCheckShowAdsOnStart", new object[] { "true" });

			// Loaduj uvijek glavni menu na 6 sec
			Invoke("ShowMainMenu", 6f);
		}
	}

	[DllImport("__Internal")]
	private static extern void _checkShowAdsOnStart(string status);

    /// <summary>
    /// Called from the native side when the ad fails. It activates the menu now only if the logo
    /// has already finished. Otherwise LogoAnimationFinishedCallAds sees the flag later.
    /// </summary>
    public void AdsFailedToLoad()
    {
        adsFailedToLoad = true;

        if (animationFinished == true)
        {
            ShowMainMenu();
        }
    }

    public void ShowMainMenu()
    {
        // The scene switch happens once this is true and loading has completed. Setting it more
        // than once causes no second switch.
        asyncOperation.allowSceneActivation = true;
    }
}
