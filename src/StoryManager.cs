/*
 * Plays the story in a scene. It reads lines from the shared GlobalVariables.storyBook and passes
 * each one to the TextBox, ActorManager and ActionManager. When the current story item has no
 * lines left, it opens one of two answer panels or moves on to the next story item, scene or
 * chapter. Answer buttons call ChoseAnswer, or SelectAnswerHairClothes followed by
 * ConfirmChoseAnswer; both paths record the answer in the story book and resume with StartStory.
 * While GlobalVariables.isChoserAnima is positive, LateUpdate moves the text box into the answer
 * panel, and the Moment methods show overlays that auto mode hides again after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StoryManager : MonoBehaviour {
    public MenuManager _menuManager;        //menu manager in this scene
    public ActorManager _actorManager;      //actor manager in this scene
    public ActionManager _actionManager;    //action manager in this scene
    public TextBox _textBox;                //textbox in this scene

    /// <summary>
    /// Black overlay behind the plain answer panel. ShowChoiceser turns it on, and ChoseAnswer and
    /// ConfirmChoseAnswer turn it off.
    /// </summary>
    public GameObject _blackCoverChoiceser;
    public GameObject choiceser;
    public GameObject choiceserHairClothes;
    public GameObject choiceserTextHolder;
    /// <summary>
    /// Buttons of the plain answer panel. ShowChoiceser indexes slots 0 to 3 directly, so this list
    /// needs at least four entries. ChoseAnswer turns a clicked button back into an answer index by
    /// its position here.
    /// </summary>
    public List<GameObject> listBtnAnswers;
    /// <summary>
    /// Buttons of the customization panel; a button's position in this list is the answer index
    /// passed to SetAnswer. Each button needs children named Text, Thumb and Selection.
    /// </summary>
    public List<GameObject> listBtnAnswersHairClothes;
    /// <summary>
    /// Sprites searched for answer thumbnails, first by "Thumb_" plus the answer's tex value, then
    /// by tex alone.
    /// </summary>
    public Sprite[] listAnswerThumbs;

    /// <summary>
    /// Moment overlay stored in auto mode. TurnOfMomentAfter hides whatever object this holds at
    /// the moment it runs.
    /// </summary>
    public GameObject gm;
    
    /// <summary>
    /// Parent and world position of the text box, captured once per choice animation. isSetOldValue
    /// guards the capture so later frames do not overwrite it with positions taken after the box
    /// has moved.
    /// </summary>
    Transform oldTextBoxParent;
    /// <summary>
    /// Cleared once the box is back at or below its saved height, so the next animation captures
    /// fresh values.
    /// </summary>
    bool isSetOldValue;
    public int preChoise = -1;

    // Use this for initialization
    void Start () {
        // Runs at once, before the delayed calls below. ReadScene at 0.5 s comes before StartStory
        // at 0.7 s, so the scene is read before its first line is fetched. Both delays use scaled
        // time, which TextBox.Start sets from storySpeed.
        GlobalVariables.storyBook.CheckUpdate();

        //Get Current Scene
        Invoke("ReadScene", 0.5f);
        
        //write first line
        Invoke("StartStory", 0.7f);
    }

    /// <summary>
    /// Takes no parameters so that Start can schedule it by name with Invoke.
    /// </summary>
    void ReadScene()
    {
        GlobalVariables.storyBook.ReadCurrentScene();
    }

    /// <summary>
    /// World position of the text box before it moves into the answer panel. LateUpdate compares
    /// against its y to tell when the box has returned.
    /// </summary>
    private Vector3 oldTextBoxPosition = Vector3.zero;
    /// <summary>
    /// Index of the answer picked on the customization panel, or -1 if nothing has been picked
    /// since the panel opened.
    /// </summary>
    private int selectedAnswer = -1;

    /// <summary>
    /// Izacvanje Scene
    /// </summary>
    public void ResetStory()
    {
        //restore variables
        GlobalVariables.ResetStory();

        //start story from scene 0
        StartStory();
    }

    //when story start, show narrator scene
    public void StartStory()
    {
        // Shows the current line rather than the next one. That is why it also resumes the story
        // after an answer or a reset without skipping a line.
        Line nextline = GlobalVariables.storyBook.GetCurrentLine();
        Show(nextline);
    }

    //when curren actor finish, continue story
    public void Next()
    {
        // Moves the story book's cursor forward, then shows that line. A null line lets Show
        // decide what follows the current story item.
        Line nextline = GlobalVariables.storyBook.GetNextLine();
        Show(nextline);
    }

    //Show _line object at textbox and trigger all aections belong to that line
    public void Show(Line _line)
    {
        // For a non-null line, this updates the text, sets the speaking actor, and runs the line's
        // actions in list order.
        if(_line != null)
        {
            _textBox.ShowLine(_line);
            _actorManager.SetActor(_line);
            foreach (ActionStory _as in _line.actions)
            {
                _actionManager.DoAction(_as);
            }

            // The literal text THE END !!! hides the Next button, so the player cannot advance
            // past that line.
            if (_line.textLine == "THE END !!!")
                _textBox.btnNext.gameObject.SetActive(false);
        }
        else
        {
            // No line is left, so the current item's type decides whether an answer panel opens or
            // the story moves on.
            if(GlobalVariables.storyBook.GetCurrentType() == GlobalEnum.StoryItemType.Choices)
            {
                ShowChoiceser();
            }
            else if (GlobalVariables.storyBook.GetCurrentType() == GlobalEnum.StoryItemType.ChoicesCustomization)
            {
                ShowChoiceserHairClothes();
            }
            else
            {
                // Calls Show again with the first line of the next item. If that line is also
                // null, the same checks repeat until a line, a choice or the end of the scene is
                // reached.
                StoryItem nextStory = GlobalVariables.storyBook.GetNextStoryItem();
                if (nextStory != null)
                    Show(GlobalVariables.storyBook.GetCurrentLine());
                else
                    EndOfScene();
            }
        }
        
    }

    public void EndOfScene()
    {
        // Next is hidden first, so no further line can be requested while the scene changes.
        _textBox.btnNext.gameObject.SetActive(false);

        // If there is a following scene, ScenaControler on the object named Canvas loads it;
        // otherwise chapter handling decides what happens.
        StoryScene nextScene = GlobalVariables.storyBook.GetNextScene();
        if (nextScene != null)
        {
            GameObject.Find("Canvas").GetComponent<ScenaControler>().GoToNextScene();
        }
        else
        {
            EndOfChapter();
        }
        
        // Progress is saved after either branch has run.
        Aplikacija.Instance.SaveProgress();
    }

    public void EndOfChapter()
    {
        // If another chapter exists, the end menu is shown instead of loading it; only when there
        // is no next chapter does control reach EndOfStory.
        StoryChapter nextChapter = GlobalVariables.storyBook.GetNextChapter();

        if(nextChapter != null)
        {
            GameObject.Find("Canvas").GetComponent<ScenaControler>().GoToEndMenu();
        }
        else
        {
            EndOfStory();
        }
    }

    public void EndOfStory()
    {
        // Outside the scene named MainMenu, the end of the story also shows the end menu. Inside
        // MainMenu, the story state is reset and the next scene is loaded.
        if (SceneManager.GetActiveScene().name != "MainMenu")
        {

            GameObject.Find("Canvas").GetComponent<ScenaControler>().GoToEndMenu();
        }
        else
        {
            GlobalVariables.ResetStory();

            GameObject.Find("Canvas").GetComponent<ScenaControler>().GoToNextScene();
        }
    }

    void LateUpdate()
    {
        // A value of 1 moves the box into the answer panel, while other positive values only watch
        // for its return. Zero or less leaves the box alone.
        if (GlobalVariables.isChoserAnima > 0)
        {
            if (!isSetOldValue)
            {
                // Captured only on the first frame of the animation.
                oldTextBoxPosition = _textBox.transform.position;
                oldTextBoxParent = _textBox.transform.parent;
                isSetOldValue = true;
            }

            if (GlobalVariables.isChoserAnima == 1)
            {
                // Reparenting waits until the box's world y is at or below the holder's. The box
                // is then placed at local offset (20, 10) inside the holder, keeping its own z.
                if (_textBox.transform.position.y <= choiceserTextHolder.transform.position.y)
                {
                    _textBox.transform.SetParent(choiceserTextHolder.transform);
                    _textBox.transform.localPosition = new Vector3(20f, 10f, _textBox.transform.localPosition.z);
                }
            }
            else
            {
                // Once the box is back at or below its saved height, the next animation may
                // capture new values.
                if(_textBox.transform.position.y <= oldTextBoxPosition.y)
                {
                    isSetOldValue = false;
                }
                
            }
        }
    }


    /// <summary>
    /// options
    /// </summary> 
    //Show Choiceser form
    public void ShowChoiceser()
    {
        // The panel is opened, Next is hidden and the question text is set before the answer
        // buttons are filled.
        choiceser.SetActive(true);
        _menuManager.PlayOpenSingleAnimaton(choiceser.GetComponent<Animator>());

        _textBox.btnNext.gameObject.SetActive(false);
        // Clearing the stored line stops a later AnimScaleFinish from restarting typing of the
        // previous line over the question.
        _textBox.ShowLine(null);
        // The question text is set directly through SetText, without the typewriter effect.
        _textBox.SetText(GlobalVariables.storyBook.GetCurrentQuestion().textLine);
        _actorManager.SetActor(GlobalVariables.storyBook.GetCurrentQuestion());
        // The question's actor is shown but silenced, because no text is typed.
        _actorManager.CurrentActorStopTalk();

        _blackCoverChoiceser.SetActive(true);

        //GetListAnswer and write text for answer and show it.
        List<Answer> listAnswer = GlobalVariables.storyBook.GetListAnswer();
        // Exactly four slots are handled. Answers beyond the fourth are never shown, and slots
        // without an answer are hidden and given placeholder text.
        for (int i = 0; i < 4; i++)
        {
            if (i < listAnswer.Count)
            {
                listBtnAnswers[i].gameObject.SetActive(true);

                string txtAnswer = listAnswer[i].textAnswer;
                // For "_ar" and "_ir" the answer text is passed through GlobalVariables.FixArabic
                // before it is displayed.
                if (LanguageManager.chosenLanguage == "_ar" || LanguageManager.chosenLanguage == "_ir")
                {   // This code improve for Arabic Text
                    txtAnswer = GlobalVariables.FixArabic(txtAnswer);
                }
                listBtnAnswers[i].transform.Find("Text").GetComponent<Text>().text = txtAnswer;

                Color txtColor = Color.white;
                // A tex value containing Color_ takes its colour from the text after the first
                // underscore in tex. For example, Color_Blue gives RGB 56, 146, 190, and an
                // unknown name stays white.
                if (listAnswer[i].tex.Contains("Color_"))
                {
                    int indexOfColor = listAnswer[i].tex.IndexOf('_');
                    switch (listAnswer[i].tex.Substring(indexOfColor + 1))
                    {
                        case "Red":
                            txtColor = new Color(199f / 255f, 41f / 255f, 41f / 255f);
                            break;
                        case "Blue":
                            txtColor = new Color(56f / 255f, 146f / 255f, 190f / 255f);
                            break;
                        case "Black":
                            txtColor = Color.black;
                            break;
                        case "Pink":
                            txtColor = new Color(233f / 255f, 154f / 255f, 214f / 255f);
                            break;
                        case "Yellow":
                            txtColor = new Color(1f, 230f / 255f, 34f / 255f);
                            break;
                    }
                }
                listBtnAnswers[i].transform.Find("Text").GetComponent<Text>().color = txtColor;
            }
            else
            {
                listBtnAnswers[i].gameObject.SetActive(false);
                // Hidden slots still get text, Answer followed by the slot index.
                listBtnAnswers[i].transform.Find("Text").GetComponent<Text>().text = "Answer" + i;
            }
        }

        // Auto mode clicks an answer itself. Answer buttons are taken to start at child index 3 of
        // the object named Choiceser, and the search steps down from autoChoise to the first
        // active one. For example, autoChoise 3 with two answers checks children 6 and 5, which
        // are hidden, then clicks child 4, the second answer.
        if (GlobalVariables.autoStory)
        {
            int myoption = GlobalVariables.autoChoise;
            while (true)
            {
                if (GameObject.Find("Choiceser").transform.GetChild(3 + myoption).gameObject.activeSelf)
                    break;
                myoption--;
            }
            GameObject.Find("Choiceser").transform.GetChild(3 + myoption).GetComponent<Button>().onClick.Invoke();
        }
    }

    //Show ChoiceserCustomization form for hair and clothes
    public void ShowChoiceserHairClothes()
    {
        // The scrollbar, if there is one, is reset to 1, and every selection highlight is turned
        // off before the answers are filled.
        choiceserHairClothes.SetActive(true);
        if (choiceserHairClothes.transform.Find("Mask/ScrollRect/Scrollbar"))
            choiceserHairClothes.transform.Find("Mask/ScrollRect/Scrollbar").GetComponent<Scrollbar>().value = 1;

        // The selection is reset so a confirm cannot reuse a pick from an earlier panel.
        selectedAnswer = -1;

        for(int i = 0; i < listBtnAnswersHairClothes.Count; i ++)
        {
            listBtnAnswersHairClothes[i].transform.Find("Selection").GetComponent<Image>().enabled = false;
        }

        _menuManager.PlayOpenSingleAnimaton(choiceserHairClothes.GetComponent<Animator>());

        _textBox.btnNext.gameObject.SetActive(false);
        _textBox.ShowLine(null);
        _textBox.SetText(GlobalVariables.storyBook.GetCurrentQuestion().textLine);
        _actorManager.SetActor(GlobalVariables.storyBook.GetCurrentQuestion());
        _actorManager.CurrentActorStopTalk();
        // Moves the actor aside for the panel; ConfirmChoseAnswer calls BackActorToInitPosition to
        // undo this.
        _actorManager.MoveActorForMenu();

        //GetListAnswer and write text for answer and show it.
        List<Answer> listAnswer = GlobalVariables.storyBook.GetListAnswer();

        // The header image is chosen from the first answer's tex, testing Clothes, Hair and
        // Costume in that order; anything else shows the make-up image. At least one answer must
        // exist, since listAnswer[0] is read.
        if (listAnswer[0].tex.Contains("Clothes")) {
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageClothes").GetComponent<Image>().enabled = true;
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageHair").GetComponent<Image>().enabled = false;
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageMakeUp").GetComponent<Image>().enabled = false;
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageCostume").GetComponent<Image>().enabled = false;
        } else if (listAnswer[0].tex.Contains("Hair")) {
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageClothes").GetComponent<Image>().enabled = false;
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageHair").GetComponent<Image>().enabled = true;
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageMakeUp").GetComponent<Image>().enabled = false;
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageCostume").GetComponent<Image>().enabled = false;
        } else if (listAnswer[0].tex.Contains("Costume")) {
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageClothes").GetComponent<Image>().enabled = false;
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageHair").GetComponent<Image>().enabled = false;
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageMakeUp").GetComponent<Image>().enabled = false;
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageCostume").GetComponent<Image>().enabled = true;
        } else {
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageClothes").GetComponent<Image>().enabled = false;
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageHair").GetComponent<Image>().enabled = false;
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageMakeUp").GetComponent<Image>().enabled = true;
            choiceserHairClothes.transform.Find("HeaderImageHolder/ImageCostume").GetComponent<Image>().enabled = false;
        }

        // Unlike the plain panel, every button in the list is used, so the number of answers shown
        // is limited only by the list's length.
        for (int i = 0, len = listBtnAnswersHairClothes.Count; i < len; i++)
        {
            if (i < listAnswer.Count)
            {
                listBtnAnswersHairClothes[i].gameObject.SetActive(true);
                string txtAnswer = listAnswer[i].textAnswer;
                if (LanguageManager.chosenLanguage == "_ar" || LanguageManager.chosenLanguage == "_ir")
                {   // This code improve for Arabic Text
                    txtAnswer = GlobalVariables.FixArabic(txtAnswer);
                }
                listBtnAnswersHairClothes[i].transform.Find("Text").GetComponent<Text>().text = txtAnswer;
                // If neither the Thumb_ name nor the plain tex name matches a sprite, the
                // Selection child is deactivated and the thumb sprite is cleared.
                Sprite sp = GlobalVariables.GetSpriteFromSpriteArray(listAnswerThumbs, "Thumb_" + listAnswer[i].tex);
                if (sp == null)
                {
                    sp = GlobalVariables.GetSpriteFromSpriteArray(listAnswerThumbs, listAnswer[i].tex);
                }

                if (sp != null)
                {
                    listBtnAnswersHairClothes[i].transform.Find("Selection").gameObject.SetActive(true);
                    listBtnAnswersHairClothes[i].transform.Find("Thumb").GetComponent<Image>().sprite = sp;
                }
                else
                {
                    listBtnAnswersHairClothes[i].transform.Find("Selection").gameObject.SetActive(false);
                    listBtnAnswersHairClothes[i].transform.Find("Thumb").GetComponent<Image>().sprite = null;
                }
            }
            else
            {
                listBtnAnswersHairClothes[i].gameObject.SetActive(false);
            }
        }

        // Auto mode picks a button found by fixed child indices, under
        // ChoiceserCustomizationWithScroll if that object exists and otherwise under
        // ChoiceserCustomization. It then confirms through the StoryManager on the object named
        // Aplikacija.
        if (GlobalVariables.autoStory)
        {
            if (GameObject.Find("ChoiceserCustomizationWithScroll"))
            {

                SelectAnswerHairClothes(GameObject.Find("ChoiceserCustomizationWithScroll").transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).gameObject);
            }
            else
            {
                SelectAnswerHairClothes(GameObject.Find("ChoiceserCustomization").transform.GetChild(1).gameObject);
            }

            GameObject.Find("Aplikacija").GetComponent<StoryManager>().ConfirmChoseAnswer();
        }
    }

	//Animation answers in Choices form
	IEnumerator AnswerAnimation()
    {
        yield return null;
        for (int i = 0; i < listBtnAnswers.Count; i++)
        {
            if (listBtnAnswers[i].gameObject.activeSelf)
            {
				yield return new WaitForSeconds (0.5f);
                _menuManager.PlayOpenSingleAnimaton(listBtnAnswers[i].GetComponent<Animator>());    
            }
        }
    }
	/// <summary>
	/// Plays the open animation of a single button by index, only if that button is active.
	/// </summary>
	public void AnswerAnimation(int i)
	{
		if (listBtnAnswers[i].gameObject.activeSelf)
		{
			_menuManager.PlayOpenSingleAnimaton(listBtnAnswers[i].GetComponent<Animator>());
		}
	}

    //Confirm answer in Choices
	public void ChoseAnswer(GameObject goBtn)
    {
		// An answer is recorded only when the clicked button is in listBtnAnswers. Otherwise
		// tempActions stays null and no answer actions run, although the panel still closes.
		List<ActionStory> tempActions = null;
        int index = listBtnAnswers.IndexOf(goBtn);
        if (index >= 0)
        {
            tempActions = GlobalVariables.storyBook.SetAnswer(index);
        }
        // Puts the text box back into the fixed holder under Actor_Me, which undoes the
        // reparenting from LateUpdate. The box is centred at anchored position (0, 0) and its text
        // is cleared.
        _textBox.transform.SetParent(GameObject.Find("Canvas/Panel/Talk/Actor_Me/HolderTexBox/PositionTexBox").transform);
        _textBox.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        _textBox.SetText(string.Empty);

        _blackCoverChoiceser.SetActive(false);
        _menuManager.PlayStopSingleAnimaton(choiceser.GetComponent<Animator>());

        // StartStory runs before the answer's actions, so the actions from SetAnswer run after the
        // next line has already been shown.
        StartStory();

		if(tempActions != null)
		{
			foreach (ActionStory _as in tempActions)
			{
				_actionManager.DoAction(_as);
			}
		}

        // The panel stays active for one second after its stop animation is triggered;
        // DelayDeactivate is started by name.
        StartCoroutine("DelayDeactivate", choiceser);
    }

    // select answer
    public void SelectAnswerHairClothes(GameObject goBtn)
    {
        // The index is the button's position in the list. A button that is not in the list gives
        // -1, which turns every highlight off and records no answer.
        selectedAnswer = listBtnAnswersHairClothes.IndexOf(goBtn);

        for(int i = 0; i < listBtnAnswersHairClothes.Count; i ++)
        {
            if(i == selectedAnswer)
                listBtnAnswersHairClothes[i].transform.Find("Selection").GetComponent<Image>().enabled = true;
            else
                listBtnAnswersHairClothes[i].transform.Find("Selection").GetComponent<Image>().enabled = false;
        }

        // Each pick calls SetAnswer and runs that answer's actions immediately, so picking several
        // answers before confirming runs each of them.
        List<ActionStory> tempActions = null;
        if (selectedAnswer >= 0)
        {
            tempActions = GlobalVariables.storyBook.SetAnswer(selectedAnswer);
        }

        if (tempActions != null)
        {
            foreach (ActionStory _as in tempActions)
            {
                _actionManager.DoAction(_as);
            }
        }
    }

    // confirm selected answer
    public void ConfirmChoseAnswer()
    {
        // Records no answer itself and relies on SelectAnswerHairClothes having called SetAnswer.
        // It stops the panel, resumes the story and returns the actor to its place.
        _blackCoverChoiceser.SetActive(false);
        _menuManager.PlayStopSingleAnimaton(choiceserHairClothes.GetComponent<Animator>());
        
        StartStory();

        _actorManager.BackActorToInitPosition();
    }

    /// <summary>
    /// Waits one second of scaled time, then deactivates target.
    /// </summary>
    IEnumerator DelayDeactivate(GameObject target)
    {
        yield return new WaitForSeconds(1);
        target.SetActive(false);
    }
    
   
    /// <summary>
    /// /////////Animations
    /// </summary>
    public void PhotoAnimation()
    {
        // Activates the overlay at a fixed path under Canvas/Panel/Talk; nothing in this class
        // hides it again.
        GameObject goPhotoAnimation = GameObject.Find("Canvas/Panel/Talk/FoundPhoto");
        goPhotoAnimation.SetActive(true);
    }
    public void FoundItem()
    {
        // Same pattern as PhotoAnimation, for the FoundItem overlay.
        GameObject goFoundItemAnimation = GameObject.Find("Canvas/Panel/Talk/FoundItem");
        goFoundItemAnimation.SetActive(true);
    }

    public void UnconsciousAnimation()
    {
        // Same pattern as PhotoAnimation, for the Unconscious overlay.
        GameObject goUnconsciousAnimation = GameObject.Find("Canvas/Panel/Talk/Unconscious");
        goUnconsciousAnimation.SetActive(true);
    }

    public void MomentAnimation()
    {
        // In auto mode the overlay is stored in gm and hidden one second later by
        // TurnOfMomentAfter; otherwise it stays active.
        GameObject goMomentAnimation = GameObject.Find("Canvas/Panel/Talk/Moment");
        goMomentAnimation.SetActive(true);
        if (GlobalVariables.autoStory)
        {
            gm = goMomentAnimation;
            Invoke("TurnOfMomentAfter", 1f);
        }
    }
    public void Moment2Animation()
    {
        // Same as MomentAnimation, for the Moment2 overlay.
        GameObject goMomentAnimation = GameObject.Find("Canvas/Panel/Talk/Moment2");
        goMomentAnimation.SetActive(true);
        if (GlobalVariables.autoStory)
        {
            gm = goMomentAnimation;
            Invoke("TurnOfMomentAfter", 1f);
        }
    }
    public void Moment3Animation()
    {
        // Same as MomentAnimation, for the Moment3 overlay.
        GameObject goMomentAnimation = GameObject.Find("Canvas/Panel/Talk/Moment3");
        goMomentAnimation.SetActive(true);
        if (GlobalVariables.autoStory)
        {
            gm = goMomentAnimation;
            Invoke("TurnOfMomentAfter", 1f);
        }
    }
    public void Moment4Animation()
    {
        // Same as MomentAnimation, for the Moment4 overlay.
        GameObject goMomentAnimation = GameObject.Find("Canvas/Panel/Talk/Moment4");
        goMomentAnimation.SetActive(true);
        if (GlobalVariables.autoStory)
        {
            gm = goMomentAnimation;
            Invoke("TurnOfMomentAfter", 1f);
        }
    }
    public void Moment5Animation()
    {
        // Same as MomentAnimation, for the Moment5 overlay.
        GameObject goMomentAnimation = GameObject.Find("Canvas/Panel/Talk/Moment5");
        goMomentAnimation.SetActive(true);
        if (GlobalVariables.autoStory)
        {
            gm = goMomentAnimation;
            Invoke("TurnOfMomentAfter", 1f);
        }
    }
    public void Moment6Animation()
    {
        // Same as MomentAnimation, for the Moment6 overlay.
        GameObject goMomentAnimation = GameObject.Find("Canvas/Panel/Talk/Moment6");
        goMomentAnimation.SetActive(true);
        if (GlobalVariables.autoStory)
        {
            gm = goMomentAnimation;
            Invoke("TurnOfMomentAfter", 1f);
        }
    }
    public void Moment7Animation()
    {
        // Same as MomentAnimation, for the Moment7 overlay.
        GameObject goMomentAnimation = GameObject.Find("Canvas/Panel/Talk/Moment7");
        goMomentAnimation.SetActive(true);
        if (GlobalVariables.autoStory)
        {
            gm = goMomentAnimation;
            Invoke("TurnOfMomentAfter", 1f);
        }
    }
    public void MomentWithTextAnimation(string momentText)
    {
        GameObject goMomentAnimation = GameObject.Find("Canvas/Panel/Talk/MomentWithText");
        // The frame's text is set before the overlay is activated.
        GameObject.Find("Canvas/Panel/Talk/MomentWithText/Frame/Text").GetComponent<Text>().text = momentText;
        goMomentAnimation.SetActive(true);
        if (GlobalVariables.autoStory)
        {
            gm = goMomentAnimation;
            Invoke("TurnOfMomentAfter", 1f);
        }
    }
    public void MomentAnimationShare()
    {
        // Same as MomentAnimation, for the MomentShare overlay.
        GameObject goMomentAnimation = GameObject.Find("Canvas/Panel/Talk/MomentShare");
        goMomentAnimation.SetActive(true);
        if (GlobalVariables.autoStory)
        {
            gm = goMomentAnimation;
            Invoke("TurnOfMomentAfter", 1f);
        }

    }
    
    public void TurnOfMomentAfter()
    {
        // Acts on gm as it is when the call runs. If two moments start within a second, both
        // scheduled calls hide the later overlay.
        gm.SetActive(false);
    }
}
