/*
 * Schedules and cancels Android notifications for chapter unlocks through Java methods on the
 * Unity activity, and keeps per-chapter start times in PlayerPrefs to count down each chapter's
 * wait. At Awake, InitTime fetches a web page once to read the current date, and records the
 * device's seconds since boot. GetOnlineTimeNow and GetTickTimeNow add seconds since app start to
 * those two bases. SetChapterTime stores a chapter's start once and sends its notification;
 * GetChapterTime reads that start back, creating it on the first call; CheckChapterTime subtracts
 * the elapsed time from the chapter duration. GetFormatedTime turns the remaining seconds into
 * display text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotificationLogic : MonoBehaviour
{
    private Dictionary<string, int> dicNotifikacijeID;
    private Dictionary<string, string> dicNotifikacijeText;

    private int timeLeftForChapter;

    string dayName;
    int mounth;
    int day;
    int year;
    int hour;
    int min;
    int sec;

    /// <summary>
    /// Seconds from dateStart in InitTime to the fetched date, or -1 when the fetch failed; it is 0
    /// until the request returns.
    /// </summary>
    long startTimeOnline;
    /// <summary>
    /// Device seconds since boot, read when the request returned; 0 before that and on non-Android
    /// platforms.
    /// </summary>
    long startTimeTick;
    /// <summary>
    /// True only after the page was fetched and parsed; it picks which base the chapter timers use.
    /// </summary>
    bool timeCheckedOnline = false;

    string timeUrl = "http://free.timeanddate.com/clock/i67atm2y/n3394/tt0/tm2/td1/th1/tb1";
    /// <summary>
    /// Markers around the date text in the fetched page; the chars below split that text into its
    /// fields.
    /// </summary>
    string pageStartSpliter = "=t1>";
    string pageEndSpliter = "</span>";
    char comaSpliter = ',';
    char spaceSpliter = ' ';
    char lineSpliter = '/';
    char twoDotsSpliter = ':';

    void Awake()
    {
        StartCoroutine(InitTime());
    }

    void Start()
    {
    }

    /// <summary>
    /// Maps the key to a notification id and display text, then calls the activity's
    /// sendNotification with the delay in seconds; any exception is caught and only logged.
    /// </summary>
    public void SendNotification(string text, float secDuration)
    {
        Debug.Log("......................................................SendNotification " + text + " : " + System.DateTime.Now.AddSeconds(secDuration).ToString());
        try
        {
            int id = getId(text);
            text = getText(text);

            Debug.Log("+++++++++++++++++++++++++++++++ Saljem notifikaciju: " + text + " - za period: " + secDuration + " s  ; id = " + id);
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("sendNotification", text, secDuration, id);
                }
            };
        }
        catch
        {
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!! ERROR Saljem notifikaciju: " + text + " - za period: " + secDuration + " s");
        }
    }

    /// <summary>
    /// Cancels by id only; the looked-up text appears just in the log lines.
    /// </summary>
    public void CloseNotification(string text)
    {
        Debug.Log("......................................................closeNotification " + text);
        try
        {
            int id = getId(text);
            text = getText(text);

            Debug.Log("+++++++++++++++++++++++++++++++ Zatvaram notifikaciju: " + text + " ; id = " + id);
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("cancelNotification", id);
                }
            };
        }
        catch
        {
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!! ERROR Zatvaram notifikaciju: " + text);
        }
    }

    /// <summary>
    /// Built once on first use; keys outside the table get the same id as chapter4.
    /// </summary>
    private int getId(string text)
    {
        if (dicNotifikacijeID == null)
        {
            dicNotifikacijeID = new Dictionary<string, int>();
            dicNotifikacijeID.Add("chapter2", 1112332);
            dicNotifikacijeID.Add("chapter3", 1112333);
            dicNotifikacijeID.Add("chapter4", 1112334);
            dicNotifikacijeID.Add("chapter5", 1112335);
            dicNotifikacijeID.Add("chapter6", 1112335);
        }

        if (dicNotifikacijeID.ContainsKey(text)) return dicNotifikacijeID[text];
        return 1112334;
    }

    /// <summary>
    /// Rebuilt on every call, so the chapter entries take the current value of
    /// LanguageManager.chapterUnlocked; unknown keys fall back to the backGame text.
    /// </summary>
    private string getText(string text)
    {
        if (dicNotifikacijeText == null)
        {
            dicNotifikacijeText = new Dictionary<string, string>();
        }
        else
        {
            dicNotifikacijeText.Clear();
        }
        dicNotifikacijeText.Add("backGame", "Back to story!");
        dicNotifikacijeText.Add("chapter2", LanguageManager.chapterUnlocked);
        dicNotifikacijeText.Add("chapter3", LanguageManager.chapterUnlocked);
        dicNotifikacijeText.Add("chapter4", LanguageManager.chapterUnlocked);
        dicNotifikacijeText.Add("chapter5", LanguageManager.chapterUnlocked);
        dicNotifikacijeText.Add("chapter6", LanguageManager.chapterUnlocked);

        if (dicNotifikacijeText.ContainsKey(text)) return dicNotifikacijeText[text];
        return dicNotifikacijeText["backGame"];
    }


    /// <summary>
    /// The Tick_ key marks that the chapter's start is stored, so only the first call sends the
    /// notification and saves the times, and later calls return at once. For chapter "3" the keys
    /// are Notify_Time_Chapter_3, Tick_Notify_Time_Chapter_3 and TimeCheckedOnline_3.
    /// </summary>
    public void SetChapterTime(string chapterName)
    {
        string key = "Notify_Time_Chapter_" + chapterName;
        if (PlayerPrefs.HasKey("Tick_" + key))
        {
            return;
        }

        SendNotification("chapter" + chapterName, GetChapterDurationInSeconds(chapterName));

        if (timeCheckedOnline)
        {
            PlayerPrefs.SetInt("TimeCheckedOnline_" + chapterName, 1);
            // Both branches store the same values; only the chapter's TimeCheckedOnline flag differs.
            PlayerPrefs.SetString(key, GetOnlineTimeNow().ToString());
            PlayerPrefs.SetString("Tick_" + key, GetTickTimeNow().ToString());
        }
        else
        {
            PlayerPrefs.SetInt("TimeCheckedOnline_" + chapterName, 0);
            PlayerPrefs.SetString(key, GetOnlineTimeNow().ToString());
            PlayerPrefs.SetString("Tick_" + key, GetTickTimeNow().ToString());
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns the chapter's start in seconds: the stored online time when both the stored start
    /// and the current run checked online, otherwise the stored tick time.
    /// </summary>
    public long GetChapterTime(string chapterName)
    {
        string key = "Notify_Time_Chapter_" + chapterName;
        if (!PlayerPrefs.HasKey("Tick_" + key))
        {
            SetChapterTime(chapterName);
            return GetTickTimeNow();
        }
        else
        {
            if (PlayerPrefs.GetInt("TimeCheckedOnline_" + chapterName) == 1 && timeCheckedOnline)
            {
                return long.Parse(PlayerPrefs.GetString(key));
            }
            // A stored tick above the current one, as when a device restart resets
            // elapsedRealtime, is replaced by now, so the wait starts again from this moment.
            if (long.Parse(PlayerPrefs.GetString("Tick_" + key)) > GetTickTimeNow())
            {
                PlayerPrefs.SetString("Tick_" + key, GetTickTimeNow().ToString());
                PlayerPrefs.Save();
                return GetTickTimeNow();
            }
            else
            {
                return long.Parse(PlayerPrefs.GetString("Tick_" + key));
            }
        }
    }

    /// <summary>
    /// The name is ignored: every chapter waits 24 hours once InAppTimer exists in PlayerPrefs,
    /// otherwise 3 hours; ScenaControler sets that key after a chapter above 4 ends.
    /// </summary>
    public float GetChapterDuration(string chapterName)
    {
        if (PlayerPrefs.HasKey("InAppTimer"))
        {
            return 24;
        }
        else
        {
            return 3;
        }
    }

    public float GetChapterDurationInSeconds(string chapterName)
    {
        return GetChapterDuration(chapterName) * 60 * 60;
    }

    /// <summary>
    /// Remaining seconds are start minus now plus the duration, on the same clock the start came
    /// from. With 3 hours, a start tick of 1000 and a current tick of 4000 give 1000 - 4000 + 10800
    /// = 7800. The result turns negative once the wait is over.
    /// </summary>
    public int CheckChapterTime(string chapterName)
    {
        float duration = GetChapterDuration(chapterName);
        if (PlayerPrefs.GetInt("TimeCheckedOnline_" + chapterName) == 1 && timeCheckedOnline)
        {
            timeLeftForChapter = (int)(GetChapterTime(chapterName) - GetOnlineTimeNow() + duration * 60 * 60);

        }
        else
        {
            timeLeftForChapter = (int)(GetChapterTime(chapterName) - GetTickTimeNow() + duration * 60 * 60);
        }
        return timeLeftForChapter;
    }

    /// <summary>
    /// Under a minute gives "45 s"; under an hour, 125 gives "02:05 min"; longer spans show hours
    /// and minutes without seconds, so 3725 gives "1:02 h".
    /// </summary>
    public string GetFormatedTime(int second)
    {
        if (second < 60)
            return CheckBitNumber(second) + " s";

        if (second < 3600)
        {
            int min = second / 60;
            return CheckBitNumber(min) + ":" + CheckBitNumber(second % 60) + " min";
        }

        int hour = second / 3600;
        int min2 = (second % 3600) / 60;
        return hour + ":" + CheckBitNumber(min2) + " h";
    }

    /// <summary>
    /// Pads single digits with a leading zero, so 5 becomes "05".
    /// </summary>
    public string CheckBitNumber(int value)
    {
        if (value < 10)
            return "0" + value;
        else
            return value.ToString();
    }


    /// <summary>
    /// startTimeTick is read after the request finishes, whether or not it succeeded, so the tick
    /// base is set even without a connection.
    /// </summary>
    IEnumerator InitTime()
    {
        WWW www = new WWW(timeUrl);
        yield return www;
        startTimeTick = PhoneTick();

        if (www.error == null)
        {
            // Expects text such as "Mon, 1/15/2018, 13:05:09"; an unexpected page throws out of
            // the coroutine, and timeCheckedOnline stays false (startTimeTick is already read).
            string temp = www.text.Split(new string[] { pageStartSpliter }, System.StringSplitOptions.None)[1].Split(new string[] { pageEndSpliter }, System.StringSplitOptions.None)[0];

            dayName = temp.Split(comaSpliter)[0];
            mounth = short.Parse(temp.Split(spaceSpliter)[1].Split(lineSpliter)[0]);
            day = short.Parse(temp.Split(spaceSpliter)[1].Split(lineSpliter)[1]);
            year = short.Parse(temp.Split(spaceSpliter)[1].Split(lineSpliter)[2].Split(comaSpliter)[0]);
            hour = short.Parse(temp.Split(spaceSpliter)[2].Split(twoDotsSpliter)[0]);
            min = short.Parse(temp.Split(spaceSpliter)[2].Split(twoDotsSpliter)[1]);
            sec = short.Parse(temp.Split(spaceSpliter)[2].Split(twoDotsSpliter)[2]);

            // The online base counts seconds from dateStart to the parsed date.
            System.DateTime dateNow = new System.DateTime(year, mounth, day, hour, min, sec);
            System.DateTime dateStart = new System.DateTime(2018, 1, 1, 0, 0, 0);
            startTimeOnline = (long)((dateNow) - (dateStart)).TotalSeconds;

            timeCheckedOnline = true;
        }
        else
        {
            startTimeOnline = -1;
            timeCheckedOnline = false;
        }
    }

    /// <summary>
    /// Adds seconds since app start to the online base; until a fetch succeeds the base is 0 or -1.
    /// </summary>
    public long GetOnlineTimeNow()
    {
        return startTimeOnline + (long)(Time.realtimeSinceStartup);
    }

    /// <summary>
    /// On non-Android platforms PhoneTick gives 0, so this is just seconds since app start.
    /// </summary>
    public long GetTickTimeNow()
    {
        return startTimeTick + (long)(Time.realtimeSinceStartup);
    }

    public static long PhoneTick()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // elapsedRealtime gives milliseconds since boot; dividing by 1000 gives whole seconds.
            AndroidJavaClass clazz = new AndroidJavaClass("android.os.SystemClock");
            return clazz.CallStatic<long>("elapsedRealtime") / 1000;
        }
        else
        {
            return 0;
        }
    }
}
