/*
 * Dispatches scripted story actions by name. DoAction takes an ActionStory whose function string
 * selects a case, and most cases read their argument from listParameter[0]; ClockSet reads two.
 * Each case then calls the actor manager, the background controller, the story manager,
 * SoundManager, PlayerPrefs or GlobalVariables. Look changes that go through the private helpers
 * both update the on-screen actor and record the style in GlobalVariables, while the
 * "...Currently" variants change only the actor. The three manager fields are used directly with
 * no null checks, so they must be assigned before an action that needs them runs.
 */
using UnityEngine;

public class ActionManager : MonoBehaviour
{
    /// <summary>
    /// Receives the look-change, clock, blindfold, hat-and-glasses and actor-animation calls.
    /// </summary>
    public ActorManager _actorManager;
    public BackgroundController _backgroundController;
    public StoryManager _storyManager;

    /// <summary>
    /// An unknown function name is only logged as an error, so a misspelled action in the story XML
    /// has no effect beyond the log. Parameters are indexed without length checks, so an action
    /// with too few parameters throws when it is dispatched.
    /// </summary>
    public void DoAction(ActionStory action)
    {
        // A null function means the line carries no action, and the method only logs.
        if (action.function != null)
        {
            switch (action.function)
            {

                case "ChosenDress":
                    // The colour is stored under the key "DressCollor" with exactly that spelling,
                    // so anything that reads it must use the same key.
                    PlayerPrefs.SetString("DressCollor", action.listParameter[0]);
                    break;

                case "SetPreChoise":
                    // Parser.ReadXMLScene reads this value to decide which PreChoise_0/1/2 items
                    // it keeps, so this action must run before the scene that depends on it is
                    // parsed.
                    SetPreChoise(action.listParameter[0]);
                    break;

                ///------------------TURN BG IMAGE ON AND OFF
                case "TurnBackgroundOn":
                    TurnBackgroundOn(action.listParameter[0]);
                    break;
                case "TurnBackgroundOff":
                    TurnBackgroundOff(action.listParameter[0]);
                    break;

                case "Skip":
                    _storyManager.Next();
                    break;

                case "Typing":
                    // Clears the text box's typing flag instead of advancing the story.
                    _storyManager._textBox.typing = false;
                    break;

                case "Prologue":
                    SetPrologue(action.listParameter[0]);
                    break;

                case "ChangeClothes":
                    ChangeClothes(action.listParameter[0]);
                    break;

                case "ChangeHairstyle":
                    ChangeHair(action.listParameter[0]);
                    break;

                case "ChangeMakeUp":
                    ChangeMakeUp(action.listParameter[0]);
                    break;

                case "ChangeCostume":
                    ChangeCostume(action.listParameter[0]);
                    break;

                case "AnimationActor":
                    AnimationActor(action.listParameter[0]);
                    break;

                case "AnimationActorStop":
                    // AnimationActor stores the name and triggers the animation, and then
                    // AnimationActorCurrActor is called once more.
                    AnimationActor(action.listParameter[0]);
                    _actorManager.AnimationActorCurrActor();
                    break;

                case "PhotoAnim":
                    _storyManager.PhotoAnimation();
                    break;

                case "FoundItem":
                    _storyManager.FoundItem();
                    break;

                case "Unconscios":
                    _storyManager.UnconsciousAnimation();
                    break;

                case "MomentAnim":
                    _storyManager.MomentAnimation();
                    break;
                case "Moment2Anim":
                    _storyManager.Moment2Animation();
                    break;
                case "Moment3Anim":
                    _storyManager.Moment3Animation();
                    break;
                case "Moment4Anim":
                    _storyManager.Moment4Animation();
                    break;
                case "Moment5Anim":
                    _storyManager.Moment5Animation();
                    break;
                case "Moment6Anim":
                    _storyManager.Moment6Animation();
                    break;
                case "Moment7Anim":
                    _storyManager.Moment7Animation();
                    break;
                case "MomentAnimShare":
                    _storyManager.MomentAnimationShare();
                    break;

                case "MomentWithTextAnim":
                    // Takes its argument from the story book's current line text, not from the
                    // action's parameters.
                    _storyManager.MomentWithTextAnimation(GlobalVariables.storyBook.GetCurrentLine().textLine);
                    break;

                case "SoundOn":
                    SoundManager.SoundAction(action.listParameter[0]);
                    break;

                case "SoundOff":
                    SoundManager.SoundStopAction(action.listParameter[0]);
                    break;

                case "NextScene":
                    GlobalVariables.SetNextScene(action.listParameter[0]);
                    break;

                case "ClockSet":
                    // Both parameters are parsed as ints, so non-numeric text throws
                    // FormatException; for example, "10" and "30" call ClockSet(10, 30).
                    _actorManager.ClockSet(int.Parse(action.listParameter[0]), int.Parse(action.listParameter[1]));
                    break;

                case "ClockAnima":
                    // Only the exact, case-sensitive "On" passes true; "on" or "Off" passes false.
                    _actorManager.AnimationClock(action.listParameter[0] == "On");
                    break;

                case "ShowChoiceser":
                    _storyManager.ShowChoiceser();
                    break;
                
                case "Blindfold":
                    _actorManager.SetBlindfold(action.listParameter[0]);
                    break;

                case "HatAndGlasses":
                    _actorManager.SetHatAndGlasses(action.listParameter[0]);
                    break;

                case "ChangeClothesCurrently":
                    // Unlike ChangeClothes below, these three cases change only the actor and do
                    // not record the style in GlobalVariables.
                    _actorManager.ChangeLook("Clothes", action.listParameter[0]);
                    break;
                case "ChangeHairstyleCurrently":
                    _actorManager.ChangeLook("Hair", action.listParameter[0]);
                    break;
                case "ChangeMakeUpCurrently":
                    _actorManager.ChangeLook("MakeUp", action.listParameter[0]);
                    break;

                default:
                    Debug.LogError("Ne postoji HANDLER za funkciju : " + action.function);
                    break;
            }
        }
        else
        {
            Debug.Log("Nema akcije za ovaj deo price!!!");
        }
    }

    private void SetPreChoise(string choise)
    {
        // The parameter must be an integer string; "2" stores 2, and the next scene parse then
        // keeps only PreChoise_2 items.
        PlayerPrefs.SetInt("PreChoise", int.Parse(choise));
    }
    #region Change_Look
    private void ChangeClothes(string style)
    {
        // The actor is changed first and the style is then recorded in GlobalVariables; the hair,
        // make-up and costume helpers below follow the same two steps.
        _actorManager.ChangeLook("Clothes", style);
        GlobalVariables.SetMyClothes(style);
    }
    private void ChangeHair(string style)
    {
        _actorManager.ChangeLook("Hair", style);
        GlobalVariables.SetMyHairstyle(style);
    }
    private void ChangeMakeUp(string style)
    {
        _actorManager.ChangeLook("MakeUp", style);
        GlobalVariables.SetMyMakeUp(style);
    }
    private void ChangeCostume(string style)
    {
        _actorManager.ChangeLook("Costume", style);
        GlobalVariables.SetMyCostume(style);
    }
    #endregion

    #region ANIMATION
    ///---------------PLAY ANIMATION
    private void AnimationActor(string anima)
    {
        // The animation name goes through a static GlobalVariables field rather than a parameter,
        // because AnimationActorCurrActor takes no argument.
        GlobalVariables.strAnimActor = anima;
        _actorManager.AnimationActorCurrActor();
    }



    private void SetPrologue(string status)
    {
        // Only the exact string "On" passes 1; any other value, including "on", passes 0.
        if (status == "On")
        {
            _backgroundController.SetPrologue(1);
        }
        else
        {
            _backgroundController.SetPrologue(0);
        }
    }

    #endregion
    #region BACKGROUND On Off
    ///POCETAK - CONTROL BACKGERAUND IMAGE ON or OFF
    void TurnBackgroundOn(string image)
    {
        // Transform.Find searches the background controller's children by name and returns null
        // when none matches, in which case the gameObject access throws NullReferenceException.
        _backgroundController.transform.Find(image).gameObject.SetActive(true);
    }

    void TurnBackgroundOff(string image)
    {
        _backgroundController.transform.Find(image).gameObject.SetActive(false);
    }
    #endregion
}
