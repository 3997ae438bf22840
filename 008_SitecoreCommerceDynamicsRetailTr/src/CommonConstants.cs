/*
 * Collects the string names of product search properties, plus one configuration key, in a single
 * static class so every lookup uses one spelling. As static readonly fields rather than const, the
 * values are read at run time and are not copied into calling assemblies.
 */
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    /// <summary>
    /// Constant values
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class CommonConstants
    {
        public static readonly string TitleSearchPropertyName = "Title";
        public static readonly string ConfigurationSearchPropertyName = "RetConfiguration";
        public static readonly string SizeSearchPropertyName = "Size";
        public static readonly string ColorSearchPropertyName = "Color";
        public static readonly string StyleSearchPropertyName = "Style";
        public static readonly string ImageSearchPropertyName = "Image";
        public static readonly string PathSearchPropertyName = "Path";
        public static readonly string DescriptionSearchPropertyName = "Description";
        /// <summary>
        /// Unlike the fields above, this names a key for the images location rather than a search
        /// property.
        /// </summary>
        public static readonly string ImagesLocationKeyName = "Images_Location";
    }
}
