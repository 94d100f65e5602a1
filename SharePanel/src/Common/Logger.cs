/*
 * Forwards messages to the Tizen platform log under the fixed tag in LogTag, one method per
 * severity, so callers pass only the message text.
 */
namespace SharePanel.Common
{
    static class Logger
    {
        private static string LogTag = "SHARE_PANEL";

        public static void Debug(string message)
        {
            Tizen.Log.Debug(LogTag, message);
        }

        public static void Info(string message)
        {
            Tizen.Log.Info(LogTag, message);
        }

        public static void Error(string message)
        {
            Tizen.Log.Error(LogTag, message);
        }

        public static void Warn(string message)
        {
            Tizen.Log.Warn(LogTag, message);
        }

        public static void Fatal(string message)
        {
            Tizen.Log.Fatal(LogTag, message);
        }
    }
}
