using System;

namespace GARRAREX
{
    /// <summary>
    /// The game's log: every part writes its messages through here.
    /// </summary>
    public static class LogService
    {
        public static void Log(string message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(string message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(string message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }
}
