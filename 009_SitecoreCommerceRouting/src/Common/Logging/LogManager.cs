using System;
using System.Globalization;

namespace Sitecore.Commerce.Common.Logging
{
    /// <summary>
    /// Writes one line per message to standard error: time, the session id of this process, the
    /// message. Standard output stays free for results.
    /// </summary>
    public static class LogManager
    {
        private static readonly string SessionId = Guid.NewGuid().ToString();

        /// <summary>
        /// One id per process, stamped on every line.
        /// </summary>
        public static string LogSessionId
        {
            get { return SessionId; }
        }

        public static void Log(string message)
        {
            Console.Error.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:u} {1} {2}", DateTime.Now, SessionId, message));
        }

        public static void LogError(int lineNumber, string message)
        {
            Log(string.Format(CultureInfo.InvariantCulture, "ERROR line {0}: {1}", lineNumber, message));
        }
    }
}
