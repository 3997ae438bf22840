// Stand-in for the host platform's small helpers: size strings, paths under the site or program folder, and the
// NotNull annotation.
using System;
using System.Globalization;
using System.IO;
using Sitecore.Configuration;

namespace Sitecore
{
    public static class StringUtil
    {
        /// <summary>
        /// Bytes of a size such as "10KB", "5MB" or "512".
        /// </summary>
        public static long ParseSizeString(string size)
        {
            var text = size.Trim().ToUpperInvariant();
            var factor = text.EndsWith("KB") ? 1024L : text.EndsWith("MB") ? 1024L * 1024 : text.EndsWith("GB") ? 1024L * 1024 * 1024 : 1L;
            return (long)(double.Parse(factor == 1 ? text : text.Substring(0, text.Length - 2), CultureInfo.InvariantCulture) * factor);
        }
    }

    /// <summary>
    /// Marks a parameter, result or member that is never null; informational only.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}

namespace Sitecore.IO
{
    public static class FileUtil
    {
        /// <summary>
        /// A site path such as /App_Config/x.config, under the site folder in a web application, else the program's.
        /// </summary>
        public static string MapPath(string path)
        {
            return Path.Combine(ConfigReader.RootFolder, path.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
