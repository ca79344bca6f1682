/*
 * Writes one line per message to standard error: local time with milliseconds, then the level,
 * then the text. Debug and Error both funnel into Write, and Error appends the exception's
 * ToString after a space when one is given.
 */
using System;

namespace DeviceControl.Common
{
    /// <summary>
    /// ログ出力（標準エラー）
    /// </summary>
    static class Log
    {
        public static void Debug(string message)
        {
            Write("DEBUG", message);
        }

        public static void Debug(Exception ex)
        {
            Write("DEBUG", ex.ToString());
        }

        public static void Error(string message, Exception ex = null)
        {
            Write("ERROR", ex == null ? message : message + " " + ex);
        }

        private static void Write(string level, string message)
        {
            Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " " + message);
        }
    }
}
