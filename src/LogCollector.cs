using UnityEngine;
using System.IO;
using System.Text;
using System;

/// <summary>
/// Buffers this session's Unity log in memory and writes it to a numbered file under
/// persistentDataPath/Logs when the app pauses.
/// </summary>
public class LogCollector : MonoBehaviour
{
    public static LogCollector Instance;
    private StringBuilder log;
    private string applicationDataPath = string.Empty;
    private string time;
    private bool doNotCreateLogFirstTime = true;

    private readonly string DATETIMEFORMAT = "dd-MM-yyyy h:mm";
    private readonly string FOLDERNAME = "/Logs/";
    private readonly string LOGNAME = "Log ";
    private readonly string SEPARATOR = "==========";
    private readonly string SESSIONENDEDON = "SESSION ENDED ON ";
    private readonly string TEXTEXTENSION = ".txt";

    void Awake()
    {
        Instance = this;
        PrepareStringBuilderForLogging();
        ChooseApplicationDataPath();
        CreateLogFolder();
        StartLoggingCallbacks();
    }

    private void PrepareStringBuilderForLogging()
    {
        // The format has no seconds and a 12-hour hour with no AM/PM, so 9:05 in the morning and
        // in the evening give the same stamp.
        time = DateTime.Now.ToString(DATETIMEFORMAT);
        log = new StringBuilder();
        log.Append(SEPARATOR + "SESSION STARTED ON " + time + SEPARATOR + Environment.NewLine);
    }

    private void ChooseApplicationDataPath()
    {
        applicationDataPath = Application.persistentDataPath;
    }

    private void CreateLogFolder()
    {
        if (!Directory.Exists(applicationDataPath + FOLDERNAME))
        {
            Directory.CreateDirectory(applicationDataPath + FOLDERNAME);
        }
    }

    private void StartLoggingCallbacks()
    {
        // Messages logged before Awake subscribes are not captured.
        Application.logMessageReceived += handleLog;
    }

    void handleLog(string logString, string stackTrace, LogType logType)
    {
        if (logType != LogType.Exception)
            log.AppendFormat("{0}: {1}", logType.ToString(), logString);
        else
            log.AppendLine(logString);
        log.AppendLine(stackTrace);
    }
    
    /// <summary>
    /// Every character outside ASCII becomes '?' in the returned bytes.
    /// </summary>
    public byte[] CalculateBytes()
    {
        return System.Text.Encoding.ASCII.GetBytes(BuildLog());
    }

    public void DeleteLogFolder()
    {
        Directory.Delete(applicationDataPath + FOLDERNAME, true);
        CreateLogFolder();
    }

    /// <summary>
    /// Joins every saved log file in the order GetFiles returns them, then the current session with
    /// its end marker inserted.
    /// </summary>
    private string BuildLog()
    {
        string[] files = Directory.GetFiles(applicationDataPath + FOLDERNAME, "*" + TEXTEXTENSION);
        int length = files.Length;
        StringBuilder stringBuilder = new StringBuilder();

        if (length > 0)
        {
            for (int i = 0; i < length; i++)
            {
                if (i == 0)
                {
                    stringBuilder.Append(File.ReadAllText(files[i]));
                }
                else
                {
                    stringBuilder.Append(File.ReadAllText(files[i]));
                }
            }

            stringBuilder.Append(InsertSessionEnded(log));

            return stringBuilder.ToString();
        }
        else
        {
            return InsertSessionEnded(log).ToString();

        }
    }

    private StringBuilder InsertSessionEnded(StringBuilder stringBuilder)
    {
        time = DateTime.Now.ToString(DATETIMEFORMAT);
        // The marker goes in before the last character, the trailing newline, so it ends up inside
        // the session's final line. It goes into a copy, so the session's log keeps no marker.
        return new StringBuilder(stringBuilder.ToString()).Insert(stringBuilder.Length - 1, SEPARATOR + SESSIONENDEDON + time + SEPARATOR);
    }

    /// <summary>
    /// Only a pause writes a file, not the resume. Pauses caused by an interstitial or a rewarded
    /// video write no file. The first pause after start also writes none.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (GeneralSettings.interstitialShown == false && GeneralSettings.isRewardVideoClicked == false)
        {
            if (pauseStatus && !doNotCreateLogFirstTime)
            {
                string[] logsPaths = Directory.GetFiles(applicationDataPath + FOLDERNAME, "*" + TEXTEXTENSION);
                Array.Sort(logsPaths, (a, b) => a.Length != b.Length ? a.Length - b.Length : string.CompareOrdinal(a, b));
                int logNumber = GetLogNumber(logsPaths);
                WriteLogText(logNumber, logsPaths);
            }
        }

        if (doNotCreateLogFirstTime)
        {
            doNotCreateLogFirstTime = false;
        }
    }

    private int GetLogNumber(string[] logsPaths)
    {
        int length = logsPaths.Length;
        int logNumber;

        if (length > 0)
        {
            // Takes the number from the last path in number order, for example "Log 07.txt" gives
            // 7; a file name without a space and a number throws here.
            string fileName = Path.GetFileName(logsPaths[length - 1]);
            string[] splittedFileName = fileName.Split(' ');
            logNumber = int.Parse(splittedFileName[1].Replace(".txt", String.Empty));
        }
        else
        {
            logNumber = 0;
        }

        return logNumber;
    }

    private void WriteLogText(int logNumber, string[] logsPaths)
    {
        int length = logsPaths.Length;
        string zero = "0";

        // Pads the new number to two digits, so 7 gives "Log 08.txt" and 9 or more gives "Log
        // 10.txt".
        if (logNumber >= 9)
        {
            zero = String.Empty;
        }

        string text = InsertSessionEnded(log).ToString();

        // Keeps at most five files: with five or more present, the first path in number order is deleted
        // before the new file is written.
        if (length < 5)
        {
            File.WriteAllText(applicationDataPath + FOLDERNAME + LOGNAME + zero + (logNumber + 1).ToString() + TEXTEXTENSION, text);
        }
        else
        {
            File.Delete(logsPaths[0]);
            File.WriteAllText(applicationDataPath + FOLDERNAME + LOGNAME + zero + (logNumber + 1).ToString() + TEXTEXTENSION, text);
        }
    }
}
