using System;

namespace Sitecore.Commerce.Common.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// True when the value lies between the two bounds, both included.
        /// </summary>
        public static bool IsInRange(this DateTime value, DateTime from, DateTime to)
        {
            return value >= from && value <= to;
        }
    }
}
