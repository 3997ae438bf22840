/*
 * Fills a cart-based report view from a single outcome record for a contact. Process reads the
 * outcome's definition ID and JSON custom values from the only query row and turns them into
 * outcome data via GetOutcomeData. It then resolves the contact's user ID and loads the matching
 * order or cart via GetCart. Both are handed to the abstract PopulateTable, which subclasses
 * implement to write rows into the view table already on args. GetCartAdjustments and
 * PopulateLineAdjustments are helpers that gather cart-level adjustments and, optionally, nested
 * line-level adjustments.
 */
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;

using Newtonsoft.Json;

using Sitecore.Analytics.Data;
using Sitecore.Cintel.Reporting;
using Sitecore.Commerce.Contacts;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.OutcomeData;
using Sitecore.Commerce.Services.Carts;
using Sitecore.Commerce.Services.Orders;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Diagnostics;

namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails.Processors
{
    public abstract class PopulateCartBasedReport : ConnectClientReportProcessorBase
    {
        #region Public Methods and Operators

        /// <summary>
        /// Populates the Data Tables
        /// </summary>
        /// <param name="args">Contains result set information and objects with which to populate the dataset</param>
        public override void Process(ReportProcessorArgs args)
        {
            DataTable queryResults = args.QueryResult;
            DataTable resultTableForView = args.ResultTableForView;
            var contactId = args.ReportParameters.ContactId;

            // Exactly one query row is required; zero rows or several rows fail this assertion
            // before anything is read.
            Assert.IsTrue(queryResults.Rows.Count == 1, "queryResult.Rows.Count == 1");

            DataRow queryResult = queryResults.Rows[0];

            // The cell is cast to a nullable Guid and its Value taken, so an empty DefinitionId
            // cell throws here.
            var definitionId = ((System.Guid?)queryResult["DefinitionId"]).Value;
            string customValuesString = queryResult["CustomValues"] as string;
            var customValues = JsonConvert.DeserializeObject<Dictionary<string, string>>(customValuesString);

            BaseOutcomeData outcomeData = this.GetOutcomeData(args, ID.Parse(definitionId), customValues);

            Sitecore.Analytics.Tracking.Contact contact = Assert.ResultNotNull(Factory.CreateObject("contactRepository", true) as ContactRepositoryBase).LoadContactReadOnly(contactId);
            var visitorId = ((ContactFactory)Factory.CreateObject("contactFactory", true)).GetUserId(contact);

            // The same definition ID drives both GetOutcomeData and GetCart, which keeps the
            // outcome data type in step with the cast inside GetCart.
            Cart order = this.GetCart(args, ID.Parse(definitionId), visitorId, outcomeData);
            // When no order or cart comes back, no rows are added, but the table is still
            // published under the view name below.
            if (order != null)
            {
                this.PopulateTable(outcomeData, order, queryResult, resultTableForView);
            }

            args.ResultSet.Data.Dataset[args.ReportParameters.ViewName] = resultTableForView;
        }

        #endregion

        #region Methods

        protected abstract void PopulateTable(BaseOutcomeData outcomeData, Cart order, DataRow sourceRow, DataTable reportTable);

        protected virtual BaseOutcomeData GetOutcomeData(ReportProcessorArgs args, ID definitionId, Dictionary<string, string> customValues)
        {
            // The product purchase outcome yields submitted-order data; every other definition ID
            // is treated as an abandoned cart.
            if (definitionId == Constants.KnownItemIds.ProductPurchaseOutcome)
            {
                var data = OutcomeDataFactory.Create<SubmittedOrderOutcomeData>();
                data.SetValuesFromOutcomeValues(customValues);
                return data;
            }

            var outcomeData = OutcomeDataFactory.Create<AbandonedCartOutcomeData>();
            outcomeData.SetValuesFromOutcomeValues(customValues);
            return outcomeData;
        }

        protected virtual Cart GetCart(ReportProcessorArgs args, ID definitionId, string userId, BaseOutcomeData outcomeData)
        {
            Cart cart;

            // Submitted orders are fetched through the order service by order ID and shop name.
            // Abandoned carts are loaded through the cart service by shop name and the cart's
            // external ID. Both requests are scoped to the visitor's user ID.
            if (definitionId == Constants.KnownItemIds.ProductPurchaseOutcome)
            {
                var data = (SubmittedOrderOutcomeData)outcomeData;

                var request = new GetVisitorOrderRequest(data.Order.OrderID, userId, data.Order.ShopName);

                // Get Order
                VisitorOrderResult result = new OrderServiceProvider().GetVisitorOrder(request);
                cart = result.Order;
            }
            else
            {
                var data = (AbandonedCartOutcomeData)outcomeData;

                var request = new LoadCartRequest(data.ShopName, data.Cart.ExternalId, userId);

                // Load Cart
                var result = new CartServiceProvider().LoadCart(request);

                cart = result.Cart;
            }

            return cart;
        }

        protected virtual List<CartAdjustment> GetCartAdjustments(Cart cart)
        {
            var ret = new List<CartAdjustment>();
            
            // Cart-level adjustments always come first in the list; line adjustments are appended
            // after them only when the current report context asks for them.
            ret.AddRange(cart.Adjustments);

            if (CommerceReportContext.Current.IncludeCartLineAdjustments)
            {
                this.PopulateLineAdjustments(cart.Lines, ret);
            }

            return ret;
        }

        /// <summary>
        /// Walks the lines depth first, appending each line's adjustments before recursing into its
        /// sub-lines. For example, line A with sub-line B yields A's adjustments, then B's, then
        /// those of the next top-level line. Null or empty adjustment and sub-line collections are
        /// skipped.
        /// </summary>
        protected virtual void PopulateLineAdjustments(System.Collections.ObjectModel.ReadOnlyCollection<CartLine> cartLineList, List<CartAdjustment> adjustmentList)
        {
            foreach (var cartLine in cartLineList)
            {
                if (cartLine.Adjustments != null && cartLine.Adjustments.Count > 0)
                {
                    adjustmentList.AddRange(cartLine.Adjustments);
                }

                if (cartLine.SubLines != null && cartLine.SubLines.Count > 0)
                {
                    this.PopulateLineAdjustments(cartLine.SubLines, adjustmentList);
                }
            }
        }

        #endregion
    }
}
