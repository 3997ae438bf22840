/*
 * Helpers that normalize language codes to specific culture names and reduce image URLs to bare,
 * lower-case file-name ids.
 */
using System.Globalization;

namespace DataExchange.DynamicsRetail.Common.Utilities
{
    public static class Utility
    {
        public static string MapLanguageString(string value)
        {
            // Example: "en" and "en-us" both give "en-US"; an unknown name throws
            // CultureNotFoundException.
            var mappedLanguageString = CultureInfo.CreateSpecificCulture(value).Name;
            return mappedLanguageString;
        }

        public static string GetImageIdFromUrl(string imageUrl)
        {
            var result = System.Uri.UnescapeDataString(imageUrl)
                .ToLowerInvariant()
                .Replace(".png", string.Empty)
                .Replace(".jpg", string.Empty);

            // A backslash takes priority over a slash: "img/Shirt%20Red.JPG" gives "shirt red",
            // and "a/b\c.png" gives "c". The extensions are removed wherever they occur in the
            // string.
            var index = result.LastIndexOf("\\", System.StringComparison.Ordinal) == -1
                ? result.LastIndexOf("/", System.StringComparison.Ordinal)
                : result.LastIndexOf("\\", System.StringComparison.Ordinal);

            if (index != -1)
            {
                return result.Substring(index + 1);
            }

            return result;
        }
    }
}
