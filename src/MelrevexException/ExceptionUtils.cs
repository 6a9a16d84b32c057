using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace MelrevexException
{
    /// <summary>
    /// The shared error logger: a caught exception goes to Unity's error log with where it was caught.
    /// </summary>
    public class ExceptionUtils
    {
        public static readonly ExceptionUtils Instance = new ExceptionUtils();

        public void LogPrintErrorMessage(Exception exception, string message = "", UnityEngine.Object context = null,
            [CallerMemberName] string member_name = "", [CallerFilePath] string file_path = "", [CallerLineNumber] int line_number = 0, bool print_stack_trace = true)
        {
            string location = line_number > 0 ? " at " + member_name + " (" + file_path + ":" + line_number + ")" : string.Empty;
            Debug.LogError(message + (print_stack_trace ? exception.ToString() : exception.Message) + location, context);
        }
    }
}
