/*
 * Fills a UI scroll list by cloning a hidden template child named ButtonEmpty and sending each
 * data item by message to a named component on the clone. AddList clears the old items, adds one
 * per item and raises the language flag. LateUpdate then sends OnLanguageChange or
 * RefreshUnlockItemData to the children once for each raised flag. Scroll events from the parent
 * ScrollRect only set a flag for LateUpdate, and onClear holds that handling back for two seconds
 * after a refill.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Resources;



/**
 * @brief Skolir za scrol liste u UI
 */ 
public class Scroll : MonoBehaviour {

	protected GameObject buttonEmpty;

	//languag refresha
	public bool refreshLaguage = false;

	//refresh price
	public bool refreshPrice = false;

	protected bool onClear = false;

	bool inScrollFunction = false;

	bool isCalled = false;

	string tempNameScrollTo = string.Empty;

	public void Awake(){
		// Needs a child named ButtonEmpty and a ScrollRect on the parent. The template is hidden
		// so that only its active clones show.
		buttonEmpty = transform.Find("ButtonEmpty").gameObject;
		buttonEmpty.SetActive(false);

		transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().onValueChanged.AddListener(
            (Vector2 a) => {
			    OnScrolling();
		    }
        );
	}

	/// <summary>
	/// SendMessage reaches every component on the child and logs an error when none has the method,
	/// so the template and CrossPromo are skipped for language changes.
	/// </summary>
	void LateUpdate () {
		if (refreshLaguage) {
			refreshLaguage = false;
			foreach (Transform t in this.transform) {
				if (t.name != "ButtonEmpty" && t.name != "CrossPromo") {
					t.SendMessage ("OnLanguageChange");
				}
			}
		}

		if (isCalled) {
			isCalled = false;
			ScrollingFromUpdate ();
		}

		if (refreshPrice) {
			refreshPrice = false;
			foreach (Transform t in this.transform) {
				if (t.name != "ButtonEmpty") {
					t.SendMessage ("RefreshUnlockItemData");
				}
			}
		}
	}

	public void ClearScroll(){

		int i = 0;

		while (inScrollFunction && i < 1000) {
			i++;
		}

		// Destroy takes effect at the end of the frame, so the old children still count until
		// then.
		foreach (Transform t in this.transform) {
			if (t.name != "ButtonEmpty" && t.name != "CrossPromo") {
				Debug.Log ("DestroyItem");
				Destroy (t.gameObject);
			}
		}
	}

	void ClearFlag(){
        onClear = false;
		OnScrolling ();
	}

	public GameObject AddButton(){
		// The clone copies the template's world position and rotation. After SetParent it gets the
		// template's local scale again, because SetParent keeps world values by default.
		GameObject go = UnityEngine.Object.Instantiate (buttonEmpty, buttonEmpty.transform.position, buttonEmpty.transform.rotation) as GameObject;
		go.SetActive (true);
		go.transform.SetParent (this.transform);
		go.transform.localScale = buttonEmpty.transform.localScale;
		return go;
	}

	public void AddButton(string componentName, object data){
		GameObject go = AddButton ();
		// componentName is resolved with Type.GetType, for example "ScrolItemChapter", and SetData
		// is then sent to the clone's object.
		go.GetComponent (Type.GetType(componentName)).SendMessage ("SetData", data);
	}

	public void Test(int num){
		ClearScroll ();
		for (int i=0; i < num; i++) {
			AddButton();
		}
	}

	public void AddList(string name, List<object> listItems){
        onClear = true;
		ClearScroll ();
		foreach (object o in listItems) {
			AddButton (name, o);
		}

        // ClearFlag runs two seconds later, clears onClear and raises the scroll flag once.
        Invoke("ClearFlag", 2);
        refreshLaguage = true;
	}

	public void OnScrolling(){
		isCalled = true;
	}

	void ScrollingFromUpdate(){
		if(onClear){
			return;
		}
	}

	public void ScrollToLast(){

		tempNameScrollTo = string.Empty;

		// Walks the chapters in order. It stops before the first End or Lock chapter, otherwise
		// remembers the name and stops after the first FreeToUnlock. For example, [other, other,
		// FreeToUnlock, Lock] picks the third name, and a list starting with Lock leaves it empty.
		foreach(StoryChapter chapter in GlobalVariables.storyBook.listChapter){
			if(chapter.state == GlobalEnum.ChapterStatus.End || chapter.state == GlobalEnum.ChapterStatus.Lock){
                break;
			}

			tempNameScrollTo = chapter.name;

			if(chapter.state == GlobalEnum.ChapterStatus.FreeToUnlock){
				break;
			}
		}
		ScrollToPosition();
	}

	public void ScrollToPosition(){
	}
}
