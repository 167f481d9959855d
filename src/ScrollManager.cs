/*
 * Builds the content of the Scroll on the same object on request. OpenScroll turns a category name
 * into a list of objects, with "Chapter" as the only case, taken from the story book. It hands the
 * list to Scroll.AddList with the item component's name. It then resets the horizontal scrollbar,
 * moves crossPromo in a moment later and asks Scroll for the chapter to scroll to. OpenScrollAfter
 * delays all this by GlobalVariables.timeForScrollRefresh and restarts the wait on a repeat call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

/**
 * @brief a script, or rather a mnager for creating new - Scroll object
 */ 
public class ScrollManager : MonoBehaviour {

	private Scroll scroll;//The scroll object that this manager will control
    public GameObject crossPromo;

    public void Awake(){
		scroll = GetComponent<Scroll>();
	}

	public void OpenScrollAfter(string name){

		StopCoroutine ("OpenScrollAfterCorutine");
		StartCoroutine ("OpenScrollAfterCorutine", name);
	}

	IEnumerator OpenScrollAfterCorutine(string name){
		yield return new WaitForSeconds (GlobalVariables.timeForScrollRefresh);
		OpenScroll (name);
	}

	public void OpenScroll(string name){

        {
            List<object> tempList = new List<object>();
            switch (name) {
            case "Chapter":
                foreach(StoryChapter storyChapter in GlobalVariables.storyBook.listChapter) {
                    tempList.Add(storyChapter);
                }

                scroll.AddList("ScrolItemChapter", tempList);

                break;
            default:
                // An unknown name adds no items, but the scrollbar reset, the crossPromo move and
                // ScrollToLast still run.
                Debug.LogError ("Pozvana je kategorija sa razlicitim imenom: - " + name);
                break;
            }
        }

		//reset na pocetak skrola
        transform.parent.GetComponent<ScrollRect>().horizontalScrollbar.value = 0;

        Invoke("AddCrossPromo", 0.01f);
        
        scroll.ScrollToLast();
    }

	//kreira se od tipa?
	public System.Collections.IList createList(Type myType) {
		Type genericListType = typeof(List<>).MakeGenericType(myType);
		return (System.Collections.IList) Activator.CreateInstance(genericListType);
	}


    /// <summary>
    /// Puts crossPromo under this object as the third child, with the first child's scale.
    /// ClearScroll skips it only if it is named CrossPromo.
    /// </summary>
    private void AddCrossPromo()
    {
        crossPromo.transform.SetParent(transform);
        crossPromo.transform.localScale = transform.GetChild(0).localScale;
        crossPromo.transform.SetSiblingIndex(2);
    }

}
