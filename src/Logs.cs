/*
 * A singleton that records each log message forwarded by LogDelegate, with its stack trace, type
 * and local time, in a list that grows until Clear empties it. The Show context menu action
 * renders the records as an HTML table. It writes the table as UTF-8 to logs.html under the
 * persistent data path and opens it in an Android web view.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Toolbox;
using UnityEngine;


public class Logs : MySingletonMonoBehaviour<Logs>
{
    struct LogRecord
    {
        public string logString;
        public string stackTrace;
        public LogType logType;
        public DateTime dateTime;
    }
    List<LogRecord> logList;


    // MonoBehaviour methods

    protected override void Awake()
    {
        base.Awake();

        Init();
    }


    // Methods

    void Init()
    {
        // The list starts with room for 1024 records and grows past that as needed.
        logList = new List<LogRecord>(1024);

        // Touching LogDelegate here runs its static constructor, which registers the Unity log
        // callback.
        LogDelegate.onLog += LogHandler;
    }

    void OnDestroy()
    {
        LogDelegate.onLog -= LogHandler;
    }

    void LogHandler(string logString, string stackTrace, LogType logType)
    {
        LogRecord record;
        record = new LogRecord();
        record.logString = logString;
        record.stackTrace = stackTrace;
        record.logType = logType;
        // DateTime.Now is local time; the page shows only the time of day and the milliseconds.
        record.dateTime = DateTime.Now;
        Add(record);
    }

    void Add(LogRecord log)
    {
        logList.Add(log);
    }

    /// <summary>
    /// Builds one table row per record, coloured by severity. Message text is HTML-escaped.
    /// Exception and Assert records get the info style.
    /// </summary>
    string CreateHTML()
    {
        StringBuilder sb = new StringBuilder();
        {
            sb.AppendLine("<!DOCTYPE HTML>");
            sb.AppendLine("<html>");
            sb.AppendLine("<head>");
            {
                sb.AppendLine("<title>Logs</title>");
                sb.AppendLine("<style type=\"text/css\">#error{font-family:courier, \"courier new\", monospace;font-size:2.0em;color:#fff;background-color:#f00;}</style>");
                sb.AppendLine("<style type=\"text/css\">#warning{font-family:courier, \"courier new\", monospace;font-size:2.0em;color:#000;background-color:#ff0;}</style>");
                sb.AppendLine("<style type=\"text/css\">#info{font-family:courier, \"courier new\", monospace;font-size:2.0em;color:#0f0;background-color:#000;}</style>");
            }
            sb.AppendLine("</head>");
            {
                sb.AppendLine("<body bgcolor=\"#111\">");
                sb.AppendLine("<table border=\"0\" align=\"center\" width=100%>");

                // Records

                foreach (var record in logList)
                {
                    string cssType = "info";
                    if (record.logType == LogType.Warning)
                    {
                        cssType = "warning";
                    }
                    if (record.logType == LogType.Error)
                    {
                        cssType = "error";
                    }
                    // Each row reads as the long time, a dot, the milliseconds padded to three
                    // digits, two spaces and the escaped message, so 7 ms prints as .007. Stack
                    // traces are not included.
                    string text = string.Format("{0}.{1:000}  {2}", record.dateTime.ToLongTimeString(), record.dateTime.Millisecond, System.Net.WebUtility.HtmlEncode(record.logString));
                    sb.AppendFormat("<tr>");
                    sb.AppendFormat("<td align=\"left\">");
                    sb.AppendFormat("<p id=\"{0}\">{1}</p>", cssType, text);
                    sb.AppendFormat("</td>");
                    sb.AppendFormat("</tr>");
                    sb.AppendLine();
                }

                sb.AppendLine("</table>");
                sb.AppendLine("</body>");
            }
            sb.AppendLine("</html>");
        }
        return sb.ToString();
    }


    // Context menu

    [ContextMenu("Show")]
    void Show()
    {
        // Logging is switched off while the page is built and written, so no message raised
        // meanwhile is appended to logList while CreateHTML enumerates it. The previous setting is
        // then restored rather than forced on.
        bool enabled = LogDelegate.enabled;
        LogDelegate.enabled = false;

        string logText = CreateHTML();
        // Each Show overwrites the same file.
        string path = string.Format("{0}/{1}", Application.persistentDataPath, "logs.html");
        Encoding encoding = Encoding.UTF8;
        System.IO.File.WriteAllText(path, logText, encoding);
        EtceteraAndroid.showWebView(path);

        LogDelegate.enabled = enabled;
    }

    [ContextMenu("Clear")]
    void Clear()
    {
        logList.Clear();
    }
}
