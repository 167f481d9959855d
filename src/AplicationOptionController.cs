/*
 * Drives the options screen. On Start it applies the current sound state and selects the player's
 * language button. Its handlers toggle sound, switch language and store the player's name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AplicationOptionController : MonoBehaviour {


    public Image soundButton;
    public Image curentlanguageImage;
    public Transform btnLanguageHolder;
    public Sprite sprtSoundOn;
    public Sprite sprtSoundOff;
    public Text inputName;


    private void Awake() {

    }

    private void Start() {
        // Reapplies the stored sound state, so the screen and the sound manager agree at startup.
        SetStartSound();
        SetStartLanguage();
    }


    public void SetLanguage(GameObject button) {
        LanguageManager.Instance.SetChangeLanguageSceneMenu(button.name);
        // Clearing the cached story items makes the story reload in the newly chosen language.
        GlobalVariables.storyBook.ClearAllStoryItems();
    }

    private void SetStartLanguage() {
        string languageShort = "_en";
        if (PlayerPrefs.HasKey("choosenLanguage")) {
            languageShort = PlayerPrefs.GetString("choosenLanguage");
        }
        // The button is chosen by the child named GlobalVariables.playerLanguage, so each language
        // needs a matching child under btnLanguageHolder.
        GameObject currLanguageBtn = btnLanguageHolder.Find(GlobalVariables.playerLanguage).gameObject;
        SetLanguage(currLanguageBtn);
    }

    public void SetStartSound() {
        if (SoundManager.soundOn == false) {
            SetSoundOff();
        } else {
            SetSoundOn();
        }
    }

    /// <summary>
    /// Flips the current SoundManager state.
    /// </summary>
    public void SetSound() {
        if (SoundManager.soundOn == true) {
            SetSoundOff();
        } else {
            SetSoundOn();
        }
    }

    private void SetSoundOn() {
        SoundManager.SoundOn();
    }

    private void SetSoundOff() {
        SoundManager.SoundOff();
    }

    public void RateApp() {
    }

    public void SetName(Text txtName) {
        GlobalVariables.SetMyName(txtName.text);
    }




}
