using System;
using System.Globalization;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;

namespace Sitecore.Commerce.ExperienceProfile
{
    /// <summary>
    /// General class to store report data for reports as well as read item data from Sitecore.
    /// </summary>
    public class CommerceReportContext
    {
        /// <summary>
        /// Synchronization object.
        /// </summary>
        private static object _reportContextLock = new object();

        /// <summary>
        /// Created once, on first read of Current, and never replaced, so settings changed later
        /// are not picked up until the app domain restarts.
        /// </summary>
        private static CommerceReportContext _reportContext;

        private string _reportingCurrency;
        private bool _includeCartLineAdjustments;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommerceReportContext" /> class
        /// </summary>
        private CommerceReportContext()
        {
            // Settings are read once here; when unset the currency is "USD" and adjustments are
            // off.
            _reportingCurrency = Settings.GetSetting(ReportConstants.KnownSettings.ReportingCurrency, "USD");
            // Convert.ToBoolean accepts only "true" or "false" in any case, so any other setting
            // text throws here and Current fails.
            _includeCartLineAdjustments = Convert.ToBoolean(Settings.GetSetting(ReportConstants.KnownSettings.IncludeCartLineAdjustments, "false"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the current instance.
        /// </summary>
        public static CommerceReportContext Current
        {
            get
            {
                // Double-checked lock: the outer test skips locking once built, the inner test
                // stops two threads that both saw null from each building one.
                if (_reportContext == null)
                {
                    lock (_reportContextLock)
                    {
                        if (_reportContext == null)
                        {
                            _reportContext = new CommerceReportContext();
                        }
                    }
                }

                return _reportContext;
            }
        }

        /// <summary>
        /// Gets the reporting currency setting value.
        /// </summary>
        public string ReportingCurrency
        {
            get { return _reportingCurrency; }
        }

        /// <summary>
        /// Gets the include cart line adjustments setting value.
        /// </summary>
        public bool IncludeCartLineAdjustments
        {
            get { return _includeCartLineAdjustments; }
        }

        /// <summary>
        /// Gets the text from the Sitecore core database.
        /// </summary>
        /// <param name="itemId">The item id for the text item.</param>
        /// <returns>The text item value.</returns>
        public virtual string GetTextFromSitecore(ID itemId)
        {
            // Reads from the "core" database whatever the context site, and the "Text" field of
            // that item is returned.
            Item item = Database.GetDatabase("core").GetItem(itemId);
            if (item != null)
            {
                return item["Text"];
            }

            // A missing item gives this fixed text, not null, so callers can show it as is.
            return "<Text not found>";
        }
    }
}
