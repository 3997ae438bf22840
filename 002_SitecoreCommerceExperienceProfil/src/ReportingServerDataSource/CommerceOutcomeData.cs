using Sitecore.Analytics.Outcome.Model;

namespace Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource
{
    /// <summary>
    /// A Commerce Outcome Data class containing an outcome.
    /// </summary>
    public class CommerceOutcomeData
    {
        /// <summary>
        /// Holds the outcome as given; it is not checked for null.
        /// </summary>
        public CommerceOutcomeData(ContactOutcome outcome)
        {
            this.Outcome = outcome;
        }

        public ContactOutcome Outcome { get; set; }
    }
}
