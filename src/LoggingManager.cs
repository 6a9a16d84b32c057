/*
 * Writes Unity log messages and app-defined log lines to dated text files under the app's
 * persistent data folder, and can pack a log folder into a zip. The single instance, created on
 * first access to Instance, needs Init called first: Init subscribes to Unity's threaded log
 * event, fixes the error-folder file names and builds a block of app and device details.
 * HandleException and logToFile share one static write lock, so appends from different threads do
 * not interleave.
 */
using System;
using System.Threading;
using System.Collections.Concurrent;

using System.IO;
using System.Text;

using UnityEngine;
using Ionic;
using Ionic.Zip;
using LANRAREX.Classes;

public class LoggingManager
{
    private LoggingManager() { }

    #region For Log
    /// <summary>
    /// Set once in Init, so the error-folder files keep the name of the day Init ran, unlike
    /// logToFile, which recomputes the date on every call.
    /// </summary>
    private string todayDate;    //yyyy-MM-dd
    private string fileNameLog;
    private string fileNameError;
    private string filepathLog;
    private string filepathError;
    FileInfo fInfo;
    string strAppendBasicInfor;

    /// <summary>
    /// Uses the default no-recursion policy, so entering the write lock again on the thread that
    /// holds it would throw.
    /// </summary>
    static System.Threading.ReaderWriterLockSlim rw = new
       System.Threading.ReaderWriterLockSlim();

    private static LoggingManager _instance;
    public static LoggingManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LoggingManager();
            }
            return _instance;
        }
    }

    public static string logingDateFormat = "yyyy-MM-dd";

    #region Init
    public void Init()
    {
        // Each Init call adds another subscription, so calling it twice writes every message
        // twice.
        Application.logMessageReceivedThreaded += HandleException;
        todayDate = DateTime.Now.ToString(logingDateFormat);
        fileNameLog = string.Format("log_{0}.text", todayDate);
        fileNameError = string.Format("exception_{0}.text", todayDate);

        filepathLog = Path.Combine(Application.persistentDataPath + "/error", fileNameLog);
        filepathError = Path.Combine(Application.persistentDataPath + "/error", fileNameError);

        fInfo = new FileInfo(filepathLog);
        fInfo.Directory.Create();
        // Built once, so later token or carrier changes never appear in entries;
        // UltimateGameManager.instance must already exist when Init runs.
        strAppendBasicInfor = AppendBasicInfor();
    }
    #endregion

    string logEntryBody, framedLogEntry;
    private void HandleException(string condition, string stackTrace, LogType type)
    {
        // A write that fails logs its exception from inside the lock; that entry reaches the
        // console only, so it cannot come back here and fail again.
        if (rw.IsWriteLockHeld) return;
        try
        {
            rw.EnterWriteLock();

            logEntryBody = string.Format("{0} \r\n[Type]={1}| \r\n[Condition]={2}| \r\n[StackTrace]={3}|", strAppendBasicInfor, type.ToString(), condition, stackTrace);
            // Wraps each entry between &&&&&& and %%%%%% marker lines, with a timestamp in
            // yyyy-MM-dd-HH_mm_ss_fff form.
            framedLogEntry = string.Format("\r\n&&&&&& " + "\r\n[Time]={0}| {1} \r\n%%%%%% \r\n",
                 System.DateTime.Now.ToString("yyyy-MM-dd-HH_mm_ss_fff"), logEntryBody);

            // Exceptions and errors go to the exception file; warnings, asserts and plain logs go
            // to the log file.
            switch (type)
            {
                case LogType.Exception:
                case LogType.Error:
                    File.AppendAllText(filepathError, framedLogEntry);
                    break;
                default:
                    File.AppendAllText(filepathLog, framedLogEntry);
                    break;
            }
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
        }
        finally
        {
            if (rw != null)
            {
                // Releases only a lock this thread holds, because EnterWriteLock may have thrown
                // before the lock was taken.
                if (rw.IsWriteLockHeld) rw.ExitWriteLock();
            }
        }

    }
    #endregion

    #region Inject Info for log
    private string AppendBasicInfor()
    {
        StringBuilder basicInfo = new StringBuilder();

        basicInfo.AppendFormat("\r\n[App Name]={0}|", Application.productName);
        basicInfo.AppendFormat("\r\n[App Version]={0}|", Application.version);
        basicInfo.AppendFormat("\r\n[Token]={0}|", MaskToken(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("TOKEN")));
        basicInfo.AppendFormat("\r\n[Device Name]={0}|", SystemInfo.deviceName);
        basicInfo.AppendFormat("\r\n[Device Model]={0}|", SystemInfo.deviceModel);
        basicInfo.AppendFormat("\r\n[Device ID]={0}|", SystemInfo.deviceUniqueIdentifier);
        basicInfo.AppendFormat("\r\n[Operation System]={0}|", SystemInfo.operatingSystem);
        basicInfo.AppendFormat("\r\n[Carrier]={0}|", UltimateGameManager.instance.GetDetectedTelco.ToString());

        return basicInfo.ToString();
    }

    /// <summary>
    /// Keeps only the last four characters: "abcdef" becomes "****cdef", and four or fewer
    /// characters become "****". Null or empty comes back unchanged.
    /// </summary>
    private static string MaskToken(string token)
    {
        if (string.IsNullOrEmpty(token)) return token;
        return token.Length <= 4 ? "****" : "****" + token.Substring(token.Length - 4);
    }
    #endregion

    #region WriteLog to file
    /// <summary>
    /// Write a line to a long file. The file be named as date (yyyy-MM-dd)
    /// Note: To compress this file by zip object
    /// </summary>
    /// <param name="type">For sample, Level, Install, Game Out, Internet IP...</param>
    /// <param name="logData">Anything, time, user input, other</param>
    #region log theo thời gian
    public void logToFile(string type, string logData)
    {
        string todayDate;    //yyyy-MM-dd
        string fileName;
        string filepath;


        // Recomputed per call, so lines written after midnight go to the next day's data file.
        todayDate = DateTime.Now.ToString(logingDateFormat);
        fileName = string.Format("data_{0}.bytes", todayDate);

        filepath = Path.Combine(Application.persistentDataPath + "/log", fileName);

        FileInfo fInfo = new FileInfo(filepath);
        fInfo.Directory.Create();

        // Taken before the try, so finally never releases a lock that was not acquired; an I/O
        // failure still propagates to the caller once the lock is freed.
        rw.EnterWriteLock();
        try
        {
            using (TextWriter tw = TextWriter.Synchronized(File.AppendText(filepath)))
            {
                StringBuilder logLine = new StringBuilder();
                logLine.Append(strAppendBasicInfor);
                // The fields follow the basic info block with no separator line.
                logLine.AppendFormat("[Log Type]={0}|", type);
                logLine.AppendFormat("[Log Data]={0}", logData);
                tw.Write(logLine.ToString() + Environment.NewLine);

                tw.Flush();
                tw.Close();
            }
        }
        finally
        {
            rw.ExitWriteLock();
        }
        UnityEngine.Debug.Log(string.Empty);
    }
    #endregion
    #endregion

    public enum LogTypes
    {
        ErrorLog,
        GameLog,
    }
    public void uploadLog(LogTypes type)
    {
        string logDirection = string.Empty;
        string fileName = string.Empty;

        if (type == LogTypes.ErrorLog)
        {
            logDirection = Application.persistentDataPath + "/error";
            fileName = "error";
        }
        else
        {
            logDirection = Application.persistentDataPath + "/log";
            fileName = "log";
        }

        string compressFolder = compressZip(fileName, logDirection);
        UnityEngine.Debug.Log(string.Empty);
    }
    /// <summary>
    /// Adds the folder under a top-level entry named fileName and saves the archive as
    /// persistentDataPath/fileName.zip, returning that path; ErrorLog, for example, produces
    /// error.zip holding an error folder.
    /// </summary>
    private string compressZip(string fileName, string sInDir)
    {
        string compressFolder = Application.persistentDataPath + "/" + fileName + ".zip";

        using (ZipFile zip = new ZipFile())
        {
            zip.AddDirectory(sInDir, fileName);
            zip.Save(compressFolder);
            return compressFolder;
        }
    }
}
