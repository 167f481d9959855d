/*
 * Shows one dialogue actor at a time on the talk panel. It pans the background to the actor's
 * side, dims the screen for narration and turns the previous actor off a second later. Start
 * builds the actor table from the story book's actor keys, hides everything and dresses the player
 * actor "Me" for the current chapter and scene. SetActor is the per-line entry point: it moves the
 * background, shows the actor, then sets emotion and talking. Extra scripted effects wait in
 * GlobalVariables.strAnimActor until AnimationActor plays them and resets that value to "none".
 * Kiss and flower effects keep their actor and mode in fields until they are played.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ActorManager : MonoBehaviour {

    /// <summary>
    /// Animator parameter hashes are computed once, so later SetTrigger and SetBool calls need no
    /// string lookup.
    /// </summary>
    public static readonly int anim_goCenter = Animator.StringToHash("goCenter");
    public static readonly int anim_goLeftCenter = Animator.StringToHash("goLeftCenter");
    public static readonly int anim_goRightCenter = Animator.StringToHash("goRightCenter");
    private Animator anim_background;
    public static readonly int anim_moveForMenu = Animator.StringToHash("moveForMenu");
    public static readonly int anim_notification = Animator.StringToHash("notification");
    public static readonly int anim_open = Animator.StringToHash("open");
    public List<Sprite[]> tex_Actor;
    /// <summary>
    /// Keyed by the story book's actor name, and filled only in Start. Every method that reads it
    /// therefore needs Start to have run first.
    /// </summary>
    private Dictionary<string, GameObject> dicActors;
    private MenuManager _menuManager;
    private Animator anim_darker;
    private StoryManager _storyManager;
    /// <summary>
    /// "none" means no actor is shown. ShowActor, TurnOffActor and GetActor treat it as matching no
    /// table entry.
    /// </summary>
    private string currentActor = "none";
    /// <summary>
    /// Holds the actor key with the "Actor_" prefix stripped, for the actor whose thought cloud is
    /// open. SelfCloudStop uses it to find that actor again.
    /// </summary>
    private string actorCloud = "Me";
    /// <summary>
    /// Holds a pending kiss or flower effect. "none" means nothing is waiting for
    /// CheckFinishChoiceser.
    /// </summary>
    private string actor = "none", animMode = "none";
    /// <summary>
    /// Set by ShowCurrentActor(false) so that ShowCurrentActor(true) can bring the same actor back.
    /// </summary>
    private string lastShowActor = "none";
    /// <summary>
    /// Simulated clock time that AnimaClock advances and passes to ClockSet.
    /// </summary>
    private int animaH, animaMin;


    /// <summary>
    /// Each reference is found by its hierarchy path, so renaming or moving any of these objects
    /// breaks the lookup.
    /// </summary>
    private void Awake() {
        _menuManager = GameObject.Find("Canvas").GetComponent<MenuManager>();
        anim_background = GameObject.Find("Canvas/BGPanel").GetComponent<Animator>();
        _storyManager = GameObject.Find("Aplikacija").GetComponent<StoryManager>();
        anim_darker = GameObject.Find("Canvas/Panel/Talk/Darker").GetComponent<Animator>();
    }

    private void Start() {	
        dicActors = new Dictionary<string, GameObject>();
        Transform holderActors = GameObject.Find("Canvas/Panel/Talk").transform;

        // Only story book actors that have a child named "Actor_" plus the key get an entry. Any
        // other name is later logged by SetActor as a missing actor.
        foreach (string key in GlobalVariables.storyBook.dicActorsData.Keys) {
            Transform tActor = holderActors.Find("Actor_" + key);
            if (tActor) dicActors.Add(key, tActor.gameObject);
        }

        // Every actor is stopped and hidden before the player's look is applied.
        CloseAll();
        // The Halloween flag is true only for chapter 3, scenes 2 to 4. The costume below covers
        // only scenes 3 and 4.
        if (GlobalVariables.storyBook.currentChapter == 3 && 
           (GlobalVariables.storyBook.currentScene== 2 || 
            GlobalVariables.storyBook.currentScene == 3 || 
            GlobalVariables.storyBook.currentScene == 4)) {
            GlobalVariables.isItHalloween = true;
        } else {
            GlobalVariables.isItHalloween = false;
        }
        // Special scenes override some parts of the saved look. For example, chapter 8 scene 5
        // keeps the saved clothes and makeup but uses the "Dream" hair. Every other scene uses the
        // saved clothes, hair and makeup.
        if (GlobalVariables.storyBook.currentChapter == 3 && 
           (GlobalVariables.storyBook.currentScene == 3 ||
            GlobalVariables.storyBook.currentScene == 4)) {
            ChangeLook("Clothes", GlobalVariables.playerCostume);
            ChangeLook("Hair", GlobalVariables.playerCostume);
            ChangeLook("MakeUp", GlobalVariables.playerCostume);
        } else if (GlobalVariables.storyBook.currentChapter == 7 && GlobalVariables.storyBook.currentScene == 6) {
            ChangeLook("Clothes", "Waitress");
            ChangeLook("Hair", GlobalVariables.playerHair);
            ChangeLook("MakeUp", GlobalVariables.playerMakeUp);
        } else if (GlobalVariables.storyBook.currentChapter == 10 && GlobalVariables.storyBook.currentScene == 1) {
            ChangeLook("Clothes", "Waitress");
            ChangeLook("Hair", GlobalVariables.playerHair);
            ChangeLook("MakeUp", GlobalVariables.playerMakeUp);
        } else if (GlobalVariables.storyBook.currentChapter == 8 && GlobalVariables.storyBook.currentScene == 5) {
            ChangeLook("Clothes", GlobalVariables.playerClothes);
            ChangeLook("Hair", "Dream");
            ChangeLook("MakeUp", GlobalVariables.playerMakeUp);
        } else if (GlobalVariables.storyBook.currentChapter == 11 && GlobalVariables.storyBook.currentScene == 1) {
            ChangeLook("Clothes", "Bikini");
            ChangeLook("Hair", GlobalVariables.playerHair);
            ChangeLook("MakeUp", GlobalVariables.playerMakeUp);
        } else if (GlobalVariables.storyBook.currentChapter == 12 && 
            (GlobalVariables.storyBook.currentScene == 1 ||
            GlobalVariables.storyBook.currentScene == 2 ||
            GlobalVariables.storyBook.currentScene == 3)) {
            // The saved dress colour defaults to "Red" when no value is stored. If the stored
            // value is none of the three colours, the clothes are left as they are, while hair and
            // makeup are still set below.
            if (PlayerPrefs.GetString("DressCollor", "Red").Equals("Red")) {
                ChangeLook("Clothes", "Graduation2");
            } else if(PlayerPrefs.GetString("DressCollor").Equals("Yellow")){
                ChangeLook("Clothes", "Graduation3");
            }else if(PlayerPrefs.GetString("DressCollor").Equals("Blue")){
                ChangeLook("Clothes", "Graduation1");
            }
            ChangeLook("Hair", "Bun");
            ChangeLook("MakeUp", "Style2");
        } else {
            ChangeLook("Clothes", GlobalVariables.playerClothes);
            ChangeLook("Hair", GlobalVariables.playerHair);
            ChangeLook("MakeUp", GlobalVariables.playerMakeUp);
        }
    }

    /// <summary>
    /// "none" matches no key, so every actor gets its stop animation and is deactivated.
    /// </summary>
    public void CloseAll() {
        ShowActor("none");
    }

    /// <summary>
    /// Walks every actor in the table. The named actor is activated and its open animation played.
    /// All others get their stop animation and their extra effects closed, but they are deactivated
    /// here only when the name is "none". A previous actor that differs is handed to TurnOffActor.
    /// </summary>
    public void ShowActor(string name) {
        foreach (string key in dicActors.Keys) {
            bool animPlay = false;
            if (name == key) {
                dicActors[key].SetActive(true);
                // The darkening overlay opens for "Narator". It closes only when moving from the
                // narrator to another actor, so it stays untouched between two other actors.
                if (name == "Narator") {
                    anim_darker.SetBool(MenuManager.anim_isOpen, true);
                } else if(currentActor == "Narator") {
                    anim_darker.SetBool(MenuManager.anim_isOpen, false);
                }


                
                // When the open animation did not start, the text box is finished at once and set
                // to scale 1. When it did start, the rig's idle begins at a random point so actors
                // don't move in step, and Test stops the text box animator 0.05 s later.
                animPlay = _menuManager.PlayOpenSingleAnimaton(dicActors[key].GetComponent<Animator>());
                if (animPlay == false ) {
                    _storyManager._textBox.AnimScaleFinish();
                    _storyManager._textBox.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                } else {
                    // Only actors whose first child is "AnimaHolder" have a rig animator at that
                    // child's first child.
                    if (dicActors[key].transform.GetChild(0).name == "AnimaHolder") {
                        dicActors[key].transform.GetChild(0).GetChild(0).GetComponent<Animator>().Play("Neutral", 0, Random.Range(0f, 1f));
                    }
                    StartCoroutine("Test");
                }
            } else {
                _menuManager.PlayStopSingleAnimaton(dicActors[key].GetComponent<Animator>());
                AnimationActorStop(dicActors[key].transform);
                if (name == "none") dicActors[key].SetActive(false);
            }
        }
        // currentActor is updated only after the coroutine starts. When the coroutine's one-second
        // delay ends, it compares its key with the new current actor.
        if (currentActor != name) {
            StartCoroutine(TurnOffActor(currentActor));
        }
        currentActor = name;
    }
    /// <summary>
    /// Started by name in ShowActor. Waits 0.05 s, then stops the text box's animator.
    /// </summary>
    private IEnumerator Test() {
        yield return new WaitForSeconds(0.05f);
        _menuManager.PlayStopSingleAnimaton(_storyManager._textBox.GetComponent<Animator>());
    }

    /// <summary>
    /// The emotion is set back to Neutral at once, while the actor is deactivated only after the
    /// delay.
    /// </summary>
    private IEnumerator TurnOffActor(string key) {
        if (key != "none") {
            if (dicActors[key].transform.GetChild(0).name == "AnimaHolder") {
                dicActors[key].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>().ChangeEmotion(GlobalEnum.ActorEmotion.Neutral);

            }
           yield return new WaitForSeconds(1f);
           // An actor shown again within that second stays on.
           if (key != currentActor) dicActors[key].SetActive(false);
        }
    }

    /// <summary>
    /// The background moves before the actor is shown. Names containing "Narator" or "Cloud" skip
    /// emotion and talking. Any exception, such as a name missing from the story book data, is
    /// logged with the actor name and swallowed, so one bad line does not stop the story.
    /// </summary>
    public void SetActor(Line _line) {
        try {
            if (dicActors.ContainsKey(_line.actor)) {
                BackgroundSet(_line.actor);
                ShowActor(_line.actor);
                if (!_line.actor.Contains("Narator") && !_line.actor.Contains("Cloud")) {
                    if (GlobalVariables.storyBook.dicActorsData[_line.actor].isAnima2D) {
                        // The rig is looked up at "AnimaHolder/" plus the actor name.
                        ActorControl _actorControl = dicActors[_line.actor].transform.Find(
                            "AnimaHolder/" + _line.actor).GetComponent<ActorControl>();
                        _actorControl.ChangeEmotion(_line.emotion);
                        // Whether the mouth moves comes from GlobalVariables.shouldTalk and not
                        // from the line.
                        _actorControl.Talk(GlobalVariables.shouldTalk);
                    }
                }
            } else {
                Debug.LogError("Ne postoji actor : -" + _line.actor + "-");
            }
        } catch {
            Debug.LogError("GLUMAC GRESAN: " + _line.actor);
        }
    }

    /// <summary>
    /// When currentActor is "none" or not in the story book data, the lookup throws, the error is
    /// logged and nothing changes.
    /// </summary>
    public void CurrentActorStopTalk() {
        try {
            if (GlobalVariables.storyBook.dicActorsData[currentActor].isAnima2D) {
                ActorControl _actorControl = dicActors[currentActor].transform.Find("AnimaHolder/" + currentActor).GetComponent<ActorControl>();
                _actorControl.Talk(false);
            }
        } catch {
            Debug.LogError("GLUMAC Talk: " + currentActor);
        }

    }

    /// <summary>
    /// Returns null for unknown names, including "none". ClockSet, AnimationActorCurrActor and
    /// ShowCurrentActor use the result directly, so they need an actor to be shown.
    /// </summary>
    public GameObject GetActor(string name) {
        if (dicActors.ContainsKey(name)) {
            return dicActors[name];
        } else {
            return null;
        }
    }

    public GameObject GetCurrentActor() {
        return GetActor(currentActor);
    }

    /// <summary>
    /// The actor object's tag picks the background position. A trigger is set only when the
    /// animator is not already in that state, so repeated lines from the same side queue nothing.
    /// "Left" is also skipped while the menu shift is active. An unknown name throws from the
    /// dictionary indexer, and SetActor catches that.
    /// </summary>
    public void BackgroundSet(string name) {
        switch (dicActors[name].gameObject.tag) {
            case "Center":
                if (!anim_background.GetCurrentAnimatorStateInfo(0).IsName("Center")) {
                    anim_background.SetTrigger(anim_goCenter);
                }
                break;
            case "Left":
                if (!anim_background.GetCurrentAnimatorStateInfo(0).IsName("Left") && !anim_background.GetCurrentAnimatorStateInfo(0).IsName("MoveForMenu")) {
                    anim_background.SetTrigger(anim_goLeftCenter);
                }
                break;
            case "Right":
                if (!anim_background.GetCurrentAnimatorStateInfo(0).IsName("Right")) {
                    anim_background.SetTrigger(anim_goRightCenter);
                }
                break;
            default:
                Debug.LogError("BackgroundSet - invalid TAG : " + name);
                break;
        }
    }

    /// <summary>
    /// The actor "Me" and the background shift together. BackActorToInitPosition clears both flags.
    /// </summary>
    public void MoveActorForMenu() {
        dicActors["Me"].GetComponent<Animator>().SetBool(anim_moveForMenu, true);
        anim_background.SetBool(anim_moveForMenu, true);
    }

    public void BackActorToInitPosition() {
        dicActors["Me"].GetComponent<Animator>().SetBool(anim_moveForMenu, false);
        anim_background.SetBool(anim_moveForMenu, false);
    }

    /// <summary>
    /// "Costume" applies the same style to clothes, hair and makeup. Any other type goes straight
    /// to SetLook.
    /// </summary>
    public void ChangeLook(string type, string style) {
        ActorControl _actorControler = dicActors["Me"].transform.Find(
            "AnimaHolder/Me").GetComponent<ActorControl>();
        if (type.Equals("Costume")) {
            _actorControler.SetLook("Clothes", style);
            _actorControler.SetLook("Hair", style);
            _actorControler.SetLook("MakeUp", style);
        } else {
            _actorControler.SetLook(type, style);
        }
    }
    /// <summary>
    /// Only the exact string "On" turns the blindfold on. Any other value turns it off.
    /// </summary>
    public void SetBlindfold(string active) {
        ActorControl _actorControler = dicActors["Me"].transform.Find(
            "AnimaHolder/Me").GetComponent<ActorControl>();
        if (active == "On") {
            _actorControler.BlindFold(true);
        } else {
            _actorControler.BlindFold(false);
        }
    }

    /// <summary>
    /// As with the blindfold, only "On" turns hat and glasses on.
    /// </summary>
    public void SetHatAndGlasses(string active) {
        ActorControl _actorControler = dicActors["Me"].transform.Find(
            "AnimaHolder/Me").GetComponent<ActorControl>();
        if (active == "On") {
            _actorControler.HatAndGlasses(true);
        } else {
            _actorControler.HatAndGlasses(false);
        }
    }

#region Actor Animations

    /// <summary>
    /// Plays the pending command in GlobalVariables.strAnimActor. Some commands run only when
    /// currActor's name matches, while others act on fixed actors whatever currActor is. An
    /// unmatched pair is logged. In every case the command is then reset to "none", so it runs
    /// once.
    /// </summary>
    public void AnimationActor(Transform currActor) {
        if (GlobalVariables.strAnimActor != "none") {
            if (GlobalVariables.strAnimActor == "Clock" && currActor.name == "Actor_Narator_Clock") {
                _menuManager.PlayOpenSingleAnimaton(currActor.Find("HolderTexBox/Image/Shadow/Clock").GetComponent<Animator>());

            } else if (GlobalVariables.strAnimActor == "Phone" && currActor.name.Contains("Phone")) {
                _menuManager.PlayOpenSingleAnimaton(currActor.Find("Phone").GetComponent<Animator>());

            } else if (GlobalVariables.strAnimActor == "PhoneStop" && currActor.name.Contains("Phone")) {
                _menuManager.PlayStopSingleAnimaton(currActor.Find("Phone").GetComponent<Animator>());
 
            } else if (GlobalVariables.strAnimActor == "SMSnotif" && currActor.name.Contains("SMS")) {
                currActor.Find("Phone").GetComponent<Animator>().SetTrigger(anim_notification);

            } else if (GlobalVariables.strAnimActor == "SMSopen" && currActor.name.Contains("SMS")) {
                currActor.Find("Phone").GetComponent<Animator>().SetTrigger(anim_open);

            } else if (GlobalVariables.strAnimActor == "LaylaMaramaOn") {
                dicActors["Layla"].transform.Find
                    ("AnimaHolder/Layla/Sprites/LaylaScarf").GetComponent<SkinnedMeshRenderer>().enabled = true;

            } else if (GlobalVariables.strAnimActor == "LaylaMaramaOff") {
                dicActors["Layla"].transform.Find
                    ("AnimaHolder/Layla/Sprites/LaylaScarf").GetComponent<SkinnedMeshRenderer>().enabled = false;
            } else if (GlobalVariables.strAnimActor == "CalendarOn") {
                _menuManager.PlayOpenSingleAnimaton(
                    dicActors["Narator_Calendar"].transform.Find
                    ("HolderTexBox/Image/CalendarPanel").GetComponent<Animator>());
            } else if (GlobalVariables.strAnimActor == "CalendarOff") {
                _menuManager.PlayStopSingleAnimaton(
                    dicActors["Narator_Calendar"].transform.Find
                    ("HolderTexBox/Image/CalendarPanel").GetComponent<Animator>());
            } else if (GlobalVariables.strAnimActor == "SelfCloud") {
                _menuManager.PlayOpenSingleAnimaton(currActor.Find("HolderTexBox/Cloud").GetComponent<Animator>());
                _menuManager.PlayOpenSingleAnimaton(currActor.Find("HolderTexBox").GetComponent<Animator>());
                // Substring(6) drops the six-character "Actor_" prefix, so "Actor_Me" becomes the
                // key "Me".
                actorCloud = currActor.name.Substring(6);
                // The speech image stays hidden while the cloud is open, and SelfCloudStop enables
                // it again.
                currActor.Find("HolderTexBox/Image").GetComponent<Image>().enabled = false;
                CurrentActorStopTalk();
            } else if (GlobalVariables.strAnimActor == "SelfCloudStop") {
                actorCloud = currActor.name.Substring(6);
                dicActors[actorCloud].transform.Find("HolderTexBox/Image").GetComponent<Image>().enabled = true;
                _menuManager.PlayStopSingleAnimaton(dicActors[actorCloud].transform.Find("HolderTexBox/Cloud").GetComponent<Animator>());
                _menuManager.PlayStopSingleAnimaton(dicActors[actorCloud].transform.Find("HolderTexBox").GetComponent<Animator>());
            } else if (GlobalVariables.strAnimActor == "SchoolBell" && currActor.name == "Actor_Narator_SchoolBell") {
                _menuManager.PlayOpenSingleAnimaton(currActor.Find("HolderTexBox/Image/Shadow").GetComponent<Animator>());

            } else if (GlobalVariables.strAnimActor == "Money" && currActor.name == "Actor_Ana") {
                // Stop before Play restarts the burst even if it is still emitting.
                currActor.Find("Money").GetComponent<ParticleSystem>().Stop();
                currActor.Find("Money").GetComponent<ParticleSystem>().Play();
            } else {
                Debug.LogError("Neodgovarajuci format funkcije : " + GlobalVariables.strAnimActor + " - za Glumca: " + currActor.name);
            }
            GlobalVariables.strAnimActor = "none";
           
        } else {
            Debug.Log("Neman dodatnih animacija.");
        }
    }

    public void AnimationActorCurrActor() {
        AnimationActor(GetCurrentActor().transform);
    }

    /// <summary>
    /// Acts only on active actors. It closes the per-actor effect chosen by the object name, and
    /// for "Actor_Me" it closes the thought cloud.
    /// </summary>
    private void AnimationActorStop(Transform currActor) {
        if (currActor.gameObject.activeSelf == true) {
            if (currActor.name == "Actor_Narator_Clock") {
                _menuManager.PlayStopSingleAnimaton(currActor.Find("HolderTexBox/Image/Shadow/Clock").GetComponent<Animator>());

            } else if (currActor.name.Contains("Phone")) {
                  _menuManager.PlayStopSingleAnimaton(currActor.Find("Phone").GetComponent<Animator>());
     
            } else if (currActor.name == "Actor_Me") {
                _menuManager.PlayStopSingleAnimaton(currActor.Find("HolderTexBox/Cloud").GetComponent<Animator>());
            }
            else if (currActor.name == "Actor_Narator_SchoolBell") {
                _menuManager.PlayStopSingleAnimaton(currActor.Find("HolderTexBox/Image/Shadow").GetComponent<Animator>());

            }
        }
    }

    /// <summary>
    /// The hour hand turns 30 degrees per hour plus 0.5 per minute, and the minute hand 6 degrees
    /// per minute. Angles are subtracted from 360 so the hands turn clockwise. For example, h=3 and
    /// min=30 give an hour hand at 360-90-15=255 and a minute hand at 360-180=180.
    /// </summary>
    public void ClockSet(int h, int min) {
        Transform clock = GetCurrentActor().transform.Find("HolderTexBox/Image/Shadow/Clock");

        // When the current actor has no clock, the sweep coroutine is stopped instead of drawing.
        if (clock == null) {
            StopCoroutine("AnimaClock");
            return;
        }

        Transform clockHour = clock.Find("mala");
        RectTransform clockHourRectTransform = clockHour.GetComponent<RectTransform>();
        // The rotation is set before Rotate, so each call starts from the same base rather than
        // adding to the last angle.
        clockHourRectTransform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
        clockHourRectTransform.Rotate(new Vector3(0f, 0f, 360f - (h * 30) - (min * 0.5f)));

        Transform clockMin = clock.Find("velika");
        RectTransform clockMinRectTransform = clockMin.GetComponent<RectTransform>();
        clockMinRectTransform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
        clockMinRectTransform.Rotate(new Vector3(0f, 0f, 360f - (min * 6f)));
    }

    /// <summary>
    /// Always restarts from 0:00. Passing false only stops the sweep.
    /// </summary>
    public void AnimationClock(bool onOff) {
        animaH = 0;
        animaMin = 0;
        StopCoroutine("AnimaClock");
        if (onOff == true) StartCoroutine("AnimaClock");
    }

    /// <summary>
    /// Adds one minute per step and rolls 60 minutes into an hour, until 40 hours have passed,
    /// which is 2400 steps ending at ClockSet(40, 0). WaitForSeconds waits at least one frame, so
    /// the speed depends on frame rate.
    /// </summary>
    private IEnumerator AnimaClock() {
        ClockSet(animaH, animaMin);
        yield return null;
        while (animaH < 40) {
            animaMin++;
            if (animaMin == 60) {
                animaH++;
                animaMin = 0;
            }
            ClockSet(animaH, animaMin);
            yield return new WaitForSeconds(0.005f);
        }
    }

    public void FinishAnimationClock() {
        // "Talk" is found by name alone, and the cover is moved 2000 units up, out of view.
        GameObject blackCoverChoiceser = GameObject.Find("Talk").transform.Find("BlackCoverChoiceser").gameObject;
        blackCoverChoiceser.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 2000f);
    }

    /// <summary>
    /// "Move" runs at once and clears the pending fields. Other modes are stored until
    /// CheckFinishChoiceser plays them.
    /// </summary>
    public void KissAnimation(string actor, string animMode) {
        this.actor = actor;
        this.animMode = animMode;
        if (animMode == "Move") {
            KissAnimation();
            this.actor = "none";
            this.animMode = "none";
        }
    }

    /// <summary>
    /// Reached through the ChoiceserFinish animation event. It plays a stored effect once and then
    /// clears it.
    /// </summary>
    public void CheckFinishChoiceser() {
        if (actor != "none") {
            KissAnimation();
            actor = "none";
            animMode = "none";
        }
    }

    /// <summary>
    /// Acts on the object "Me_" plus the actor name. "Move" activates it. "Kiss", "Slap" and "Push"
    /// set the animator's "mode" to 1, 2 and 3. Each case brings the object to the front, and an
    /// unknown mode does nothing. GameObject.Find returns only active objects, so the animator
    /// modes need the object to be active already.
    /// </summary>
    public void KissAnimation() {
        switch (animMode) {
            case "Move":
                GameObject.Find("Canvas/Panel/Talk/Me_" + actor).SetActive(true);
                GameObject.Find("Canvas/Panel/Talk/Me_" + actor).transform.SetAsLastSibling();
                break;
            case "Kiss":
                GameObject.Find("Canvas/Panel/Talk/Me_" + actor).GetComponent<Animator>().SetInteger("mode", 1);
                GameObject.Find("Canvas/Panel/Talk/Me_" + actor).transform.SetAsLastSibling();
                break;
            case "Push":
                GameObject.Find("Canvas/Panel/Talk/Me_" + actor).GetComponent<Animator>().SetInteger("mode", 3);
                GameObject.Find("Canvas/Panel/Talk/Me_" + actor).transform.SetAsLastSibling();
                break;
            case "Slap":
                GameObject.Find("Canvas/Panel/Talk/Me_" + actor).GetComponent<Animator>().SetInteger("mode", 2);
                GameObject.Find("Canvas/Panel/Talk/Me_" + actor).transform.SetAsLastSibling();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Hiding remembers the current actor, puts the text box at the origin of its
    /// "HolderTexBox/PositionTexBox", clears the text and closes every actor. Showing restores the
    /// remembered actor and places the text box on that actor's parent. It then sends "Me_Steven"
    /// or "Me_Michael" behind the others, or hides "Flower_Pedro" when neither is found.
    /// </summary>
    public void ShowCurrentActor(bool isShow) {
        if (isShow) {
            Debug.Log(currentActor + " - " + lastShowActor);
            ShowActor(lastShowActor);
            _storyManager._textBox.SetPosition(GetCurrentActor().transform.parent);
            _storyManager._textBox.SetText(string.Empty);
            if (GameObject.Find("Canvas/Panel/Talk/Me_Steven") != null) {
                GameObject.Find("Canvas/Panel/Talk/Me_Steven").transform.SetAsFirstSibling();
            } else if (GameObject.Find("Canvas/Panel/Talk/Me_Michael") != null) {
                GameObject.Find("Canvas/Panel/Talk/Me_Michael").transform.SetAsFirstSibling();
            } else {
                GameObject.Find("Canvas/Panel/Talk/Flower_Pedro").SetActive(false);
            }
        } else {

            lastShowActor = currentActor;
            _storyManager._textBox.transform.SetParent(GetCurrentActor().transform.Find("HolderTexBox/PositionTexBox"));
            _storyManager._textBox.transform.SetAsLastSibling();
            _storyManager._textBox.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            _storyManager._textBox.SetText(string.Empty);
            CloseAll();
        }
    }
    #endregion

    /// <summary>
    /// Stores the pair in the shared fields and shows the flower object right away.
    /// </summary>
    public void FlowerAnimation(string actor, string animMode) {
        this.actor = actor;
        this.animMode = animMode;
        FlowerAnimation();
    }

    /// <summary>
    /// Activates "Flower_" plus the stored actor and draws it on top of its siblings.
    /// </summary>
    public void FlowerAnimation() {
        GameObject.Find("Canvas/Panel/Talk/Flower_" + actor).SetActive(true);
        GameObject.Find("Canvas/Panel/Talk/Flower_" + actor).transform.SetAsLastSibling();
    }
}
