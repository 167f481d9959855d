/*
 * Draws one chapter tile in a scrolling list and handles taps according to the chapter's state.
 * SetData binds a StoryChapter, sets its thumbnail and localized texts, then calls OnStatusChange,
 * which shows or hides the lock, timer slider and labels for that state. For timed states,
 * SetDurationTime reads the remaining seconds from the NotificationLogic on the GeneralSettings
 * object and updates the slider and clock. It then reschedules itself through RefreshUnlockTime
 * until time runs out, at which point it unlocks the chapter and redraws the tile. Chapter names
 * are numeric strings and are used, minus one, as indices.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScrolItemChapter : ScrollItem<StoryChapter>
{
    /// <summary>
    /// Seconds between timer refreshes. It drops to 1 once less than an hour remains and is not
    /// raised again for this tile.
    /// </summary>
    float refreshrate = 60;

    /// <summary>
    /// Indexed by the chapter name minus one, so chapter "3" uses element 2; the array needs at
    /// least as many sprites as there are chapters.
    /// </summary>
    public Sprite[] spriteChapterThumb;

    /// <summary>
    /// Cached label text, so OnStatusChange can put the chapter title back when the state becomes
    /// Unlock.
    /// </summary>
    string chapterText;
    string toBeContinuedText;
    string unlockText;

    public ScrolItemChapter()
    {
    }

    public void Start()
    {
        base.Start();
    }

    public override void OnClick()
    {
        // Wherever a chapter index is stored or passed on, it is the name minus one, so chapter
        // "5" becomes 4.
        switch (data.state)
        {
            case GlobalEnum.ChapterStatus.Unlock:

                SoundManager.PlayClickInterface();

                GlobalVariables.SetChapterStory(int.Parse(data.name) - 1);
                GlobalVariables.isNextScene = 1;
                GameObject.Find("Canvas/Panel/TransitionCover").GetComponent<Animator>().SetBool("IsOpen", false);
                break;

            case GlobalEnum.ChapterStatus.FreeToUnlock:

                SoundManager.PlayClickInterface();

                // Saved before the ad request so that RewardPlayer, which runs later, can read
                // which chapter to unlock.
                PlayerPrefs.SetInt("ChapterReward", int.Parse(data.name) - 1);
                PlayerPrefs.Save();
                RewardAndInterstitialAds.Instance.ShowAds("REWARD");
                break;
            case GlobalEnum.ChapterStatus.Lock:

                SoundManager.PlayClickForbiden();

                Transform transform                = GameObject.Find("Canvas").transform;
		        // The true argument searches inactive children as well, because this panel stays
		        // hidden until it is shown here.
		        Language_YouNeedToComplete lanNC   = transform.GetComponentInChildren<Language_YouNeedToComplete>(true);
		        lanNC.gameObject.SetActive(true);

		        GameObject.Find("Canvas/YouNeedToComplete").GetComponent<Animator>().SetBool("IsOpen", true);

		        //FOR TEST
		        if(GlobalVariables.playerName == "TestericLock")
		        {
		            GlobalVariables.storyBook.SetChaoterUnlock(data);
		            OnStatusChange();
		        }

		        break;

            case GlobalEnum.ChapterStatus.End:

                SoundManager.PlayClickForbiden();

                break;

            case GlobalEnum.ChapterStatus.Promotion:

                SoundManager.PlayClickInterface();

                // Opens the promoted game's store page and tags the referrer with this game's
                // name.
                Application.OpenURL("market://details?id=" + "com.storystudio.games.free.loveStoryDetective" + "&referrer=utm_source%3D" + GeneralSettings.gameName + "%26utm_campaign%3DNativeCP");
                break;
            case GlobalEnum.ChapterStatus.inApp:

                // Saved for ChapterBought, which reads it to unlock this chapter.
                PlayerPrefs.SetInt("ChapterInApp", (int.Parse(data.name) - 1));

                // The in-app panel is activated before it is filled. SetDurationTime only mirrors
                // the timer onto the panel while the panel is active.
                GameObject.Find("Canvas").transform.GetComponentInChildren<InAppButton>(true).gameObject.SetActive(true);

                GameObject.Find("Canvas").transform.GetComponentInChildren<InAppButton>(true).bgImage.sprite = spriteChapterThumb[int.Parse(data.name) - 1];
                GameObject.Find("Canvas").transform.GetComponentInChildren<InAppButton>(true).chapterImage.sprite = spriteChapterThumb[int.Parse(data.name) - 1];
                GameObject.Find("Canvas").transform.GetComponentInChildren<InAppButton>(true).chapterNumber = int.Parse(data.name);

                // Fills the panel's clock and slider straight away instead of waiting for the next
                // refresh.
                SetDurationTime();

                GameObject.Find("Canvas/InAppMenu").GetComponent<Animator>().SetBool("IsOpen", true);

                SoundManager.PlayClickInterface();

                break;
        }
    }

    public override void SetData(object objData)
    {
        data = (StoryChapter)objData;
        // Calls Start when button is still null, so setup runs before the button is used below.
        if (button == null)
        {
            Start();
        }
        
        button.transform.Find("Chapter_Img").GetComponent<Image>().sprite = spriteChapterThumb[int.Parse(data.name) - 1];

        //Language Manager
        string newText;
        // Normal states get both the chapter title and the "to be continued" text. inApp puts the
        // unlock label in the title slot, and End sets only the "to be continued" text.
        if(data.state != GlobalEnum.ChapterStatus.inApp && data.state != GlobalEnum.ChapterStatus.End)
        {
            if(GlobalVariables.playerLanguage == GlobalEnum.languageAR)
            {
                // Arabic puts the number before the word and runs the text through FixArabic;
                // other languages put the word first, as in "Chapter 3".
                newText = data.name + " " + GlobalVariables.FixArabic(LanguageManager.chapter);

                chapterText = newText;
                button.transform.Find("Chapter/Text").GetComponent<Text>().text = newText;

                newText = GlobalVariables.FixArabic(LanguageManager.toBeContinue);
                toBeContinuedText = newText;
                button.transform.Find("ToBeContinued/Text").GetComponent<Text>().text = newText;
            }
            else
            {
                newText = LanguageManager.chapter + " " + data.name;

                chapterText = newText;
                button.transform.Find("Chapter/Text").GetComponent<Text>().text = newText;

                newText = LanguageManager.toBeContinue;
                toBeContinuedText = newText;
                button.transform.Find("ToBeContinued/Text").GetComponent<Text>().text = newText;
            }
        }
        else if(data.state == GlobalEnum.ChapterStatus.inApp)
        {
            if(GlobalVariables.playerLanguage == GlobalEnum.languageAR)
            {
                newText = GlobalVariables.FixArabic(LanguageManager.unlockChapter);

                button.transform.Find("Chapter/Text").GetComponent<Text>().text = newText;
                chapterText = newText;
            }
            else
            {
                newText = LanguageManager.unlockChapter;
                button.transform.Find("Chapter/Text").GetComponent<Text>().text = newText;
                chapterText = newText;
            }
        }
        else if(data.state == GlobalEnum.ChapterStatus.End)
        {
            if(GlobalVariables.playerLanguage == GlobalEnum.languageAR)
            {
                button.transform.Find("ToBeContinued/Text").GetComponent<Text>().text = GlobalVariables.FixArabic(LanguageManager.toBeContinue);
            }
            else
            {
                button.transform.Find("ToBeContinued/Text").GetComponent<Text>().text = LanguageManager.toBeContinue;
            }
        }

        //Eof Language manager

        OnStatusChange();
    }

    /// <summary>
    /// Sets what is visible for each state. Unlock and Promotion stop any pending timer refresh,
    /// and Unlock restores the cached title. FreeToUnlock and inApp show the lock and slider and
    /// start the timer. End disables the tile and hides its chapter label.
    /// </summary>
    public void OnStatusChange()
    {
        switch(data.state)
        {
            case GlobalEnum.ChapterStatus.Unlock:

                button.transform.Find("Chapter_Img").GetComponent<Image>().material = null;
                button.transform.Find("Image").GetComponent<Image>().material = null;
                button.transform.Find("Chapter/Image").GetComponent<Image>().material = null;
                button.transform.Find("ImgLock").GetComponent<Image>().enabled = false;
                button.transform.Find("Slider").gameObject.SetActive(false);
                button.transform.Find("Slider/TextTime").gameObject.SetActive(false);
                button.transform.Find("ToBeContinued").gameObject.SetActive(false);

                button.transform.Find("Chapter/Text").GetComponent<Text>().text = chapterText;

                // Stopping by name works only because SetDurationTime also starts the coroutine by
                // name.
                StopCoroutine("RefreshUnlockTime");
                break;
            case GlobalEnum.ChapterStatus.Promotion:

                button.transform.Find("Chapter_Img").GetComponent<Image>().material = null;
                button.transform.Find("Image").GetComponent<Image>().material = null;
                button.transform.Find("Chapter/Image").GetComponent<Image>().material = null;
                button.transform.Find("ImgLock").GetComponent<Image>().enabled = false;
                button.transform.Find("Slider").gameObject.SetActive(false);
                button.transform.Find("Slider/TextTime").gameObject.SetActive(false);
                button.transform.Find("ToBeContinued").gameObject.SetActive(false);

                button.transform.Find("Chapter/Text").GetComponent<Text>().text = LanguageManager.detectives;

                StopCoroutine("RefreshUnlockTime");
                break;
            case GlobalEnum.ChapterStatus.FreeToUnlock:

                button.transform.Find("Chapter_Img").GetComponent<Image>().material = null;
                button.transform.Find("Image").GetComponent<Image>().material = null;
                button.transform.Find("Chapter/Image").GetComponent<Image>().material = null;
                button.transform.Find("ImgLock").GetComponent<Image>().enabled = true;
                button.transform.Find("Slider").gameObject.SetActive(true);
                button.transform.Find("Slider/TextTime").gameObject.SetActive(true);
                button.transform.Find("ToBeContinued").gameObject.SetActive(false);

                SetDurationTime();
                break;
            case GlobalEnum.ChapterStatus.Lock:

                button.transform.Find("Chapter_Img").GetComponent<Image>().material = null;
                button.transform.Find("Image").GetComponent<Image>().material = null;
                button.transform.Find("Chapter/Image").GetComponent<Image>().material = null;
                button.transform.Find("ImgLock").GetComponent<Image>().enabled = true;
                button.transform.Find("Slider").gameObject.SetActive(false);
                button.transform.Find("Slider/TextTime").gameObject.SetActive(false);
                button.transform.Find("ToBeContinued").gameObject.SetActive(false);

                break;
            case GlobalEnum.ChapterStatus.End:

                // End tiles cannot be tapped; their materials and ToBeContinued object are left as
                // they were.
                button.interactable = false;
                button.transform.Find("ImgLock").GetComponent<Image>().enabled = false;
                button.transform.Find("Slider").gameObject.SetActive(false);
                button.transform.Find("Slider/TextTime").gameObject.SetActive(false);
                button.transform.Find("Chapter").gameObject.SetActive(false);

                break;
            case GlobalEnum.ChapterStatus.inApp:

                button.transform.Find("Chapter_Img").GetComponent<Image>().material = null;
                button.transform.Find("Image").GetComponent<Image>().material = null;
                button.transform.Find("Chapter/Image").GetComponent<Image>().material = null;
                button.transform.Find("ImgLock").GetComponent<Image>().enabled = true;
                button.transform.Find("Slider").gameObject.SetActive(true);
                button.transform.Find("Slider/TextTime").gameObject.SetActive(true);
                button.transform.Find("ToBeContinued").gameObject.SetActive(false);

                SetDurationTime();
                break;
        }
    }

    public override void OnLanguageChange()
    {
    }

    public override void RefreshUnlockItemData()
    {
    }

    IEnumerator RefreshUnlockTime()
    {
        yield return new WaitForSeconds(refreshrate);
        SetDurationTime();
    }

    /// <summary>
    /// At zero or fewer seconds left, unlocks the chapter and redraws the tile. Otherwise it
    /// updates the clock and slider and schedules the next check.
    /// </summary>
    public void SetDurationTime()
    {
        NotificationLogic notifLogic = GeneralSettings.Instance.gameObject.GetComponent<NotificationLogic>();

        // CheckChapterTime takes the chapter name and returns the number of seconds left.
        int timeLeftInSeconds = notifLogic.CheckChapterTime(this.data.name);
        timeLeftInSeconds = notifLogic.CheckChapterTime(this.data.name);

        if (timeLeftInSeconds <= 0)
        {
            // OnStatusChange then redraws the tile for the chapter's new state.
            GlobalVariables.storyBook.SetChaoterUnlock(this.data);
            OnStatusChange();
        }
        else
        {
            // set clock
            button.transform.Find("Slider/TextTime").GetComponent<Text>().text = notifLogic.GetFormatedTime(timeLeftInSeconds);

            // The fraction of the wait already passed: with 3600 s left of 14400 s, the slider
            // reads 1 − 0.25 = 0.75.
            float sliderValue = 1.0f - ((float)timeLeftInSeconds / notifLogic.GetChapterDurationInSeconds(this.data.name));

            // Clamped to 0.05 so that a timer that has just started still shows a sliver of fill.
            if (sliderValue < 0.05f)
                sliderValue = 0.05f;

            button.transform.Find("Slider").GetComponent<Slider>().value = sliderValue;

            // InAppMenu - not the top IN APP one - the one in chapter selection
            if (GameObject.Find("Canvas").transform.GetComponentInChildren<InAppButton>(true).gameObject.activeSelf)
            {
                GameObject.Find("Canvas").transform.GetComponentInChildren<InAppButton>().time.text = notifLogic.GetFormatedTime(timeLeftInSeconds);
                GameObject.Find("Canvas").transform.GetComponentInChildren<InAppButton>().slider.value = sliderValue;
            }

            // For example, 3599 s left switches the tile to one-second refreshes.
            if(timeLeftInSeconds < 3600)
            {
                refreshrate = 1;
            }

            // Stopping first keeps only one pending refresh per tile. Each run calls
            // SetDurationTime again, which loops until the time is up or OnStatusChange stops it.
            StopCoroutine("RefreshUnlockTime");
            StartCoroutine("RefreshUnlockTime");
        }
    }
}
