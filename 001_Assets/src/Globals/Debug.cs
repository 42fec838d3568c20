/*
 * Routes the project's logging through one static class in the global namespace, which C# name
 * lookup checks before imported namespaces, so an unqualified Debug in these files lands here even
 * with UnityEngine imported. Calls to members marked Conditional are removed at each call site
 * where ENABLE_LOGGING is undefined, and their argument expressions are not evaluated either.
 */
using UnityEngine;
using System.Diagnostics;


// Wraps UnityEngine.Debug: logging, warnings, drawing and asserts are compiled 
//              out unless ENABLE_LOGGING is defined. Errors are always logged 
//              and reported together with the session log.
public static class Debug 
{

    /// <summary>
    /// Passes Unity's flag through unchanged and is not conditional, so callers can branch on it in
    /// any build.
    /// </summary>
    public static bool isDebugBuild
    {
        get
        {
            return UnityEngine.Debug.isDebugBuild;
        }
    }

    [Conditional("ENABLE_LOGGING")]
    public static void Log (object message)
    {
        UnityEngine.Debug.Log(message);
    }

    [Conditional("ENABLE_LOGGING")]
    public static void Log (string format, params object[] args)
    {
        UnityEngine.Debug.Log(string.Format (format, args));
    }

    /// <summary>
    /// Sends the message and the whole Session.sessionLog as one error-severity GA.API event, then
    /// writes only the bare message to the Unity console.
    /// </summary>
    public static void LogError (object message)
    {
        string log = "ERROR:\n" + message + "\n\nSession Log:\n" + Session.sessionLog;
        GA.API.Error.NewErrorEvent (GA_Error.SeverityType.error, log);
        UnityEngine.Debug.LogError(message);
    }

    public static void LogError (string format, params object[] args)
    {
        string formatted = string.Format (format, args);
        string log = "ERROR:\n" + formatted + "\n\nSession Log:\n" + Session.sessionLog;
        GA.API.Error.NewErrorEvent (GA_Error.SeverityType.error, log);
        UnityEngine.Debug.LogError(string.Format(format, args));
    }

    [Conditional("ENABLE_LOGGING")]
    public static void LogWarning (object message)
    {
        UnityEngine.Debug.LogWarning(message.ToString ());
    }
    
    [Conditional("ENABLE_LOGGING")]
    public static void LogWarning (string format, params object[] args)
    {
        
        UnityEngine.Debug.LogWarning(string.Format (format, args));
    }

    [Conditional("ENABLE_LOGGING")]
    static public void DrawLine (Vector3 start, Vector3 end, Color color=new Color (), float duration=0.0f, bool depthTest=true)
    {
        UnityEngine.Debug.DrawLine (start, end, color, duration, depthTest);
    }

    [Conditional("ENABLE_LOGGING")]
    static public void DrawRay (Vector3 start, Vector3 dir, Color color=new Color (), float duration=0.0f, bool depthTest=true)
    {
        UnityEngine.Debug.DrawRay (start, dir, color, duration, depthTest);
    }

    static public void Break ()
    {
        UnityEngine.Debug.Break ();
    }

    /// <summary>
    /// Throws a plain exception with no message when the condition is false; without
    /// ENABLE_LOGGING, the condition expression is never evaluated.
    /// </summary>
    [Conditional("ENABLE_LOGGING")]
    public static void Assert (bool condition)
    {
        if (!condition)
            throw (new System.Exception ());
    }

}
