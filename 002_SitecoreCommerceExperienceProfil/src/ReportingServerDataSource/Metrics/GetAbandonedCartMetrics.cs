/*
 * Rolls a contact's abandoned-cart outcomes into one summary row: the number of carts, the total
 * product quantity, the distinct product ids, the first and last cart dates, a JSON list of cart
 * totals and an average time figure. ProcessReport narrows the GetOutcomes pipeline to the
 * abandoned-cart outcome definition, and the base then calls ProcessOutcome once for each selected
 * outcome. ProcessOutcome writes no rows. It only updates the running totals and lists held on
 * this instance. EndProcessOutcomes then writes a single row from them through BuildRow. The
 * constructor is the only place the totals are zeroed, so they keep adding up across every
 * ProcessReport call on the same instance.
 */
#region
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Sitecore.Analytics.Outcome.Model;
using Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource.Outcomes;
using Sitecore.Commerce.OutcomeData;
#endregion

namespace Sitecore.Commerce.ExperienceProfile.ReportingServerDataSource.Metrics
{
    public class GetAbandonedCartMetrics : GetOutcomes
    {
        /// <summary>
        /// Holds every outcome passed in, whether or not it has a cart. Its count is the divisor of
        /// the frequency figure and decides whether any row is written.
        /// </summary>
        private readonly List<ContactOutcome> _outcomeList = new List<ContactOutcome>();

        /// <summary>
        /// Product ids are compared case-insensitively, and the first spelling seen is the one
        /// kept.
        /// </summary>
        private readonly List<string> _uniqueProductIdList = new List<string>();

        private readonly List<ExperienceProfile.Common.Models.AmountData> _cartTotalAmountList = new List<ExperienceProfile.Common.Models.AmountData>();

        public GetAbandonedCartMetrics()
        {
            TotalNumberOfCarts = 0;
            TotalNumberOfProducts = 0;
        }

        public int TotalNumberOfCarts { get; set; }
        public uint TotalNumberOfProducts { get; set; }
        public DateTime? DateOfFirstCart { get; set; }
        public DateTime? DateOfLastCart { get; set; }
        public List<ContactOutcome> OutcomeList => _outcomeList;
        public List<string> UniqueProductIds => _uniqueProductIdList;
        public List<ExperienceProfile.Common.Models.AmountData> CartTotalAmountList => _cartTotalAmountList;

        public override void ProcessReport()
        {
            // The id list is supplied before base.ProcessReport runs, because that method builds
            // its outcome-definition filter from GetItemIds at its start.
            SetItemIds(new List<string>
            {
                Constants.KnownItemIds.AbandonedCartOutcome.ToString()
            });

            base.ProcessReport();
        }

        protected override void ProcessOutcome(DataTable pageEventsTable, ContactOutcome outcome)
        {
            // Only the configured keys are copied. A key listed twice in CustomValueKeyList would
            // make Dictionary.Add throw.
            var localValues = new Dictionary<string, string>();
            foreach (var customValueKey in CustomValueKeyList)
            {
                if (outcome.CustomValues.ContainsKey(customValueKey))
                {
                    localValues.Add(customValueKey, outcome.CustomValues[customValueKey]);
                }
            }

            var abandonedCartOutcomeData = OutcomeDataFactory.Create<AbandonedCartOutcomeData>();
            abandonedCartOutcomeData.SetValuesFromOutcomeValues(localValues);

            // An outcome that yields no cart adds nothing to the counters, but it is still
            // appended to OutcomeList below.
            if (abandonedCartOutcomeData.Cart != null)
            {
                TotalNumberOfCarts += 1;

                if (abandonedCartOutcomeData.Cart.Total != null)
                {
                    CartTotalAmountList.Add(new ExperienceProfile.Common.Models.AmountData(abandonedCartOutcomeData.Cart.Total, outcome.DateTime));
                }

                foreach (var cartLine in abandonedCartOutcomeData.Cart.Lines)
                {
                    if (cartLine.Product != null)
                    {
                        // For example, ids "A1" and then "a1" leave one entry, "A1".
                        if (!UniqueProductIds.Contains(cartLine.Product.ProductId, StringComparer.OrdinalIgnoreCase))
                        {
                            UniqueProductIds.Add(cartLine.Product.ProductId);
                        }
                    }

                    // Quantity is added for every line, including lines whose Product is null and
                    // so contribute no id.
                    TotalNumberOfProducts += cartLine.Quantity;
                }

                // These are nullable comparisons: the first cart sets both dates, and after that
                // only a strictly earlier or later time moves them.
                if (!DateOfFirstCart.HasValue || outcome.DateTime < DateOfFirstCart)
                {
                    DateOfFirstCart = outcome.DateTime;
                }

                if (!DateOfLastCart.HasValue || outcome.DateTime > DateOfLastCart)
                {
                    DateOfLastCart = outcome.DateTime;
                }
            }

            OutcomeList.Add(outcome);
        }

        protected override void EndProcessOutcomes(DataTable pageEventsTable)
        {
            // No row is written when nothing was processed, so BuildRow never divides by a zero
            // count.
            if (OutcomeList.Count > 0)
            {
                var row = pageEventsTable.NewRow();

                // The outcome argument is null because the row summarises all outcomes and this
                // BuildRow does not read it.
                BuildRow(row, null);

                pageEventsTable.Rows.Add(row);
            }
        }

        protected override void BuildTableSchema(DataTable pageEvents)
        {
            // This replaces the base column set, because the base is not called. The table holds
            // only these summary columns.
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.TotalAmountDataList, typeof(string));
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.TotalNumberOfCarts, typeof(int));
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.TotalNumberOfProducts, typeof(uint));
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.TotalNumberOfUniqueProducts, typeof(int));
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.DateOfFirstCart, typeof(DateTime));
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.DateOfLastCart, typeof(DateTime));
            pageEvents.Columns.Add(ReportConstants.ReportServerColumns.FrequencyOfTransactions, typeof(double));
        }

        protected override void BuildRow(DataRow row, ContactOutcome contactOutcome)
        {
            row[ReportConstants.ReportServerColumns.TotalAmountDataList] = JsonConvert.SerializeObject(CartTotalAmountList);
            row[ReportConstants.ReportServerColumns.TotalNumberOfCarts] = TotalNumberOfCarts;
            row[ReportConstants.ReportServerColumns.TotalNumberOfProducts] = TotalNumberOfProducts;
            // A null DateTime? is stored as DBNull here, so with no carts these cells are empty.
            row[ReportConstants.ReportServerColumns.DateOfFirstCart] = (object)DateOfFirstCart ?? DBNull.Value;
            row[ReportConstants.ReportServerColumns.DateOfLastCart] = (object)DateOfLastCart ?? DBNull.Value;
            row[ReportConstants.ReportServerColumns.TotalNumberOfUniqueProducts] = UniqueProductIds.Count;

            // After sorting by time, the sum of consecutive gaps equals last minus first. Example:
            // outcomes at 0 s, 100 s and 400 s give 100 + 300 = 400 s, and 400 / 3 ≈ 133.3 is
            // stored.
            var totalTimeBetweenEvents = new TimeSpan(0);
            ContactOutcome previousOutcome = null;
            foreach (var outcome in OutcomeList.OrderBy(k => k.DateTime))
            {
                if (previousOutcome != null)
                {
                    totalTimeBetweenEvents = totalTimeBetweenEvents + (outcome.DateTime - previousOutcome.DateTime);
                }

                previousOutcome = outcome;
            }
            row[ReportConstants.ReportServerColumns.FrequencyOfTransactions] = totalTimeBetweenEvents.TotalSeconds / OutcomeList.Count;
        }
    }
}
