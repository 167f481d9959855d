/*
 * Shared enums for the story and chapter system, plus GetEnumType, which turns a name string into
 * its position among any enum's declared names.
 */
using UnityEngine;
///Global Enums for story and book
public static class GlobalEnum
{
    public const string languageAR = "_ar";

    public enum ActorType
    {
        Narator,
        Me,
        Other
    }

    public enum StoryItemType
    {
        Narator, 
        StoryLine, 
        Choices, 
        PreChoise_0, 
        PreChoise_1, 
        PreChoise_2,
        Response,
        ChoicesCustomization,
        Path,
        TheEnd
    }

    public enum ActorEmotion
    {
        Neutral,//neutral
        Joy,//joy
        ExtremeJoy,//extremeJoy
        Anger,//anger
        ExtremeAnger,//extremeAnger
        Sadness,//sadness
        ExtremeSadness,//extremeSadness
        Startled,//startled
        Surprise,//surprise
        Sarcasm//sarcasm
    }
    /// <summary>
    /// GlobalVariables.SetChapterStatus saves these values as ints in PlayerPrefs, so reordering or
    /// inserting members changes what stored progress means.
    /// </summary>
    public enum ChapterStatus
    {
        Unlock,
        FreeToUnlock,
        Lock,
        inApp,
        End,
        Promotion 
    }
    
    public enum TypeOfFilesForDownload
    {
        CROSSPROMO_JSON,
        CROSSPROMO_AB,
        ADS_JSON        
    }

	/// <summary>
	/// Linear search over the declared names; the position equals the value only because these
	/// enums use default numbering. For example "Choices" in StoryItemType gives 2; an unknown name
	/// logs an error and returns the name count, 10.
	/// </summary>
	public static int GetEnumType( string type, System.Type enumType )
	{
        string[] strEnums = System.Enum.GetNames(enumType);

        int retValue = 0;
	    foreach (string st in strEnums)
		{
		    if (st == type)
		    {
                return retValue;
            }
		    retValue++;
        }

        Debug.LogError("GetEnumType : _" + type + "_");
		
		return retValue;
    }

    public enum AdsTiming
    {
        Start,
        Exit,
        Scene
    }
}
