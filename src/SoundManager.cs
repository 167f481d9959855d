/*
 * Keeps one persistent object whose child GameObjects each hold the AudioSource for one sound
 * effect, and lets other code start and stop those effects through static methods, either directly
 * or by a string name. Awake on the first instance looks up the children into static fields and
 * restores the sound setting from PlayerPrefs. Every play call then goes through PlayOnObject,
 * which only plays while soundOn is true. After each scene load the clock, phone and calling
 * sounds are stopped and the setting is applied again to the new scene's transition cover. The
 * static fields are only set by that first Awake, so the static methods need it to have run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Static, so every caller shares the same sources. Each field is filled in Awake from the
	/// child of the same name and makes a sound only if that child carries an AudioSource.
	/// </summary>
	private static GameObject clock; 
	private static GameObject phone; 
	private static GameObject money; 
	private static GameObject calling;
	private static GameObject carSirene;
	private static GameObject doorNock;
	private static GameObject doorBell;
	private static GameObject doorOpen;
	private static GameObject phoneSMS;
	private static GameObject writeOnPaper;
	private static GameObject throwPaper;
	private static GameObject window;
	private static GameObject emptyBattery;
	private static GameObject interphone;
	private static GameObject hornAngryDriver;
	private static GameObject glassBreaking;
	private static GameObject kiss;
	private static GameObject samar;
	private static GameObject photoCamera;
	private static GameObject phoneEndCall;
	private static GameObject clickInterface;
	private static GameObject clickForbiden;
	private static GameObject clickChoiceser;
	private static GameObject clickNext;

	/// <summary>
	/// Gates PlayOnObject and enables or disables the transition cover's AudioSources. It is stored
	/// in PlayerPrefs under "SoundOn" as 1 or 0.
	/// </summary>
	public static bool soundOn;

    private void Awake()
    {
        // Marked persistent before the duplicate check. When a scene that holds its own copy of
        // this object loads again, the new copy finds two instances and removes itself, so the
        // first instance keeps the static fields it already set.
        DontDestroyOnLoad(this.gameObject);

        // For example, the first scene load finds 1 instance and runs the else branch. Returning
        // to that scene adds a second copy, the count is 2, and the newcomer is destroyed without
        // touching the statics.
        if (FindObjectsOfType(GetType()).Length > 1)
            DestroyImmediate(this.gameObject);
        else
        {
			// transform.Find returns null for a missing child, and .gameObject then throws. That
			// stops Awake before the later lookups and before the sound setting is loaded.
			clock			 = transform.Find("Clock").gameObject; ;
			phone			 = transform.Find("Phone").gameObject; ;
			money			 = transform.Find("Money").gameObject;
            carSirene        = transform.Find("CarSirene").gameObject; ;
            calling          = transform.Find("Calling").gameObject; ;
            doorNock         = transform.Find("DoorNock").gameObject; ;
			doorBell		 = transform.Find("DoorBell").gameObject; ;
			doorOpen		 = transform.Find("DoorOpen").gameObject; ;
			phoneSMS		 = transform.Find ("PhoneSMS").gameObject;
			writeOnPaper	 = transform.Find ("WriteOnPaper").gameObject;
			throwPaper		 = transform.Find ("ThrowPaper").gameObject;
			kiss			 = transform.Find ("Kiss").gameObject;
			samar			 = transform.Find ("Samar").gameObject;
			photoCamera		 = transform.Find ("PhotoCamera").gameObject;
			phoneEndCall	 = transform.Find ("PhoneEndCall").gameObject;
			clickInterface	 = transform.Find ("Click_Interface").gameObject;
			clickForbiden	 = transform.Find ("Click_Forbiden").gameObject;
			clickChoiceser	 = transform.Find ("Click_Choiceser").gameObject;
			clickNext		 = transform.Find ("Click_Next").gameObject;
			window			 = transform.Find ("Window").gameObject;
			emptyBattery	 = transform.Find ("EmptyBattery").gameObject;
			interphone		 = transform.Find ("Interphone").gameObject;
			hornAngryDriver  = transform.Find ("HornAngryDriver").gameObject;
			glassBreaking	 = transform.Find ("GlassBreaking").gameObject;

			// On the first launch there is no key, so SoundOn stores 1 and sound starts on. Later
			// launches treat any stored nonzero value as on.
			if (PlayerPrefs.HasKey("SoundOn"))
			{
				soundOn = (PlayerPrefs.GetInt("SoundOn") == 0 ? false : true);

				// Applies the restored setting to the current scene's transition cover; SoundOn
				// already does this in the else branch.
				CheckBackgroundMusic();
			}
			else
			{
				SoundOn();
			}
        }
    }

	// Refreshuje muziku kad se promjeni scena
    private void OnEnable()
    {
        // Subscribing in OnEnable and removing the handler in OnDisable keeps the static
        // sceneLoaded event from calling into a disabled or destroyed instance.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // This object survives scene loads, so a looping clock, phone or calling sound would keep
        // playing into the next scene without this stop.
        StopAllEffect();

        CheckBackgroundMusic();
    }

    public static void CheckBackgroundMusic()
	{
        // The cover is found by hierarchy path in whatever scene is loaded. If it is absent,
        // nothing changes. Its own AudioSource is assumed to exist, while the Panel child and its
        // AudioSource are both checked.
        GameObject transitionCoverObject = GameObject.Find("Canvas/Panel/TransitionCover");

        if (transitionCoverObject != null)
        {
            // Toggling the component's enabled flag, not calling Play or Stop, silences or
            // restores the transition sound in line with soundOn.
            transitionCoverObject.GetComponent<AudioSource>().enabled = soundOn;

            if (transitionCoverObject.transform.Find("Panel") != null)
            {
                AudioSource transitionPanelAudiosource = transitionCoverObject.transform.Find("Panel").GetComponent<AudioSource>();
                
                if (transitionPanelAudiosource != null)
                    transitionPanelAudiosource.enabled = soundOn;
            }
		}
	}

	public static void SoundSwitch()
	{
		if (soundOn == true)
			SoundOff();
		else
			SoundOn();
	}

	/// <summary>
	/// Only future plays are blocked and the transition sources disabled. Effects already playing
	/// keep going until they are stopped.
	/// </summary>
	public static void SoundOff()
	{
		soundOn = false;

		PlayerPrefs.SetInt("SoundOn", 0);
		// Save writes the preference at once instead of waiting for a normal application quit.
		PlayerPrefs.Save();

		CheckBackgroundMusic();
	}

	public static void SoundOn()
	{
		soundOn = true;

		PlayerPrefs.SetInt("SoundOn", 1);
		PlayerPrefs.Save();

		CheckBackgroundMusic();
	}

	/// <summary>
	/// Maps an effect name to its play method; most names match the child names looked up in Awake.
	/// The click sounds have no case here and are played only through their own methods.
	/// </summary>
	public static void SoundAction(string sound)
	{
		switch (sound)
		{
			case "Clock":
				PlayClock();
				break;

			case "Phone":
				PlayPhone();
				break;

			case "Money":
				PlayMoney();
				break;

			case "Calling":
				PlayCalling();
				break;

			case "CarSirene":
                PlayCarSirene();
                break;

            case "DoorNock":
                PlayDoorNock();
                break;

			case "DoorBell":
				PlayDoorBell();
				break;

            case "DoorOpen":
                PlayDoorOpen();
                break;

			case "ThrowPaper":
				PlayThrowPaper();
				break; 

			case "WriteOnPaper":
				PlayWriteOnPaper();
				break;

			case "PhoneSMS":
				PlayPhoneSMS();
				break;

			case "Kiss":
				PlayKiss();
				break;

			case "Samar":
				PlaySamar();
				break;

			case "PhotoCamera":
				PlayPhotoCamera();
				break;

			case "PhoneEndCall":
				PlayPhoneEndCall();
				break;

			case "Window":
				PlayWindowSound();
				break;

			case "EmptyBattery":
				PlayBatterySound();
				break;

			case "Interphone":
				PlayInterphoneSound();
				break;

			case "HornAngryDriver":
				PlayHornAngryDriverSound();
				break;

			case "GlassBreaking":
				PlayGlassBreakingSound();
				break;

			case "ClassroomQuiet":
				// The three music cases swap the clip on the Canvas's AudioSource for one loaded
				// from Resources and play it, so each replaces whatever clip that source held.
				// They need an object named Canvas with an AudioSource, and they are still muted
				// by soundOn.
				AudioClip ucionicaTisina = (AudioClip)Resources.Load("Audio/UcionicaTisina");
				GameObject.Find("Canvas").GetComponent<AudioSource>().clip = ucionicaTisina;
				PlayOnObject(GameObject.Find("Canvas"));
				break;

			case "PartyMusic":
				AudioClip partyMusicZurkaMusic = (AudioClip)Resources.Load("Audio/ZurkaMusic");
				GameObject.Find("Canvas").GetComponent<AudioSource>().clip = partyMusicZurkaMusic;
				PlayOnObject(GameObject.Find("Canvas"));
				break; 

			case "SkolskoDvoriste":
				AudioClip skolskoDvoriste = (AudioClip)Resources.Load("Audio/Skolsko dvoriste");
                GameObject.Find("Canvas").GetComponent<AudioSource>().clip = skolskoDvoriste;
				PlayOnObject(GameObject.Find("Canvas"));
				break;

	        default:
	            // An unknown name only logs an error; no sound plays and no exception is thrown.
	            Debug.LogError("Ne postoji akcija za SoundAction_" + sound);
	            break;
		}
	}

	/// <summary>
	/// Accepts the same names as SoundAction except Money and the three Canvas music names, which
	/// fall to the default branch and log an error.
	/// </summary>
	public static void SoundStopAction(string sound)
	{
		switch (sound)
		{
			case "Clock":
				StopClock();
				break;

			case "Phone":
				StopPhone();
				break;

			case "Calling":
				StopCalling();
				break;

			case "CarSirene":
				StopCarSirene();
				break;

            case "DoorNock":
                StopDoorNock();
                break;

			case "DoorBell":
				StopDoorBell();
				break;

            case "DoorOpen":
                StopDoorOpen();
                break;

			case "ThrowPaper":
				StopThrowPaper();
				break;

			case "WriteOnPaper":
				StopWriteOnPaper();
				break;

			case "PhoneSMS":
				StopPhoneSMS();
				break;

			case "Kiss":
				StopKiss();
				break;

			case "Samar":
				StopSamar();
				break;

			case "PhotoCamera":
				StopPhotoCamera();
				break;

			case "PhoneEndCall":
				StopPhoneEndCall();
				break;

			case "Window":
				StopWindowSound();
				break;

			case "EmptyBattery":
				StopBatterySound();
				break;

			case "Interphone":
				StopInterphoneSound();
				break;

			case "HornAngryDriver":
				StopHornAngryDriverSound();
				break;

			case "GlassBreaking":
				StopGlassBreakingSound();
				break;

	        default:
	            Debug.LogError("Ne postoji akcija za SoundAction_" + sound);
	            break;
		}
	}

	// Potrebno na start stage-a
	public static void StopAllEffect()
	{
		// Only these three are stopped; every other effect plays to its end.
		StopClock();
		StopPhone();
		StopCalling();
	}

	/// <summary>
	/// Each Play/Stop pair below forwards one static field to PlayOnObject or StopOnObject. The
	/// field is null until Awake has run.
	/// </summary>
	public static void PlayGlassBreakingSound()
	{
		PlayOnObject(glassBreaking);
	}

	public static void StopGlassBreakingSound()
	{
		StopOnObject(glassBreaking);
	}

	public static void PlayHornAngryDriverSound()
	{
		PlayOnObject(hornAngryDriver);
	}

	public static void StopHornAngryDriverSound()
	{
		StopOnObject(hornAngryDriver);
	}

	public static void PlayBatterySound()
	{
		PlayOnObject(emptyBattery);
	}

	public static void StopBatterySound()
	{
		StopOnObject(emptyBattery);
	}

	public static void PlayInterphoneSound()
	{
		PlayOnObject(interphone);
	}

	public static void StopInterphoneSound()
	{
		StopOnObject(interphone);
	}

	public static void PlayCarSirene()
	{
		PlayOnObject(carSirene);
	}

	public static void StopCarSirene()
	{
		StopOnObject(carSirene);
	}

	public static void PlayClock()
	{
		PlayOnObject(clock);
	}

	public static void StopClock()
	{
		StopOnObject(clock);
	}

	public static void PlayPhone()
	{
		PlayOnObject(phone);
	}

	public static void StopPhone()
	{
		StopOnObject(phone);
	}

	public static void PlayMoney()
	{
		PlayOnObject(money);
	}

	public static void StopMoney()
	{
		StopOnObject(money);
	}

	public static void PlayCalling()
	{
		PlayOnObject(calling);
	}

	public static void StopCalling()
	{
		StopOnObject(calling);
	}

	public static void PlayDoorNock()
	{
		PlayOnObject(doorNock);
	}

	public static void StopDoorNock()
	{
		StopOnObject(doorNock);
	}

	public static void PlayDoorBell()
	{
		PlayOnObject(doorBell);
	}

	public static void StopDoorBell()
	{
		StopOnObject(doorBell);
	}

	public static void PlayDoorOpen()
	{
		PlayOnObject(doorOpen);
	}

	public static void StopDoorOpen()
	{
		StopOnObject(doorOpen);
	}

	public static void PlayPhoneSMS()
	{
		PlayOnObject(phoneSMS);
	}

	public static void StopPhoneSMS()
	{
		StopOnObject(phoneSMS);
	}

	public static void PlayWriteOnPaper()
	{
		PlayOnObject(writeOnPaper);
	}

	public static void StopWriteOnPaper()
	{
		StopOnObject(writeOnPaper);
	}

	public static void PlayThrowPaper()
	{
		PlayOnObject(throwPaper);
	}

	public static void StopThrowPaper()
	{
		StopOnObject(throwPaper);
	}

	public static void PlayKiss()
	{
		PlayOnObject(kiss);
	}

	public static void StopKiss()
	{
		StopOnObject(kiss);
	}

	public static void PlaySamar()
	{
		PlayOnObject(samar);
	}

	public static void StopSamar()
	{
		StopOnObject(samar);
	}

	public static void PlayPhotoCamera()
	{
		PlayOnObject(photoCamera);
	}

	public static void StopPhotoCamera()
	{
		StopOnObject(photoCamera);
	}

	public static void PlayWindowSound()
	{
		PlayOnObject(window);
	}

	public static void StopWindowSound()
	{
		StopOnObject(window);
	}

	public static void PlayPhoneEndCall()
	{
		PlayOnObject(phoneEndCall);
	}

	public static void StopPhoneEndCall()
	{
		StopOnObject(phoneEndCall);
	}


	// INTERFACE

	public static void PlayClickInterface()
	{
		// Interface clicks are reached only through these methods, not through SoundAction or
		// SoundStopAction.
		PlayOnObject(clickInterface);
	}

	public static void StopClickInterface()
	{
		StopOnObject(clickInterface);
	}

	public static void PlayClickForbiden()
	{
		PlayOnObject(clickForbiden);
	}

	public static void StopClickForbiden()
	{
		StopOnObject(clickForbiden);
	}

	public static void PlayClickChoiceser()
	{
		PlayOnObject(clickChoiceser);
	}

	public static void StopClickChoiceser()
	{
		StopOnObject(clickChoiceser);
	}

	public static void PlayClickNext()
	{
		PlayOnObject(clickNext);
	}

	public static void StopClickNext()
	{
		StopOnObject(clickNext);
	}


	// generic
	public static void PlayOnObject(GameObject childSource)
    {
        // A child without an AudioSource is skipped. While soundOn is false the request is simply
        // dropped, not queued for later, and calling Play on a source that is already playing
        // starts it again from the beginning.
        if (childSource.GetComponent<AudioSource>() != null && soundOn == true)
    		childSource.GetComponent<AudioSource>().Play();
    }
    public static void StopOnObject(GameObject childSource)
    {
        // Stopping works with sound on or off, so an effect started before muting can still stop.
        if (childSource.GetComponent<AudioSource>() != null)
    		childSource.GetComponent<AudioSource>().Stop();
    }
}
