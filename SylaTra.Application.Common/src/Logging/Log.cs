/*
 * Writes log lines to the console with a level prefix. The two-argument Error appends the
 * exception's string form, which for an Exception includes its message and stack trace.
 */
using System;

namespace SylaTra.Application.Common.Logging
{
    /// <summary>
    /// Writes the app's log lines to the console.
    /// </summary>
    public static class Log
    {
        public static void Debug(string message)
        {
            Console.WriteLine($"[DEBUG] {message}");
        }

        public static void Error(string message)
        {
            Console.WriteLine($"[ERROR] {message}");
        }

        public static void Error(string message, Exception exception)
        {
            Console.WriteLine($"[ERROR] {message} {exception}");
        }
    }
}
