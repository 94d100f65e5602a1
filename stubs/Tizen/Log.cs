// Stand-in for the platform's logging API (Tizen.Log): each entry goes to standard error as "L/TAG: message".
using System;

namespace Tizen
{
    public static class Log
    {
        public static void Debug(string tag, string message) => Write('D', tag, message);
        public static void Info(string tag, string message) => Write('I', tag, message);
        public static void Warn(string tag, string message) => Write('W', tag, message);
        public static void Error(string tag, string message) => Write('E', tag, message);
        public static void Fatal(string tag, string message) => Write('F', tag, message);

        static void Write(char level, string tag, string message) => Console.Error.WriteLine($"{level}/{tag}: {message}");
    }
}
