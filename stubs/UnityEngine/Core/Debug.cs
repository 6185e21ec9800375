// Stand-in for the Unity engine (UnityEngine.Debug): the console. Errors are also kept in Host.Errors.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool Quiet;
        public static void Log(object message) { if (!Quiet) Console.WriteLine(message); }
        public static void LogWarning(object message) { if (!Quiet) Console.WriteLine("Warning: " + message); }
        public static void LogError(object message)
        {
            Host.Errors.Add(message + "");
            Console.Error.WriteLine("Error: " + message);
        }
        public static void LogException(Exception exception)
        {
            Host.Errors.Add(exception.ToString());
            Console.Error.WriteLine(exception);
        }
    }
}
