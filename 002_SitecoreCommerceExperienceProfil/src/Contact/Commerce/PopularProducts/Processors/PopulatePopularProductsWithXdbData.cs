namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.PopularProducts.Processors
{
  using Newtonsoft.Json;
  using Sitecore.Cintel.Commons;
  using Sitecore.Cintel.Reporting;
  using Sitecore.Cintel.Reporting.Processors;
  using Sitecore.Commerce.AnalyticsData;
  using Sitecore.Commerce.ExperienceProfile.Common;
  using Sitecore.Data;
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;

  [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Xdb", Justification = "That is how it is spelt.")]
  public abstract class PopulatePopularProductsWithXdbData : ConnectClientReportProcessorBase
  {
    protected abstract ID GetPageEvent();

    protected abstract BaseAnalyticsData DeserializeCustomValues(Dictionary<string, object> customValues);

    protected abstract void PopulateRow(BaseAnalyticsData baseAnalyticsData, DataRow sourceRow, DataRow targetRow);

    public override void Process(ReportProcessorArgs args)
    {
      // The ID is turned into a Guid once, so it can be compared with the Guid column of every
      // query row.
      var pageEventGuid = this.GetPageEvent().ToGuid();

      bool noDataAdded = false;
      var reportTable = args.QueryResult;
      var tableForView = args.ResultTableForView;

      foreach (DataRow sourceRow in reportTable.AsEnumerable())
      {
        // Rows without a definition ID read as Guid.Empty, so they are skipped like rows for other
        // events.
        if (sourceRow.Field<Guid?>("Pages_PageEvents_PageEventDefinitionId").GetValueOrDefault() != pageEventGuid)
        {
          continue;
        }

        // Check if we don't find any custom values, which can happen if the cart line removal OR visited product detail page OR order complete event failed
        if (string.IsNullOrEmpty(sourceRow["Pages_PageEvents_CustomValues"] as string))
        {
          // The notification is logged at most once per run, however many rows have no custom
          // values.
          if (!noDataAdded)
          {
            noDataAdded = true;
            ReportProcessorBase.LogNotificationForView(args.ReportParameters.ViewName, new NotificationMessage { Id = 13, MessageType = NotificationTypes.Information, Text = "No event data for cart removal!" });
          }
        }
        else
        {
          // DeserializeObject works, as custom values is json
          var customValues = JsonConvert.DeserializeObject<Dictionary<string, object>>(sourceRow["Pages_PageEvents_CustomValues"] as string);
          // The subclass builds its own analytics data type, which its PopulateRow then asserts
          // on.
          BaseAnalyticsData baseAnalyticsData = this.DeserializeCustomValues(customValues);

          this.PopulateTable(baseAnalyticsData, sourceRow, tableForView);
        }
      }

      // After looping through the query results from report server, which are filled into the result table for the view
      // update the args ResultSet to get all the rows we filled from XDB
      args.ResultSet.Data.Dataset[args.ReportParameters.ViewName] = tableForView;
    }

    /// <summary>
    /// Virtual, so a subclass can skip or change how rows are added while PopulateRow still fills
    /// each one.
    /// </summary>
    protected virtual void PopulateTable(BaseAnalyticsData baseAnalyticsData, DataRow sourceRow, DataTable reportTable)
    {
      // now that we have the custom event values, create and populate the data we want in the report table
      var targetRow = reportTable.NewRow();
      this.PopulateRow(baseAnalyticsData, sourceRow, targetRow);
      reportTable.Rows.Add(targetRow);
    }
  }
}
