using System;
using System.Collections.Generic;
using Sitecore.Cintel.Reporting;
using Sitecore.Cintel.Reporting.Processors;

namespace Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource
{
    /// <summary>
    /// A base processor for evaluating if license is valid.
    /// </summary>
    public abstract class ConnectReportServerProcessorBase : ReportProcessorBase
    {
        /// <summary>
        /// Gets or sets the report processor args.
        /// </summary>
        public ReportProcessorArgs Args { get; set; }

        /// <summary>
        /// Process the report
        /// </summary>
        /// <param name="args">Arguments required to process the report</param>
        public override void Process(ReportProcessorArgs args)
        {
            // Args must be set before ProcessReport runs, as the derived methods read parameters
            // from it.
            LicenseCheck.Validate();
            this.Args = args;

            this.ProcessReport();
        }

        /// <summary>
        /// Method to process report data and return must be overridden by implementing report processor classes, will set the QueryResult property.
        /// </summary>
        public abstract void ProcessReport();

        /// <summary>
        /// Gets the item ids from the report args.
        /// </summary>
        /// <returns>The item ids.</returns>
        protected virtual List<Guid> GetItemIds()
        {
            // For most reports, we want to filter the page events of interest by their item ids.
            List<Guid> itemIds = new List<Guid>();
            // Without the key all events pass the filter in GetPageEvents, since an empty list
            // means no filtering.
            if (((IDictionary<string, object>)this.Args.ReportParameters.AdditionalParameters).Keys.Contains("ItemIds"))
            {
                // Each part must be a GUID; an empty part, e.g. from a trailing pipe, makes
                // Guid.Parse throw.
                foreach (string itemId in (((IDictionary<string, object>)this.Args.ReportParameters.AdditionalParameters)["ItemIds"] as string).Split('|'))
                {
                    itemIds.Add(Guid.Parse(itemId.Trim()));
                }
            }

            // Empty when the parameter is absent.
            return itemIds;
        }

        /// <summary>
        /// Sets the item ids in the report args.
        /// </summary>
        /// <param name="itemIdList">The item id list to add.</param>
        protected virtual void SetItemIds(List<string> itemIdList)
        {
            ((IDictionary<string, object>)this.Args.ReportParameters.AdditionalParameters)["ItemIds"] = string.Join("|", itemIdList);
        }

        /// <summary>
        /// Gets the custom value keys from the report args.
        /// </summary>
        /// <returns>The custom value keys.</returns>
        protected virtual List<string> GetCustomValueKeys()
        {
            // For most reports, we want to filter the page events of interest by their custom value keys.
            List<string> customValueKeys = new List<string>();
            // Parts are trimmed but empty parts are kept.
            if (((IDictionary<string, object>)this.Args.ReportParameters.AdditionalParameters).Keys.Contains("CustomValueKeys"))
            {
                foreach (string customValueKey in (((IDictionary<string, object>)this.Args.ReportParameters.AdditionalParameters)["CustomValueKeys"] as string).Split('|'))
                {
                    customValueKeys.Add(customValueKey.Trim());
                }
            }

            return customValueKeys;
        }

        /// <summary>
        /// Gets the data suitable for a database column, that is, null is replaced with DBNull.Value.
        /// </summary>
        /// <typeparam name="T">The type of the data.</typeparam>
        /// <param name="data">The data.</param>
        /// <returns>The data for the column.</returns>
        protected virtual object GetDataForDbColumn<T>(T data)
        {
            // For value types the test is always false, so only null references become DBNull.
            if (data == null)
            {
                return DBNull.Value;
            }

            return data;
        }
    }
}
