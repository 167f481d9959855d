/*
 * Types each story line into a UI Text one character at a time, fading in the newest two
 * characters with rich-text colour tags, and switches the End and Next buttons around that typing.
 * StoryManager hands over a line with ShowLine. SetPosition then parents the box under an actor
 * and starts the ShowText coroutine at once when no open animation plays; otherwise typing starts
 * when AnimScaleFinish is called. FormatLine inserts the player name and turns the UI's soft wraps
 * into explicit newlines, and the Arabic path reveals each of those lines from its end. Next
 * clears the box and asks StoryManager for the following line, and auto mode presses the buttons
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

public class TextBox : MonoBehaviour 
{
	StoryManager _storyManager;
	public ActorManager _actorManager;
	
	Text textLine;			                    //text line
	Button btnEndOfLine;	                    //button End of Line
    public Button btnNext;		                //button Next

    [HideInInspector]
	public bool typing = true;		            //show text as typewritter
    /// <summary>
    /// Seconds waited between revealed characters. This is scaled time, so storySpeed also changes
    /// typing speed.
    /// </summary>
    private float textSpeed = 0.028f;	        //speed typing
    /// <summary>
    /// True from ShowTextStarted until typing ends, or until SetText or EndOfLine clears it.
    /// </summary>
    public bool isShowTextProgress;

    private Line _line;                         //Line
    /// <summary>
    /// Checked on each typed character; once true, the loop shows the whole line. ShowText resets
    /// it to false at the start of each typed line.
    /// </summary>
    public bool showWholeTextOnClick;           //see whole text on click for "Show whole text" button

    //narrator
    public GameObject pero;                     //for narrator
    private Canvas canvas;                      //canvas

    /// <summary>
    /// The first child's Text. FormatLine switches its overflow to Wrap only while measuring.
    /// </summary>
    private Text textHolder;                    //Format text for showing in textbox

    //MenuManager
    private MenuManager _menuManager;

    //Textbox text appear with gradient
    string textColorHex = "323232";
    /// <summary>
    /// Alpha step per faded character, recomputed on every FadeInText call.
    /// </summary>
    private int fadeIncrementValue;         // = 256/(_fadingCharacters + 1);
    private int fadingCharacters;

    // Use this for initialization
    void Awake () {
        // Awake registers this box with the StoryManager on Aplikacija, replacing any earlier box
        // reference.
        textHolder = transform.GetChild(0).GetComponent<Text>();

        _menuManager = GameObject.Find("Canvas").GetComponent<MenuManager>();

        _storyManager = GameObject.Find("Aplikacija").GetComponent<StoryManager>();
        _storyManager._textBox = this;

        _actorManager = GameObject.Find("Aplikacija").GetComponent<ActorManager>();

        canvas = GameObject.Find("Canvas").GetComponent<Canvas>();

        textLine = transform.Find("Text").GetComponent<Text>();                                 //set textLine a child Text in TextBox
        // Both buttons are siblings under the box's parent at Awake. Moving the box to another
        // parent later does not change these references.
        btnEndOfLine = transform.parent.Find("ButtonEOL").GetComponent<Button>();              //set btnEndOfLine a sibling "ButtonEOL" of TextBox
        btnEndOfLine.gameObject.SetActive(false);                                               //hide "ButtonEOL"
        btnNext = transform.parent.Find("ButtonNext").GetComponent<Button>();                   //set btnNext a sibling "ButtonNext" of TextBox

        // Right alignment for "_ar" and "_ir", left alignment for every other language.
        if (LanguageManager.chosenLanguage == "_ar" || LanguageManager.chosenLanguage == "_ir")
            textLine.alignment = TextAnchor.UpperRight;
        else
            textLine.alignment = TextAnchor.UpperLeft;
    }

    void Start()
    {
        // Sets the global time scale from storySpeed, which also scales every WaitForSeconds and
        // Invoke delay, including typing.
        Time.timeScale = (float)GlobalVariables.storySpeed;

        btnEndOfLine.gameObject.SetActive(false);                                               //hide "ButtonEOL"
        btnNext.gameObject.SetActive(false);                                                    //hide ButtonNext
    }

    // Corutina koja ispisuje tekst
    IEnumerator ShowText(object lineO)
    {
        //Narator move
        if (_actorManager.GetCurrentActor().name == "Actor_Narator" && LanguageManager.chosenLanguage != "_ar")
            pero.SetActive(true);
        else
            pero.SetActive(false);
        
        ShowTextStarted();

        // Three trailing spaces are added, so the fade on the last two characters has moved past
        // the real text by the time typing finishes.
        string line = (string)lineO + "   ";
        textLine.text = string.Empty;                                                    

        // The Arabic path splits the text at newlines and reveals each line from its end. For a
        // 5-character line, the visible part grows from the last 1 character to all 5, while
        // earlier lines are kept in oldStr.
        if (LanguageManager.chosenLanguage == "_ar" || LanguageManager.chosenLanguage == "_ir")            //for arabic texts
        {
            if (typing)
            {
                showWholeTextOnClick = false;

                string[] arabicLines = line.Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.None);     //separate line by newline  
                string oldStr = string.Empty;

                foreach (string cLine in arabicLines)
                {
                    //This is for RIGHT to LEFT. The lines of text here is  "END-----MIDDLE------START"
                    for (int len = 1; len <= cLine.Length; len++)
                    {
                        textLine.text = oldStr + cLine.Substring(cLine.Length - len, len);

                        if (showWholeTextOnClick)
                        {
                            textLine.text = line;
                            break;
                        }
                        else
                        {
                            yield return new WaitForSeconds(textSpeed);
                        }
                    }

                    // The finished line plus a newline becomes the prefix for the next line.
                    oldStr = textLine.text;
                    oldStr += System.Environment.NewLine;
                    textLine.text = oldStr;
                    textLine.text = FadeInText(textLine.text, 0);
                    yield return new WaitForSeconds(textSpeed);
                }
            }
            else
            {
                // When typing is off, the whole line is shown at once and typing is turned back on
                // for the next line.
                textLine.text = line;
                typing = true;
            }
        }
        else                    //not arabic text
        {
            if (typing)
            {
                showWholeTextOnClick = false;

                // Each step shows the first len characters, with the last two faded by FadeInText.
                for (int len = 1; len <= line.Length; len++)                   // Charaters
                {
                    textLine.text = line.Substring(0, len);
                    textLine.text = FadeInText(textLine.text, 0);

                    //narrator
                if (_actorManager.GetCurrentActor().name == "Actor_Narator")
                {
                    // Lays out the visible text again to place the narrator image after the last
                    // character. Each character has four vertices, so index length*4-1 is taken as
                    // the last vertex of the last character. The position is divided by the canvas
                    // scale factor and offset 100 to the right and a random 5 to 24 up.
                    TextGenerator textGen = new TextGenerator(textLine.text.Length);
                    Vector2 extents = gameObject.GetComponent<RectTransform>().rect.size;
                        textGen.Populate(textLine.text, textLine.GetGenerationSettings(extents));
                     pero.GetComponent<RectTransform>().anchoredPosition = (Vector2)(textGen.verts[textLine.text.Length * 4 - 1].position / canvas.scaleFactor + new Vector3(100f, Random.Range(5, 25), 0));
                }
                    //narrator

                    if (showWholeTextOnClick)
                    {
                        textLine.text = line;
                        break;
                    }
                    else
                    {
                        yield return new WaitForSeconds(textSpeed);
                    }
                }
            }
            else
            {
                textLine.text = line;
                typing = true;
            }
        }

        // This tail runs only when the coroutine finishes by itself; EndOfLine stops it and
        // restores the buttons on its own.
        pero.SetActive(false);

        ShowTextEnded();
    }

    private void ShowTextStarted()
    {
        // Shows the End button instead of Next while typing. In auto mode a skip request is
        // scheduled 0.01 s later, and it takes effect only if skipTextEnabled is set.
        isShowTextProgress = true;                                                              //we write line at the momment, we cannot tap next button
        btnEndOfLine.gameObject.SetActive(true);                                                //show btn End Next, please skip
        btnNext.gameObject.SetActive(false);                                                    //hide btn Next

        if (GlobalVariables.autoStory)
        {
            Invoke("ShowWholeText", 0.01f);
        }
    }

    public void ShowTextEnded()
    {
        btnEndOfLine.gameObject.SetActive(false);                                               //hide btn End Next, please skip
        btnNext.gameObject.SetActive(true);                                                     //show btn Next

        isShowTextProgress = false;

        _actorManager.CurrentActorStopTalk();

        // Auto mode presses Next one second after typing ends; Next cancels this if the player has
        // pressed first.
        if (GlobalVariables.autoStory)
        {
            Invoke("InvokeNext", 1f);
        }
    }
    public void InvokeNext()
    {
        btnNext.onClick.Invoke();
    }

    public void SetText(string strText)
    {
        // Shows the text at once through FormatLine without typing; used for questions, and leaves
        // the buttons unchanged.
        textLine.text = FormatLine(strText);
        isShowTextProgress = false;
    }

    public void EndOfLine()                                                                     //we tap End Button
    {
        // ShowText is always started by name, which is what allows stopping it by name here. _line
        // must have been set by ShowLine, because its text is formatted below.
        StopCoroutine("ShowText");                                                              //stop typing over the whole line
        pero.SetActive(false);
        _actorManager.CurrentActorStopTalk();
        textLine.text = FormatLine(_line.textLine);                                             //show whole text of textLine
        isShowTextProgress = false;                                                             //text was shown

        btnEndOfLine.gameObject.SetActive(false);                                               //hide button End and Next, please skip    
        btnNext.gameObject.SetActive(true);                                                     //show button Next
    }

    public void Next()                                                                          //we tap Next Button
    {
        CancelInvoke("InvokeNext");                                                             //auto mode's Next is pressed already
        textLine.text = string.Empty;
        SoundManager.StopAllEffect();                                                           //stopping cabin sound if pressing fast next button.
        btnNext.gameObject.SetActive(false);                                                    //hide button End and Next, please skip    
        // Hands control to StoryManager.Next, which shows the following line or moves the story
        // on.
        _storyManager.Next();
    }

    public void ShowLine(Line tempLine)
    {
        // Only stores the line; typing starts later, in AnimScaleFinish.
        _line = tempLine;
    }
    public void AnimScaleFinish()
    {
		// Restarts typing of the stored line, stopping any running ShowText first. It does nothing
		// when the line is null, as after a question.
		if (_line != null)
        {
			StopCoroutine("ShowText");
			StartCoroutine("ShowText", FormatLine(_line.textLine));
		}
    }

    public void SetPosition(Transform actor)
    {
        transform.SetParent(actor.Find("HolderTexBox/PositionTexBox"));
        // Moved to the last sibling so it is drawn over the other children of the holder.
        transform.SetAsLastSibling();
        gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);

        bool playAnim = _menuManager.PlayOpenSingleAnimaton(gameObject.GetComponent<Animator>());
        
        // When PlayOpenSingleAnimaton returns false, typing starts here at once instead of waiting
        // for AnimScaleFinish.
        if (!playAnim)
        {
            AnimScaleFinish();
        }
    }

    private string FormatLine(string strLine)
    {
        // **** is replaced by the player name before measuring, so wrapping takes the name's
        // length into account.
        strLine = strLine.Replace("****", GlobalVariables.playerName);
        
        textHolder.horizontalOverflow = HorizontalWrapMode.Wrap;
        TextGenerator textGen = new TextGenerator(strLine.Length);
        Vector2 extents = transform.GetChild(0).gameObject.GetComponent<RectTransform>().rect.size;
        // Lines whose actor contains _SMS are measured against a fixed 350 by 96.2 area instead of
        // the child's rect.
        if (_line != null && _line.actor.Contains("_SMS"))
        {
            extents = new Vector2(350f, 96.2f);
        }
        textGen.Populate(strLine, transform.GetChild(0).GetComponent<Text>().GetGenerationSettings(extents));
        textHolder.horizontalOverflow = HorizontalWrapMode.Overflow;
        // Turns the generator's soft wraps into hard newlines. Each line runs from its start index
        // to the next line's start, and the last line runs to the end of the text; for example,
        // "ab cd" wrapped after "ab " becomes "ab ", a newline, then "cd". Typed words then stay
        // on the line where they finally wrap.
        if (textGen.lineCount > 1)
        {
            string tempLine = string.Empty;
            for (int i = 0; i < textGen.lineCount - 1; i++)
            {
                tempLine += strLine.Substring(textGen.lines[i].startCharIdx, textGen.lines[i + 1].startCharIdx - textGen.lines[i].startCharIdx) + System.Environment.NewLine;
            }
            tempLine += strLine.Substring(textGen.lines[textGen.lineCount - 1].startCharIdx, strLine.Length - textGen.lines[textGen.lineCount - 1].startCharIdx);
            strLine = tempLine;
        }

        // FixArabic is applied after the line breaks are inserted.
        if (LanguageManager.chosenLanguage == "_ar" || LanguageManager.chosenLanguage == "_ir")
        {   // This code improve for Arabic Text
            strLine = GlobalVariables.FixArabic(strLine);
        }

        return strLine;
    }

    //Textbox text appear with gradient
    public string FadeInText(string text, int finishFrameIndex)
    {
        // Wraps the last two characters in colour tags whose alpha rises toward the front. The
        // step is 256/3 = 85, so the last character gets alpha 84 (hex 54) and the one before it
        // gets 169 (hex A9), both in colour 323232. A shorter text fades all of its characters,
        // and ShowText always passes 0 for finishFrameIndex.
        fadingCharacters = 2;

        fadeIncrementValue = 256 / (fadingCharacters + 1);
        string fadedText = string.Empty;

        if(text.Length < fadingCharacters)
            fadingCharacters = text.Length;

        for (int i = 1 + finishFrameIndex; i <= fadingCharacters; ++i)
        {
            fadedText = "<color=#" + textColorHex + string.Format("{0:X}", fadeIncrementValue * i - 1) +
                ">" + text[text.Length - i + finishFrameIndex] + "</color>" + fadedText;
        }
        return text.Substring(0, text.Length - fadingCharacters + finishFrameIndex) + fadedText;
    }

    //Textbox text appear with gradient
    
    public void ShowWholeText()
    {
        // Sets the skip flag only when skipTextEnabled is true; the typing loop sees it on its
        // next character.
        if(GlobalVariables.skipTextEnabled)
            showWholeTextOnClick = true;
    }
}
