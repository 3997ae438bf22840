// Stand-in for the host platform's diagnostics: argument and state checks, and a log written to standard error.
using System;

namespace Sitecore.Diagnostics
{
    public static class Assert
    {
        public static void ArgumentNotNull(object argument, string argumentName)
        {
            if (argument == null)
                throw new ArgumentNullException(argumentName);
        }

        public static void ArgumentNotNullOrEmpty(string argument, string argumentName)
        {
            if (string.IsNullOrEmpty(argument))
                throw new ArgumentException("Empty strings are not allowed.", argumentName);
        }

        /// <summary>
        /// A failed check throws an ArgumentException, as the callers' comments expect.
        /// </summary>
        public static void IsNotNull(object value, string message)
        {
            if (value == null)
                throw new ArgumentException(message);
        }

        public static void IsNotNull(object value, string format, params object[] args)
        {
            if (value == null)
                throw new ArgumentException(string.Format(format, args));
        }

        public static void IsNotNullOrEmpty(string value, string message)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException(message);
        }

        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }

        public static T ResultNotNull<T>(T result)
        {
            return ResultNotNull(result, "Post condition failed");
        }

        public static T ResultNotNull<T>(T result, string message)
        {
            if (result == null)
                throw new InvalidOperationException(message);
            return result;
        }
    }

    public static class Log
    {
        public static void Info(string message, object owner)
        {
            Write("INFO", message, null, owner);
        }

        public static void Warn(string message, object owner)
        {
            Write("WARN", message, null, owner);
        }

        public static void Error(string message, object owner)
        {
            Write("ERROR", message, null, owner);
        }

        public static void Error(string message, Exception exception, object owner)
        {
            Write("ERROR", message, exception, owner);
        }

        private static void Write(string level, string message, Exception exception, object owner)
        {
            var ownerName = owner is Type ? ((Type)owner).Name : owner?.GetType().Name;
            // Each message is one line on standard error, with the owner's type name in brackets,
            // left empty for a null owner. Sitecore sends its log messages through log4net loggers
            // to their configured appenders instead.
            Console.Error.WriteLine("{0:HH:mm:ss} {1} [{2}] {3}{4}", DateTime.Now, level, ownerName, message, exception == null ? string.Empty : " " + exception);
        }
    }
}
