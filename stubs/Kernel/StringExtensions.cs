// Stand-in for the host platform's string extensions.
using System.Globalization;

namespace Sitecore.StringExtensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The format string with its placeholders filled, as string.Format does.
        /// </summary>
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }
    }
}
