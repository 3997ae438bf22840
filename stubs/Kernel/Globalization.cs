// Stand-in for the host platform's languages and translation (Translate.Text returns the key, formatted).
using System.Globalization;

namespace Sitecore.Globalization
{
    public class Language
    {
        private Language(string name)
        {
            this.Name = name;
        }

        public string Name { get; private set; }

        public CultureInfo CultureInfo
        {
            get { return CultureInfo.GetCultureInfo(this.Name); }
        }

        public static Language Current
        {
            get { return Context.Language; }
        }

        public static Language Parse(string name)
        {
            return new Language(name);
        }

        public static CultureInfo[] GetCultures(CultureTypes types)
        {
            return CultureInfo.GetCultures(types);
        }

        public static CultureInfo GetCultureInfo(string name)
        {
            return CultureInfo.GetCultureInfo(name);
        }

        public static bool TryParse(string name, out Language language)
        {
            language = string.IsNullOrEmpty(name) ? null : new Language(name);
            return language != null;
        }

        public override bool Equals(object obj)
        {
            return obj is Language && string.Equals(((Language)obj).Name, this.Name, System.StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return this.Name.ToLowerInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    public static class Translate
    {
        /// <summary>
        /// This always gives the key itself; Sitecore's Translate.Text gives the dictionary's
        /// translation for the context language when one exists.
        /// </summary>
        public static string Text(string key)
        {
            return key;
        }

        /// <summary>
        /// The language argument is ignored, so every language gets the key.
        /// </summary>
        public static string TextByLanguage(string key, Language language)
        {
            return key;
        }

        public static string Text(string key, params object[] parameters)
        {
            return string.Format(CultureInfo.CurrentCulture, key, parameters);
        }
    }

    /// <summary>
    /// Marks a class whose texts belong to a module; the stand-in translates nothing, so it only names it.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class LocalizationTextsAttribute : System.Attribute
    {
        public string ModuleName { get; set; }
    }
}
