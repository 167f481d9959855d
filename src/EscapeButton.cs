/*
 * Turns the device back key (Escape) into a click on the close button of the panel named by
 * StateToEscape. Start picks the first state from the scene: the main menu starts at the exit
 * prompt, and other scenes go home through a cached button. After each handled press, and whenever
 * the state changes, presses are blocked for 0.2 seconds so one press cannot close two panels in a
 * row.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class EscapeButton : MonoBehaviour {

	bool exit;// = false;

    private string stateToEscape;
    private string previousStateToEscape;
    private bool allowClick = true;

    private Button btnHome;
    private Button btnOptionsExit;
    private Button btnSetNameExit;
    private Button btnChapterExit;

    public string StateToEscape {
        get{
            return stateToEscape;
        }
        set{
            stateToEscape = value;
        }
    }

    void Start () {

        if(SceneManager.GetActiveScene().name == "MainMenu"){
            stateToEscape = "areyousure";
            previousStateToEscape = "areyousure";
        }
        else{
            stateToEscape = "story";
            previousStateToEscape = "story";

            GameObject _go = null;
            // Scenes whose name contains "scene_" use the panel's main menu button, and any other
            // scene that is not the main menu uses the finish button. btnHome stays null if the
            // object is not found.
            if(SceneManager.GetActiveScene().name.Contains("scene_")){
                _go = GameObject.Find("Canvas/Panel/ButtonMainMenu");
            }
            else{
                _go = GameObject.Find ("Canvas/MainMenu/Finish");
            }

            if(_go != null){
                btnHome = _go.GetComponent<Button>();
            }
        }

    }
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape) && allowClick) {

            Debug.Log("Radimo escape za " + stateToEscape);
            // Each case looks up its button by full hierarchy path when the key is pressed. If the
            // object is missing, GetComponent is called on null and throws.
            switch (stateToEscape) {
            case "exit":
                btnChapterExit = GameObject.Find("Canvas/AreYouSure/No").GetComponent<Button>();
                btnChapterExit.onClick.Invoke();
                break;

            case "areyousure":
                // Loads the "EXIT" ads before the close button is clicked; ExitApplication later
                // shows that same placement.
                RewardAndInterstitialAds.Instance.LoadAds("EXIT");
                btnChapterExit = GameObject.Find("Canvas/MainMenu/ButtonClose").GetComponent<Button>();
                btnChapterExit.onClick.Invoke();
                break;

                case "story":
                btnHome.onClick.Invoke();
                break;




            case "chapters":
                btnChapterExit = GameObject.Find("Canvas/Chapters/ButtonCloseChapters").GetComponent<Button>();
                btnChapterExit.onClick.Invoke();
                break;
            case "options":
                btnOptionsExit = GameObject.Find("Canvas/GameSettings/SettingPanel/ButtonClose").GetComponent<Button>();
                btnOptionsExit.onClick.Invoke();
                break;
            case "name":
                btnSetNameExit = GameObject.Find("Canvas/InsertName/ButtonClose").GetComponent<Button>();
                btnSetNameExit.onClick.Invoke();
                break;
            case "support":
                btnSetNameExit = GameObject.Find("Canvas/Feedback/ButtonClose").GetComponent<Button>();
                btnSetNameExit.onClick.Invoke();
                break;
            }   
            
            CallClickDelay();
        }
        
        // A state change made by other code also starts the delay, so an Escape press in the next
        // 0.2 seconds does not at once close the panel that just opened.
        if(stateToEscape != previousStateToEscape){
            CallClickDelay();
			previousStateToEscape = stateToEscape;
        }
	}

    public void CallClickDelay(){
			
        // Started and stopped by name, so a new delay ends the earlier ClickDelay and clicks come
        // back only when the newest delay is over.
        StopCoroutine("ClickDelay");
        StartCoroutine("ClickDelay");

    }

    private IEnumerator ClickDelay(){
        allowClick = false;
        yield return new WaitForSeconds(0.2f);
        allowClick = true;
    }

	/// <summary>
	/// Only shows the "EXIT" ads; nothing here quits the application.
	/// </summary>
	public void ExitApplication(){
        RewardAndInterstitialAds.Instance.ShowAds("EXIT");
	}
}
