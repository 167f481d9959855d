using UnityEngine;
using System.Collections;

public class MenuManager : MonoBehaviour {

	public Menu CurrentMenu;
	public Menu LastMenu;

	//actual instance of animator in scene we are currently playing animation on
	[HideInInspector]
	public Animator openObject;
	public Animator lastOpenObject;

	//disabled at awake to not slow down the spriteRenderer and other controllers
	public GameObject[] disabledObjects;

	/// Hash of animator.IsOpen property
	public static readonly int anim_isOpen = Animator.StringToHash("IsOpen");
    public static readonly int anim_isOpenTrigger = Animator.StringToHash("IsOpenTrigger");

	private void Awake(){
		
        string tempMenuName = "";

        if (CurrentMenu != null){
            tempMenuName = CurrentMenu.name;
        }


        if (disabledObjects != null){
            for (int i = 0; i < disabledObjects.Length; i++){
                // The starting menu is left active by name match; all other listed objects are
                // switched off.
                if (disabledObjects[i].name != tempMenuName){
                    disabledObjects[i].SetActive(false);
                }
            }
        }

    }

	private void Start(){

		ShowMenu (CurrentMenu);

	}

	public void ShowMenu(Menu menu){
		if(menu != null){
			// MainMenu is reopened even when it is already current, which resets its animation.
			if (CurrentMenu != menu || CurrentMenu.name == "MainMenu") {
				if (CurrentMenu != null)
					CurrentMenu.IsOpen = false;

				LastMenu = CurrentMenu;
				CurrentMenu = menu;
                CurrentMenu.gameObject.SetActive(true);
                CurrentMenu.IsOpen = true;
            }
		}
	}

	public void ShowLastMenu(){
		if(LastMenu != null){
			ShowMenu (LastMenu);
		}
	}

	IEnumerator PlayOpenCorutine(Animator animator){
			
		yield return new WaitForSeconds (GlobalVariables.timeForScrollRefresh);
		animator.SetBool (anim_isOpen, true);
	}

	//reopenuje jedan te isti menu s restartom
	public void PlayReOpenAnimation(Animator animator){
		// An open animator is closed first and reopened after timeForScrollRefresh, so the close
		// animation can play.
		if (animator.GetBool (MenuManager.anim_isOpen)) {
			animator.SetBool (anim_isOpen, false);
			// Only one animator can be in the reopen delay at a time; a second call cancels the
			// first one's reopen.
			StopCoroutine ("PlayOpenCorutine");
			StartCoroutine ("PlayOpenCorutine",animator);
		} else {
			animator.SetBool (anim_isOpen, true);
		}
	}

	//toggle Play sa return boolom?
	public bool PlayOpenSingleAnimaton(Animator animator)
	{
		if (animator.GetBool (anim_isOpen)) {
			//ostaje TRUE , ne moze se zatvoriti one sec animation
			return false;
		} else {
			animator.SetBool (anim_isOpen, true);
			return true;
		}
	}

	//toggle Play sa return boolom?
	public void PlayStopSingleAnimaton(Animator animator)
	{
		if (animator.gameObject.activeSelf) {
			animator.SetBool (anim_isOpen, false);
		}
	}

    public void PlayOpenSingleAnimatonTrigger(Animator animator)
    {
        animator.SetTrigger(anim_isOpenTrigger);
    }

	//takes a dynamic reference to the animator and plays it
	public void PlayOpenAnimation(Animator animator){

		//open the animator's gameObject
		if (!animator.gameObject.activeSelf) {
			animator.gameObject.SetActive (true);
		}
		
		// Opening the panel that is already open toggles it closed.
		if(openObject != animator ) 
		{
			//first wee need to close the one that was previously open
			if (openObject != null) {
				PlayStopAnimation (openObject);
			}

			//than play the animation on this one
			animator.SetBool (anim_isOpen, true);
			openObject = animator;
		}
		else {
			//if its the same open one, just close it and return
			PlayStopAnimation (openObject);
		}
	}

	//takes a dynamic reference to the animator and stops its animation
	public void PlayStopAnimation(Animator animator){
		// Stopping always clears openObject, even for an animator other than openObject.
		lastOpenObject = openObject;
		openObject = null;

		if(animator.GetBool(anim_isOpen))
		{
			animator.SetBool(anim_isOpen, false);
		}
	}

	public bool IsCurrentMenuEdit(){
		if (CurrentMenu.name == "BuildMode2") {
			return true;
		} else {
			return false;
		}
	}

	public void  ShowLastAnimation(){
		if (lastOpenObject != null) {
			PlayOpenAnimation(lastOpenObject);
		}
	}

}
