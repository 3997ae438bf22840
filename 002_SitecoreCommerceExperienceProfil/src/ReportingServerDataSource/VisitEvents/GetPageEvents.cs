/*
 * Builds a report table of one contact's page events. ProcessReport loads the contact's
 * interactions, walks every visit, page and page event, keeps the events whose definition id is in
 * the "ItemIds" report parameter, and passes each one to ProcessPageEvent, which adds one row
 * filled by BuildRow. The schema must be built before any row is made, and EndProcessPageEvents
 * runs once after the walk, so subclasses can gather events and add grouped rows at the end. The
 * finished table is stored in Args.QueryResult for the rest of the report pipeline.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Newtonsoft.Json;
using Sitecore.Analytics.Data.DataAccess;
using Sitecore.Analytics.DataAccess;
using Sitecore.Analytics.Model;

namespace Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource.VisitEvents
{
    /// <summary>
    /// A processor for evaluating visitor page events.
    /// </summary>
    public class GetPageEvents : ConnectReportServerProcessorBase
    {
        /// <summary>
        /// Processes report query.
        /// </summary>
        [SuppressMessage("Microsoft.Globalization", "CA1306:SetLocaleForDataTypes", Justification = "It's actually being set in another method.")]
        public override void ProcessReport()
        {
            // Parsed from the pipe-delimited "ItemIds" additional parameter; the list is empty
            // when the key is absent. A subclass can call SetItemIds before this base method to
            // fix the filter, as GetPopularProductsByAdditions does.
            List<Guid> pageEventList = this.GetItemIds();

            // From base data
            InteractionLoadOptions interactionLoadOptions = new InteractionLoadOptions(this.Args.ReportParameters.ContactId, 0, 10000);
            // Loads the visits through the configured analytics data adapter, using the contact id
            // from the report parameters.
            var visits = DataAdapterManager.Provider.LoadInteractions<VisitData>(interactionLoadOptions);

            System.Data.DataTable pageEvents = new System.Data.DataTable();
            // Must run before NewRow is called, because rows take their columns from the table.
            // Subclasses extend it by calling the base method and then adding their own columns.
            this.BuildTableSchema(pageEvents);

            foreach (VisitData visit in visits)
            {
                // Visits or pages without page data are skipped instead of failing the whole
                // report.
                if (visit.Pages != null)
                {
                    foreach (PageData page in visit.Pages)
                    {
                        if (page.PageEvents != null)
                        {
                            // An empty id list lets every event through; otherwise only listed
                            // definitions pass. For example, ItemIds "A|B" keeps events whose
                            // PageEventDefinitionId is A or B and drops all others.
                            foreach (PageEventData p in page.PageEvents.Where(p => pageEventList.Count == 0 || pageEventList.Contains(p.PageEventDefinitionId)))
                            {
                                // Virtual: the base version adds one row per event, while an
                                // override may collect the event and add nothing yet.
                                this.ProcessPageEvent(pageEvents, visit, page, p);
                            }
                        }
                    }
                }
            }

            // Called after all visits are walked, so an override can aggregate across events. Rows
            // added there are still part of the table assigned next.
            this.EndProcessPageEvents(pageEvents);
            this.Args.QueryResult = pageEvents;
        }

        /// <summary>
        /// Builds the table schema.
        /// </summary>
        /// <param name="pageEvents">The page events table.</param>
        protected virtual void BuildTableSchema(System.Data.DataTable pageEvents)
        {
            // Fixes the table's culture so string comparison and sorting of its rows do not depend
            // on the server's culture.
            pageEvents.Locale = System.Globalization.CultureInfo.InvariantCulture;
            // These names are the keys BuildRow writes to; renaming one here means renaming it
            // there too. "_id" holds the interaction id.
            pageEvents.Columns.Add("_id", typeof(Guid));
            pageEvents.Columns.Add("StartDateTime", typeof(DateTime));
            pageEvents.Columns.Add("EndDateTime", typeof(DateTime));
            pageEvents.Columns.Add("ContactId", typeof(Guid));
            pageEvents.Columns.Add("Value", typeof(int));
            pageEvents.Columns.Add("VisitPageCount", typeof(int));
            pageEvents.Columns.Add("Keywords", typeof(string));
            pageEvents.Columns.Add("ReferringSite", typeof(string));
            pageEvents.Columns.Add("ChannelId", typeof(Guid));
            pageEvents.Columns.Add("TrafficType", typeof(int));
            pageEvents.Columns.Add("CampaignId", typeof(Guid));
            pageEvents.Columns.Add("ContactVisitIndex", typeof(int));
            pageEvents.Columns.Add("GeoData_BusinessName", typeof(string));
            pageEvents.Columns.Add("GeoData_City", typeof(string));
            pageEvents.Columns.Add("GeoData_Region", typeof(string));
            pageEvents.Columns.Add("GeoData_Country", typeof(string));
            pageEvents.Columns.Add("GeoData_PostalCode", typeof(string));
            pageEvents.Columns.Add("Pages_Item__id", typeof(Guid));
            pageEvents.Columns.Add("Pages_Url_Path", typeof(string));
            pageEvents.Columns.Add("Pages_Url_QueryString", typeof(string));
            pageEvents.Columns.Add("Pages_VisitPageIndex", typeof(int));
            pageEvents.Columns.Add("Pages_PageEvents_Name", typeof(string));
            pageEvents.Columns.Add("Pages_PageEvents_PageEventDefinitionId", typeof(Guid));
            pageEvents.Columns.Add("Pages_PageEvents_DateTime", typeof(DateTime));
            pageEvents.Columns.Add("Pages_PageEvents_ItemId", typeof(Guid));
            pageEvents.Columns.Add("Pages_PageEvents_Data", typeof(string));
            pageEvents.Columns.Add("Pages_PageEvents_DataKey", typeof(string));
            pageEvents.Columns.Add("Pages_PageEvents_CustomValues", typeof(string));
        }

        /// <summary>
        /// Process a page event.
        /// </summary>
        /// <param name="pageEventsTable">The page events table to add processed data.</param>
        /// <param name="visitData">The visit data.</param>
        /// <param name="pageData">The page data.</param>
        /// <param name="pageEvent">The page event.</param>
        protected virtual void ProcessPageEvent(System.Data.DataTable pageEventsTable, VisitData visitData, PageData pageData, PageEventData pageEvent)
        {
            // NewRow gives a row with this table's schema, including any subclass columns, with
            // every field unset.
            System.Data.DataRow dataRow = pageEventsTable.NewRow();
            // No additional parameters are passed here; subclasses that need extra column data
            // call BuildRow themselves with a ReportColumnDictionary.
            this.BuildRow(dataRow, visitData, pageData, pageEvent);

            pageEventsTable.Rows.Add(dataRow);
        }

        /// <summary>
        /// Ends the page events pocessing. Derived classes can overried this method to process data beyond what is contained in a single call of ProcessPageEvent.
        /// </summary>
        /// <param name="pageEventsTable">The page events table to add processed data.</param>
        protected virtual void EndProcessPageEvents(System.Data.DataTable pageEventsTable)
        {
        }

        /// <summary>
        /// Builds the row.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="visitData">The visit data.</param>
        /// <param name="pageData">The page data.</param>
        /// <param name="pageEvent">The page event.</param>
        /// <param name="additionalParameters">Additional relevant report parameters needed for processing.</param>
        protected virtual void BuildRow(
            System.Data.DataRow row,
            VisitData visitData,
            PageData pageData,
            PageEventData pageEvent,
            ReportColumnDictionary additionalParameters = null)
        {
            // GetDataForDbColumn turns null values into DBNull.Value so the typed columns accept
            // them; non-null values are stored as they are.
            if (visitData != null)
            {
                row["_id"] = this.GetDataForDbColumn(visitData.InteractionId);
                row["StartDateTime"] = this.GetDataForDbColumn(visitData.StartDateTime);
                row["EndDateTime"] = this.GetDataForDbColumn(visitData.EndDateTime);
                row["Value"] = this.GetDataForDbColumn(visitData.Value);
                row["ContactId"] = this.GetDataForDbColumn(visitData.ContactId);
                row["VisitPageCount"] = this.GetDataForDbColumn(visitData.VisitPageCount);
                row["Keywords"] = this.GetDataForDbColumn(visitData.Keywords);
                row["ReferringSite"] = this.GetDataForDbColumn(visitData.ReferringSite);
                row["ChannelId"] = this.GetDataForDbColumn(visitData.ChannelId);
                row["TrafficType"] = this.GetDataForDbColumn(visitData.TrafficType);
                row["ContactVisitIndex"] = this.GetDataForDbColumn(visitData.ContactVisitIndex);
            }

            // CampaignId is nullable; when it has no value the column keeps the row's unset value.
            if (visitData.CampaignId != null)
            {
                row["CampaignId"] = visitData.CampaignId.Value;
            }

            // The geo columns are filled only when geo data exists for the visit.
            if (visitData.GeoData != null)
            {
                row["GeoData_BusinessName"] = this.GetDataForDbColumn(visitData.GeoData.BusinessName);
                row["GeoData_City"] = this.GetDataForDbColumn(visitData.GeoData.City);
                row["GeoData_Region"] = this.GetDataForDbColumn(visitData.GeoData.Region);
                row["GeoData_Country"] = this.GetDataForDbColumn(visitData.GeoData.Country);
                row["GeoData_PostalCode"] = this.GetDataForDbColumn(visitData.GeoData.PostalCode);
            }

            // Writes the page's item id, URL path, query string and position in the visit.
            if (pageData != null)
            {
                row["Pages_Item__id"] = this.GetDataForDbColumn(pageData.Item.Id);
                row["Pages_Url_Path"] = this.GetDataForDbColumn(pageData.Url.Path);
                row["Pages_Url_QueryString"] = this.GetDataForDbColumn(pageData.Url.QueryString);
                row["Pages_VisitPageIndex"] = this.GetDataForDbColumn(pageData.VisitPageIndex);
            }

            if (pageEvent != null)
            {
                row["Pages_PageEvents_Name"] = this.GetDataForDbColumn(pageEvent.Name);
                row["Pages_PageEvents_PageEventDefinitionId"] = this.GetDataForDbColumn(pageEvent.PageEventDefinitionId);
                row["Pages_PageEvents_DateTime"] = this.GetDataForDbColumn(pageEvent.DateTime);
                row["Pages_PageEvents_ItemId"] = this.GetDataForDbColumn(pageEvent.ItemId);
                row["Pages_PageEvents_Data"] = this.GetDataForDbColumn(pageEvent.Data);
                row["Pages_PageEvents_DataKey"] = this.GetDataForDbColumn(pageEvent.DataKey);

                // Custom values are stored as a JSON string, and only when at least one entry
                // exists; an empty or missing collection leaves the column unset.
                if (pageEvent.CustomValues != null
                    && pageEvent.CustomValues.Count > 0)
                {
                    row["Pages_PageEvents_CustomValues"] = JsonConvert.SerializeObject(pageEvent.CustomValues);
                }
            }
        }
    }
}
