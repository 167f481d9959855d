/*
 * Receives animation events from clips on its own object and forwards them to the scene
 * controller, story manager, actor manager and sound manager. In "MainMenu" and "EndMenu" only the
 * scene controller is fetched, so the story and actor handlers work only in other scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AnimationEventController : MonoBehaviour {
    ScenaControler _scenaControler;
    StoryManager _storyManager;
    ActorManager _actorManager;
    ActorControl _actorControl;

    void Start() {
        _scenaControler = GameObject.Find("Canvas").GetComponent<ScenaControler>();
        if (SceneManager.GetActiveScene().name != "MainMenu") {
            if (!SceneManager.GetActiveScene().name.Equals("EndMenu")) {
                _storyManager = GameObject.Find("Aplikacija").GetComponent<StoryManager>();
                _actorManager = GameObject.Find("Aplikacija").GetComponent<ActorManager>();
            }
        }
    }

    #region Menu
    public void GoToNextScene() {
        // GlobalVariables.isNextScene chooses the target: 2 goes to the end menu, 1 to the next
        // scene and any other value to home.
        if (GlobalVariables.isNextScene == 2) {
            _scenaControler.GoToEndMenuAfterAnim();
        } else if (GlobalVariables.isNextScene == 1) {
            _scenaControler.GoToNextSceneAfterAnima();
        } else {
            _scenaControler.GoToHomeAfterAnim();
        }
    }
    #endregion
    #region Backgrounds
    public void ActorFinishLeftToRigh() {
        Transform currActorTransform = this.gameObject.transform;
        // The text box follows only speaking actors: names containing "Actor" but not "Narator",
        // "Empty", "SMS" or "Phone".
        if (currActorTransform != null && this.gameObject.name.Contains("Actor") &&
            !this.gameObject.name.Contains("Narator") &&
            !this.gameObject.name.Contains("Empty") &&
            !this.gameObject.name.Contains("SMS") &&
            !this.gameObject.name.Contains("Phone")) {
            _storyManager._textBox.SetPosition(currActorTransform);
        }
    }

    public void ActorFinishRightToLeft() {
        Transform currActorTransform = this.gameObject.transform;
        // Any object except "Choiceser" and "Actor_Me" takes the text box here.
        if (currActorTransform != null && this.gameObject.name != "Choiceser" && currActorTransform.name != "Actor_Me") {
            _storyManager._textBox.SetPosition(currActorTransform);
        }
    }
    #endregion
    #region Answers
    public void AnswerShow(int i) {
        _storyManager.AnswerAnimation(i);
    }

    #region ActorAnimations
    public void SetActiveCurrentActor(int isShow) {
        // Animation events pass an int, and only 1 means show.
        _actorManager.ShowCurrentActor(isShow == 1 ? true : false);
    }
    #endregion

    public void SoundOn(string clip) {
        SoundManager.SoundAction(clip);
    }

    public void ChoiceserFinish() {
        _actorManager.CheckFinishChoiceser();
    }

    public void KissAnimationFinish() {
        _storyManager._textBox.Next();
    }

    /// <summary>
    /// Stores the flag globally for other code to read.
    /// </summary>
    public void ChoiserAnima(int flag) {
        GlobalVariables.isChoserAnima = flag;
    }
    #endregion
    public void SetTextForChoiser() {
    }
}
