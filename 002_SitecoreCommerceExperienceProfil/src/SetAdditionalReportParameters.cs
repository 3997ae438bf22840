using Sitecore.Cintel.Reporting;

namespace Sitecore.Commerce.ExperienceProfile
{
    /// <summary>
    /// A processor for setting the additional report parameters contained in the configuration.
    /// </summary>
    public class SetAdditionalReportParameters : ConnectClientReportProcessorBase
    {
        /// <summary>
        /// Gets or sets the item ids in a pipe delimited string.
        /// </summary>
        public string ItemIds { get; set; }

        /// <summary>
        /// Gets or sets the custom value keys in a pipe delimited string.
        /// </summary>
        public string CustomValueKeys { get; set; }

        /// <summary>
        /// Process the report
        /// </summary>
        /// <param name="args">Arguments required to process the report</param>
        public override void Process(ReportProcessorArgs args)
        {
            // Keys match those read by ConnectReportServerProcessorBase.GetItemIds and
            // GetCustomValueKeys.
            SetAdditionalReportParameter(args, "ItemIds", ItemIds);
            SetAdditionalReportParameter(args, "CustomValueKeys", CustomValueKeys);
        }

        /// <summary>
        /// Sets the additional report parameter if value is not null or empty.
        /// </summary>
        /// <param name="args">The report processor args.</param>
        /// <param name="key">The additional parameter key.</param>
        /// <param name="value">The additional parameter value.</param>
        protected virtual void SetAdditionalReportParameter(ReportProcessorArgs args, string key, string value)
        {
            // Blank values are skipped, so a parameter set earlier is not overwritten with empty.
            if (!string.IsNullOrWhiteSpace(value))
            {
                ((System.Collections.Generic.IDictionary<string, object>)args.ReportParameters.AdditionalParameters)[key] = value;
            }
        }
    }
}
