/*
 * Holds app-wide actions for the scene: opening store pages, saving progress and forwarding sound
 * and ad calls. Instance finds the component on first use. Awake loads the story book only in
 * "MainMenu", and progress is saved whenever the app is paused.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.InteropServices;

public class Aplikacija : MonoBehaviour {
    private static Aplikacija instance;
    public string rateUrlGooglePlay;
    public string rateUrlAppStore;
    public string moreGamesUrlGooglePlay;
    public string moreGamesUrlAppStore;

    [DllImport("__Internal")]
    private static extern void _rateUs();

    public static Aplikacija Instance {
        get {
            // The result is cached after the first search. Instance stays null if no such
            // component is in the scene, and another search is made on the next access.
            if (instance == null) {
                instance = FindObjectOfType(typeof(Aplikacija)) as Aplikacija;
            }
            return instance;
        }
    }

    #region Moore Games 
    void Awake() {
        if (SceneManager.GetActiveScene().name == "MainMenu") {
            GlobalVariables.SetStoryBook();
        }
    }

    
    public void Rate() {
        // Builds the store page address from the app's package name.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + AndroidNativeFunctions.GetAppInfo().packageName);
    }

    public void MoreGames() {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
    }

    #region Story Controls

    void OnApplicationPause(bool pauseStatus) {
        // Saves only when going to the background (true), not when resuming.
        if (pauseStatus) {
            Debug.Log("Out of game");
            SaveProgress();
        }
    }

    public void SaveProgress() {
        Debug.Log("...Save progress..");
        GlobalVariables.SaveCurrentProgress();
    }

    public void PlayVideo() {
        // Shows an ad under the "CHAPTER" key.
        RewardAndInterstitialAds.Instance.ShowAds("CHAPTER");
    }

    public void SoundClick() {
        SoundManager.PlayClickInterface();
    }

    public void SoundChoiceser() {
        SoundManager.PlayClickChoiceser();
    }

    public void SoundNext() {

        SoundManager.PlayClickNext();
    }

    #endregion
}
#endregion
