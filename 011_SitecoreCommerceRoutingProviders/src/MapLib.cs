/*
 * Reads field values from Sitecore item models and items as text or flags, and converts dates to
 * and from Sitecore's compact form.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using Sitecore.Data.Items;
    using Sitecore.Services.Core.Model;

    public static class MapLib
    {
        // The following method is used by the Web Api as it serializes "0"  and "1" to a string.
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
        public static bool FieldValueBool(ItemModel item, string field)
        {
            // A missing key gives a default entry whose Value is null, which is handled below.
            var modelFieldValue = item.FirstOrDefault(p => p.Key == field).Value;

            if (modelFieldValue == null)
            {
                return false;
            }

            // Only the exact string "1" is true; "0", "true" or a value that isn't a string gives
            // false.
            return (modelFieldValue as string) == "1";
        }

        public static string FieldValue(this ItemModel item, string field)
        {
            var modelFieldValue = item.FirstOrDefault(p => p.Key == field).Value;
            if (modelFieldValue == null)
            {
                return null;
            }

            // A value that is present but isn't a string also returns null.
            return modelFieldValue as string;
        }

        public static string FieldValue(BaseItem item, string field)
        {
            // No field with that name returns null.
            var fieldValue = item.Fields.FirstOrDefault(p => p.Name == field);
            if (fieldValue != null)
            {
                return fieldValue.Value;
            }

            return null;
        }

        public static string MapToSitecoreDate(DateTime date)
        {
            // Writes year, month and day, a literal T, then the 24-hour hour, minute and second,
            // with no separators.
            return date.ToString("yyyyMMddTHHmmss", CultureInfo.InvariantCulture);
        }

        public static DateTime MapFromSitecoreDate(this string dateAsString)
        {
            return Sitecore.DateUtil.ParseDateTime(dateAsString, DateTime.MinValue, CultureInfo.InvariantCulture);
        }
    }
}
