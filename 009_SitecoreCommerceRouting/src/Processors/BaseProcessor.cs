/*
 * Base for the processors a route step loads by type name; each overrides Process to work on the
 * shared route context. A helper derives an image id from an image URL or path.
 */
using System;
using Sitecore.Commerce.Routing.Contexts;

namespace Sitecore.Commerce.Routing.Processors
{
    public abstract class BaseProcessor
    {
        public abstract void Process(RouteContext routeContext);

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1054:UriParametersShouldNotBeStrings", MessageId = "0#")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings")]
        protected static string GetImageIdFromUrl(string imageUrl)
        {
            // For "Images/Red%20Shirt.JPG": unescaped and lowercased to "images/red shirt.jpg",
            // extension removed to "images/red shirt", and the part after the last separator gives
            // "red shirt". ".png" and ".jpg" are removed anywhere in the string, a backslash wins
            // over a slash when both appear, and null throws.
            var unescapedImagePath = Uri.UnescapeDataString(imageUrl).ToLowerInvariant().Replace(".png", "").Replace(".jpg", "");
            var lastSeparatorIndex = unescapedImagePath.LastIndexOf("\\", StringComparison.Ordinal) == -1
                ? unescapedImagePath.LastIndexOf("/", StringComparison.Ordinal)
                : unescapedImagePath.LastIndexOf("\\", StringComparison.Ordinal);
            var imageName = lastSeparatorIndex == -1 ? unescapedImagePath : unescapedImagePath.Substring(lastSeparatorIndex + 1);
            return imageName;
        }
    }
}
