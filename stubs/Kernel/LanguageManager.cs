// Stand-in for the host platform's language manager: languages by name.
using Sitecore.Globalization;

namespace Sitecore.Data.Managers
{
    public static class LanguageManager
    {
        /// <summary>
        /// The language of that name, or null when the name is empty.
        /// </summary>
        public static Language GetLanguage(string name)
        {
            Language language;
            return Language.TryParse(name, out language) ? language : null;
        }
    }
}
