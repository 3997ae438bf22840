namespace Sitecore.Commerce.ExperienceProfile
{
    /// <summary>
    /// Utility class for checking the client side license.
    /// </summary>
    public static class LicenseCheck
    {
        /// <summary>
        /// Validates the license; currently performs no check.
        /// </summary>
        public static void Validate()
        {
        }
    }
}
