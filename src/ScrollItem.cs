/*
 * Base for list entries built by Scroll. Subclasses get their item through SetData and answer the
 * OnLanguageChange and RefreshUnlockItemData messages that Scroll sends by name. Start replaces
 * the runtime listeners on the item's Button with one that calls OnClick. The two set methods
 * switch an inspector-set persistent listener at a given index on or off.
 */
using UnityEngine;
using UnityEngine.Events;

/**
 * @brief Super clasa za skrol item. Svaki proizvod koji se prikazuje u listi mora da "overuje" ovu klasu
 */ 
public abstract class ScrollItem<T> : MonoBehaviour {

	public T data;
	
	protected UnityEngine.UI.Button button;

	public static GameObject lastCenaPressed;

    public abstract void OnClick();

	public void Start(){
		button = gameObject.GetComponent<UnityEngine.UI.Button>();
		ButtonSetup(button);
    }

	protected void ButtonSetup(UnityEngine.UI.Button but){
		but.onClick.RemoveAllListeners();
		but.onClick.AddListener(handleButton);
	}

	void handleButton(){
		OnClick();
	}
	
	public abstract void SetData(object objData);

	public abstract void OnLanguageChange();

	public abstract void RefreshUnlockItemData();

	public void setOnOnClickAction(int index){
		button.onClick.SetPersistentListenerState(index, UnityEngine.Events.UnityEventCallState.RuntimeOnly);
	}
	public void setOffOnClickAction(int index){
		button.onClick.SetPersistentListenerState(index, UnityEngine.Events.UnityEventCallState.Off);
	}

	public void ResetCenaAnimator(){
		
		Debug.Log ("ResetCenaAnimator()");
	}
}
