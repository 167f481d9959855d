/*
 * Connects Unity to the Android activity for ads and notifications. ShowAds, LoadAds and
 * SendNotificationToUser call activity methods by name. RewardPlayer and ChapterBought read the
 * chapter index that the chapter list saved in PlayerPrefs, unlock that chapter in the story book
 * and refresh the chapter screen. Only the first instance survives and persists across scenes.
 */
using UnityEngine;
using System;

public class RewardAndInterstitialAds : MonoBehaviour
{

    #region Only for playing ads. Not controlling them
    public static RewardAndInterstitialAds Instance;

    private static RewardAndInterstitialAds _instance;
    private WWW www;
    private string json;
    private bool linkAndAdsOrderReady;

	// Use this for initialization
    void Awake()
    {
        if (Instance != null)
            DestroyImmediate(gameObject);
        else
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
    }
    #endregion

    public void ShowAds(string timing)
    {
        try
        {
            // Any exception from the Java call is caught and dropped, so the game keeps running
            // without ads.
            AndroidNativeFunctions.currentActivity.Call("StartShowAds", timing);
        }
        catch(Exception e){}
    }

    public void RewardPlayer(string s)
    {
        // ChapterReward holds the chapter name minus one, so the notification id adds one back:
        // index 2 closes "chapter3".
        int currentCHapter          = PlayerPrefs.GetInt("ChapterReward");
        GlobalVariables.storyBook.SetChaoterUnlockAtIndex(currentCHapter);
        GameObject.Find("Canvas").GetComponent<ScenaControler>().RefreshChapterInterface();

        NotificationLogic notifications = gameObject.GetComponent<NotificationLogic>();
        notifications.CloseNotification("chapter" + (currentCHapter + 1));
    }

    public void ChapterBought()
    {
        // ChapterInApp is saved when the player opens the in-app menu from a chapter tile.
        int j                   = PlayerPrefs.GetInt("ChapterInApp");
        GlobalVariables.storyBook.SetChaoterUnlockAtIndex(j);
        GameObject.Find("Canvas").GetComponent<ScenaControler>().RefreshChapterInterface();
    }

    public void QuitApplication(string s)
    {
        Debug.Log("QuitApplication");
        Application.Quit();
    }

    public void LoadAds(string timing)
    {
        try
        {
            AndroidNativeFunctions.currentActivity.Call("LoadAds", timing);
        }
        catch (Exception e) { }
    }

    public void SendNotificationToUser(int numberOfStarts)
    {
        try
        {
            AndroidNativeFunctions.currentActivity.Call("SendNotificationToUser", numberOfStarts);
            Debug.Log("Poslata poruka iz unity: SendNotificationToUser!");
        }
        catch (Exception e)
        {
            Debug.Log("Error Contacting Android u SendNotificationToUser!, e.Message: " + e.Message);
            Debug.Log("Error Contacting Android u SendNotificationToUser!, e.StackTrace: " + e.StackTrace);
        }
    }

}
