/*
 * Test harness whose public methods, fed by UI strings and indices, drive one character at a time.
 * ChangeCharacter picks which entry of characters is active, and the other methods act on the
 * ActorControl or hat objects under that entry's first grandchild.
 */
using UnityEngine;

public class ScriptForTesting : MonoBehaviour
{
    public GameObject[] characters;

    /// <summary>
    /// Index into characters; it starts at the first entry and changes only in ChangeCharacter.
    /// </summary>
    int currentCharacter = 0;
    bool talk = false;

    void Awake()
    {
        AssetController.InitializeAssetController(20);
    }

    public void Talk()
    {
        // Each call flips the flag, so calls alternate between starting and stopping talk.
        talk = !talk;
        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>().Talk(talk);
    }

    public void ChangeClothes(string clothes)
    {
        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>().SetLook("Clothes", clothes);
    }

    public void ChangeHair(string hair)
    {
        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>().SetLook("Hair", hair);
    }

    public void ChangeMakeUp(string makeUp)
    {
        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>().SetLook("MakeUp", makeUp);
    }

    /// <summary>
    /// One name is applied to all three look slots.
    /// </summary>
    public void ChangeCostume(string costume)
    {
        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>().SetLook("Clothes", costume);
        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>().SetLook("Hair", costume);
        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>().SetLook("MakeUp", costume);
    }

    /// <summary>
    /// All characters are hidden first, then the chosen one is shown with its Animator off; an id
    /// outside the array throws after the others are already hidden.
    /// </summary>
    public void ChangeCharacter(int characterId)
    {
        foreach (GameObject go in characters)
        {
            go.SetActive(false);
        }
        characters[characterId].SetActive(true);
        characters[characterId].GetComponent<Animator>().enabled = false;
        currentCharacter = characterId;
    }

    /// <summary>
    /// The argument is unused; the call always hides Hat and HatBack under child 1 of the actor
    /// object.
    /// </summary>
    public void PodCharacter(string pod)
    {
        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetChild(1).Find("Hat").gameObject.SetActive(false);
        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetChild(1).Find("HatBack").gameObject.SetActive(false);
    }

    public void ChangeEmotion(string emotion)
    {
        // Strings outside the cases leave Neutral, and "Sarcastic" maps to Sarcasm.
        GlobalEnum.ActorEmotion expression = GlobalEnum.ActorEmotion.Neutral;
        switch (emotion)
        {
            case "Neutral":
                expression = GlobalEnum.ActorEmotion.Neutral;
                break;
            case "Joy":
                expression = GlobalEnum.ActorEmotion.Joy;
                break;
            case "ExtremeJoy":
                expression = GlobalEnum.ActorEmotion.ExtremeJoy;
                break;
            case "Anger":
                expression = GlobalEnum.ActorEmotion.Anger;
                break;
            case "ExtremeAnger":
                expression = GlobalEnum.ActorEmotion.ExtremeAnger;
                break;
            case "Sadness":
                expression = GlobalEnum.ActorEmotion.Sadness;
                break;
            case "ExtremeSadness":
                expression = GlobalEnum.ActorEmotion.ExtremeSadness;
                break;
            case "Startled":
                expression = GlobalEnum.ActorEmotion.Startled;
                break;
            case "Surprise":
                expression = GlobalEnum.ActorEmotion.Surprise;
                break;
            case "Sarcastic":
                expression = GlobalEnum.ActorEmotion.Sarcasm;
                break;
        }
        characters[currentCharacter].transform.GetChild(0).GetChild(0).GetComponent<ActorControl>().ChangeEmotion(expression);
    }
}
