// Stand-in for the host platform's date helper (dates stored as yyyyMMddTHHmmss) and its item-not-found exception.
using System;
using System.Globalization;

namespace Sitecore
{
    public static class DateUtil
    {
        /// <summary>
        /// The stored form of a date, yyyyMMddTHHmmss.
        /// </summary>
        public static string ToIsoDate(DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the stored form yyyyMMddTHHmmss or a bare day yyyyMMdd, a trailing Z allowed; the default for null,
        /// empty or other text.
        /// </summary>
        public static DateTime ParseDateTime(string dateTime, DateTime defaultValue, CultureInfo culture)
        {
            DateTime result;
            if (string.IsNullOrEmpty(dateTime))
                return defaultValue;
            return DateTime.TryParseExact(dateTime.TrimEnd('Z'), new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd" }, culture, DateTimeStyles.None, out result) ? result : defaultValue;
        }

        public static DateTime ToUniversalTime(DateTime dateTime)
        {
            return dateTime.ToUniversalTime();
        }
    }
}

namespace Sitecore.Exceptions
{
    public class ItemNotFoundException : Exception
    {
        public ItemNotFoundException(string message) : base(message)
        {
        }
    }
}
