/*
 * Each LateUpdate, copies the text and alignment of the TexBox/Text found under an ancestor's
 * HolderTexBox/PositionTexBox, but only while that holder has a child.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBoxShadow : MonoBehaviour
{
    Text myText;
    Transform positionText;

    // Use this for initialization
    void Start()
    {
        myText = GetComponent<Text>();
        // The holder is looked up six parents above this object.
        positionText = transform.parent.parent.parent.parent.parent.parent.Find("HolderTexBox/PositionTexBox");
    }

    void LateUpdate()
    {
        if (positionText.childCount > 0)
        {
            myText.text = positionText.Find("TexBox/Text").GetComponent<Text>().text;
            myText.alignment = positionText.Find("TexBox/Text").GetComponent<Text>().alignment;
        }
    }

}
