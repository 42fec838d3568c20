/*
 * Stores one captured Unity log message with its stack trace, time stamp and stack display flag.
 */
using UnityEngine;

public class LogEntry
{
    public LogType logType;
    public string logCondition;
    public string logStack;
    public string timeStamp;
    public bool showStack;
    
    public bool IsLog { get { return logType == LogType.Log; } }
    public bool IsWarning { get { return logType == LogType.Warning; } }
    /// <summary>
    /// Each of Unity's five LogType values falls under exactly one of these three properties.
    /// </summary>
    public bool IsError { get { return logType == LogType.Exception || logType == LogType.Assert || logType == LogType.Error; } }
}
