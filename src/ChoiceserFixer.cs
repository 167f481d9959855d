/*
 * Copies the text of the holder's first grandchild Text into this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

public class ChoiceserFixer : MonoBehaviour {

	public GameObject textHolder;

	public void SetText()
	{
		gameObject.GetComponent<Text>().text = textHolder.transform.GetChild(0).GetChild(0).GetComponent<Text>().text;
	}
}
