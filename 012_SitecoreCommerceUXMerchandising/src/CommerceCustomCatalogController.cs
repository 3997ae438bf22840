/*
 * Serves the Merchandising Manager's custom catalog screens, where a custom catalog is a Commerce
 * Server virtual catalog whose rules pick and reprice products from base catalogs. Each action
 * takes a Sitecore content item ID, reads that item's CatalogName field and loads the catalog
 * through ICatalogRepository. Only a VirtualCatalog result is used. Rules come from the browser as
 * '|'-separated JSON objects, which DeserializeRules turns into CustomCatalogRule instances.
 * Update runs the base item update first, then applies adds, removes and edits in memory and saves
 * them with one catalog Save. ValidatePendingRules checks proposed rules against the stored rules
 * before they are submitted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using CommerceServer.Core.Catalog;
using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Commerce.Connect.CommerceServer.Catalog;
using Sitecore.Commerce.UX.Merchandising.Models;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Globalization;

namespace Sitecore.Commerce.UX.Merchandising
{
    /// <summary>
    /// The Commerce Server catalog controller.
    /// </summary>
    public class CommerceCustomCatalogController : CommerceCatalogBaseController
    {
        /// <summary>
        /// Gets the rule items.
        /// </summary>
        /// <returns>The rule items response.</returns>
        public JsonResult GetRuleItems()
        {
            // For this query, we aren't using the ID, but we are looking
            // for items of a specific template, so we apply the filter
            // for the target template we desire.
            var items = Sitecore.Context.Database.SelectItems("/sitecore/client/Applications/MerchandisingManager/CustomCatalog/PageSettings/Rules/*[@@templatename=\"Text\"]");
            
            // The projection is lazy, so ToArray and Count each enumerate it. The count sent back
            // always equals the array length.
            var response = items.Select(item => this.CreateResponseItemFromRule(item));

            // Create the query response
            var queryResponse = new QueryResponse(response.ToArray(), response.Count());

            // Return the results in the JSON wrapper
            return this.Json(queryResponse);
        }
        /// <summary>
        /// The Rules action method.
        /// </summary>
        /// <param name="id">The custom catalog id.</param>
        /// <returns>A JSON result.</returns>
        public JsonResult Rules(string id)
        {
            // If the content item or the virtual catalog is not found, the list stays empty and
            // the response is an empty array with count 0, not an error.
            var items = new List<Dictionary<string, object>>();
            // The id names a Sitecore content item; its CatalogName field holds the Commerce
            // Server catalog name.
            var customCatalogItem = Sitecore.Context.ContentDatabase.GetItem(ID.Parse(id));
            if (customCatalogItem != null)
            {
                var rep = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
                // The 'as' cast yields null for a catalog that is not virtual, so such a catalog
                // also gives an empty list.
                var catalog = rep.GetCatalog(customCatalogItem["CatalogName"]) as VirtualCatalog;
                if (catalog != null)
                {
                    var virtualCatalogRules = catalog.VirtualCatalogRules;

                    foreach (VirtualCatalogRule virtualCatalogRule in virtualCatalogRules)
                    {
                        // Virtual catalog (inclusion/exclusion) rules are added before pricing
                        // rules, and this order fixes the itemId values assigned below.
                        items.Add(new CustomCatalogRule(virtualCatalogRule).GetItem());
                    }

                    var priceRules = catalog.PriceRules;
                    foreach (PricingRule priceRule in priceRules)
                    {
                        items.Add(new CustomCatalogRule(priceRule).GetItem());
                    }

                    // itemId is the rule's position in the combined list. For example, two virtual
                    // rules and one price rule get ids 0, 1 and 2, with the price rule at 2.
                    for (int i = 0; i < items.Count; i++)
                    {
                        items[i]["itemId"] = i;
                        // The cast requires GetItem to store a string under ProgrammaticRuleType.
                        // Any value other than Inclusion or Exclusion falls through to the pricing
                        // icon.
                        var ruleType = (string)items[i]["ProgrammaticRuleType"];
                        if (ruleType == "Inclusion")
                        {
                            items[i]["toolsIcon"] = "/sitecore/shell/client/Applications/MerchandisingManager/Assets/Icons/98x98/inclusionRule.png";
                        }
                        else if (ruleType == "Exclusion")
                        {
                            items[i]["toolsIcon"] = "/sitecore/shell/client/Applications/MerchandisingManager/Assets/Icons/98x98/exclusionRule.png";
                        }
                        else
                        {
                            items[i]["toolsIcon"] = "/sitecore/shell/client/Applications/MerchandisingManager/Assets/Icons/98x98/pricingRule.png";
                        }
                    }

                }
            }

            var response = new QueryResponse(items.ToArray(), null, items.Count);

            return this.Json(response);
        }
        /// <summary>
        /// Updates a catalog item based on the given form collection.
        /// </summary>
        /// <param name="collection">The form collection.</param>
        /// <returns>The JSON result.</returns>
        public override JsonResult Update(FormCollection collection)
        {
            // The base update runs first, so the item's own fields are saved before any rule is
            // touched. Its result is returned unchanged unless the catalog save throws.
            var result = base.Update(collection);
            var itemId = collection["itemId"];

            var customCatalogItem = Sitecore.Context.ContentDatabase.GetItem(ID.Parse(itemId));
            if (customCatalogItem != null)
            {
                var rep = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
                var catalog = rep.GetCatalog(customCatalogItem["CatalogName"]) as VirtualCatalog;
                if (catalog != null)
                {
                    // rulesToAddAndDelete carries both additions and removals, each tagged by its
                    // PendingOperation. rulesToEdit carries only price edits.
                    var rulesToAdd = collection["rulesToAddAndDelete"];
                    var rulesToModify = collection["rulesToEdit"];

                    if (!string.IsNullOrWhiteSpace(rulesToAdd))
                    {
                        var customCatalogRules = this.DeserializeRules(rulesToAdd);
                        // These queries are lazy and are enumerated again by the logging and by
                        // AddRules/DeleteRules. Rules whose PendingOperation is neither Add nor
                        // Remove are ignored.
                        var rulesToAddCollection = customCatalogRules.Where(i => i.PendingOperation.Equals("Add"));
                        var rulesToDeleteCollection = customCatalogRules.Where(i => i.PendingOperation.Equals("Remove"));
                        CommerceLog.Current.Info(string.Format(CultureInfo.InvariantCulture, "RulesToAdd Count: {0}", rulesToAddCollection.Count()), this);
                        CommerceLog.Current.Info(string.Format(CultureInfo.InvariantCulture, "RulesToDelete Count: {0}", rulesToDeleteCollection.Count()), this);
                        // Adds are applied before deletes, and both change only the in-memory
                        // catalog object. Nothing is persisted until Save below.
                        this.AddRules(catalog, rulesToAddCollection);
                        this.DeleteRules(catalog, rulesToDeleteCollection);
                    }

                    if (!string.IsNullOrWhiteSpace(rulesToModify))
                    {
                        var rulesToEditCollection = this.DeserializeRules(rulesToModify);
                        CommerceLog.Current.Info(string.Format(CultureInfo.InvariantCulture, "RulesToEdit Count: {0}", rulesToEditCollection.Count), this);
                        // Edits run after adds and deletes, so an edit can match a price rule
                        // added earlier in the same request.
                        this.EditRules(catalog, rulesToEditCollection);
                    }
                    
                    // Commit changes to database
                    try
                    {
                        CommerceLog.Current.Info(string.Format(CultureInfo.InvariantCulture, "Virtual Catalog Rules Count before save: {0}", catalog.VirtualCatalogRules.Count), this);
                        CommerceLog.Current.Info(string.Format(CultureInfo.InvariantCulture, "Virtual Catalog Pricing Rules Count before save: {0}", catalog.PriceRules.Count), this);
                        // One Save persists every add, delete and edit together.
                        catalog.Save();
                    }
                    catch (Exception e)
                    {
                        // The base result's payload is reused and marked failed with the exception
                        // message, so the client sees the item update and the rule failure in one
                        // response. This requires the base result's Data to be an
                        // UpdateActionResult.
                        var updateActionResult = result.Data as UpdateActionResult;
                        updateActionResult.Status = "failed";
                        updateActionResult.Errors.Add(new ValidationError { ErrorMessage = e.Message });
                        return this.Json(updateActionResult);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Validates that changing rules (adding, deleting) won't violate the group expression.
        /// </summary>
        /// <param name="collection">The HTTP post values from the browser</param>
        /// <returns>The result of the validation</returns>
        public JsonResult ValidatePendingRules(FormCollection collection)
        {
            // Each pending rule is checked on its own against the stored catalog rules, not
            // against the other pending rules.
            var pendingRules = DeserializeRules(collection["rulesToValidate"]);
            var itemId = collection["itemId"];

            var customCatalogItem = Sitecore.Context.ContentDatabase.GetItem(ID.Parse(itemId));
            var rep = CommerceTypeLoader.CreateInstance<ICatalogRepository>();
            var catalog = rep.GetCatalog(customCatalogItem["CatalogName"]) as VirtualCatalog;

            // i is the zero-based position of each pending rule, so the failure response lists
            // which lines conflict. For example, conflicts in the first and third rules give lines
            // [0, 2].
            int i = 0;
            var list = new List<int>();
            foreach (var item in pendingRules)
            {
                if (this.ConflictingRuleExists(catalog, item))
                {
                    list.Add(i);
                }

                i++;
            }

            if (list.Count > 0)
            {
                return this.Json(new { result = "failure", lines = list });
            }

            return this.Json(new { result = "success" });
        }

        /// <summary>
        /// Creates the response item from rule.
        /// </summary>
        /// <param name="item">The rule item.</param>
        /// <returns>The response item.</returns>
        private Dictionary<string, object> CreateResponseItemFromRule(Item item)
        {
            // The item name becomes the Key and the item's Text field becomes the Phrase.
            return new Dictionary<string, object> { { "Key", item.Name }, { "Phrase", item.Fields["Text"].Value } };
        }

        /// <summary>Edits the pricing rules on a catalog.</summary>
        /// <param name="catalog">The catalog.</param>
        /// <param name="items">The items to edit.</param>
        private void EditRules(VirtualCatalog catalog, List<CustomCatalogRule> items)
        {
            foreach (var item in items)
            {
                decimal originalAmount;
                CatalogPricingRuleType originalRuleType;
                // A stored price rule is matched on all its key fields plus its price change and
                // rule type. The original amount must therefore go through the same conversion as
                // when the rule was added. For example, a Discount of 5 is stored as
                // AddFixedAmount -5.
                this.CalculateAmountAndRuleType(item, item.OrgAmount.ToString(), out originalAmount, out originalRuleType);
                var rule = catalog.PriceRules
                    .FirstOrDefault(p =>
                    p.CatalogName.Equals(item.BaseCatalog.ToString())
                    && p.CategoryName.ToString().Equals(item.ProgrammaticCategory.ToString())
                    && p.PriceChange.Equals(originalAmount)
                    && p.ProductId.Equals(item.ProgrammaticProductId.ToString())
                    && p.VariantId.Equals(item.VariantId.ToString())
                    && p.CatalogPricingRuleType.Equals(originalRuleType));

                // An edit that matches no stored price rule is skipped without error.
                if (rule != null)
                {
                    decimal newAmount;
                    CatalogPricingRuleType newRuleType;
                    // Only the price change and rule type are replaced. The catalog, category,
                    // product and variant keys stay as they were.
                    this.CalculateAmountAndRuleType(item, item.Amount.ToString(), out newAmount, out newRuleType);
                    rule.PriceChange = newAmount;
                    rule.CatalogPricingRuleType = newRuleType;
                }
            }
        }

        /// <summary>Deletes virtual catalog rules.</summary>
        /// <param name="catalog">The catalog.</param>
        /// <param name="rulesToDelete">The rules to delete.</param>
        private void DeleteRules(VirtualCatalog catalog, IEnumerable<CustomCatalogRule> rulesToDelete)
        {
            foreach (var item in rulesToDelete)
            {
                // Pricing rules are removed from the price rules. Every other type, including
                // Inclusion and Exclusion, is removed from the virtual catalog rules by the same
                // four key fields.
                if (item.ProgrammaticRuleType.ToString().Equals("Pricing"))
                {
                    catalog.RemovePriceRule(item.BaseCatalog.ToString(), item.ProgrammaticCategory.ToString(), item.ProgrammaticProductId.ToString(), item.VariantId.ToString());
                }
                else
                {
                    catalog.RemoveVirtualCatalogRule(item.BaseCatalog.ToString(), item.ProgrammaticCategory.ToString(), item.ProgrammaticProductId.ToString(), item.VariantId.ToString());
                }
            }
        }

        /// <summary>Adds virtual catalog rules.</summary>
        /// <param name="catalog">The catalog.</param>
        /// <param name="rulesToAdd">The rules to add.</param>
        private void AddRules(VirtualCatalog catalog, IEnumerable<CustomCatalogRule> rulesToAdd)
        {
            CommerceLog.Current.Info(string.Format(CultureInfo.InvariantCulture, "Entering AddRules.  Current Catalog Rules Count: {0}", catalog.VirtualCatalogRules.Count), this);
            CommerceLog.Current.Info(string.Format(CultureInfo.InvariantCulture, "Entering AddRules.  Current Catalog Pricing Rules Count: {0}", catalog.PriceRules.Count), this);

            foreach (var item in rulesToAdd)
            {
                // Inclusion passes false as the final flag and Exclusion passes true, which marks
                // the rule as an exclusion. Rule types other than the three handled here are
                // ignored.
                if (item.ProgrammaticRuleType.Equals("Inclusion"))
                {
                    CommerceLog.Current.Info(string.Format(CultureInfo.InvariantCulture, "Adding inclusion rule.  Base Catalog: {0}, Category ID: {1}, Product ID: {2}, Variant ID: {3}", item.BaseCatalog.ToString(), item.ProgrammaticCategory.ToString(), item.ProgrammaticProductId.ToString(), item.VariantId.ToString()), this);
                    catalog.AddVirtualCatalogRule(item.BaseCatalog.ToString(), item.ProgrammaticCategory.ToString(), item.ProgrammaticProductId.ToString(), item.VariantId.ToString(), false);
                }
                else if (item.ProgrammaticRuleType.Equals("Exclusion"))
                {
                    CommerceLog.Current.Info(string.Format(CultureInfo.InvariantCulture, "Adding exclusion rule.  Base Catalog: {0}, Category ID: {1}, Product ID: {2}, Variant ID: {3}", item.BaseCatalog.ToString(), item.ProgrammaticCategory.ToString(), item.ProgrammaticProductId.ToString(), item.VariantId.ToString()), this);
                    catalog.AddVirtualCatalogRule(item.BaseCatalog.ToString(), item.ProgrammaticCategory.ToString(), item.ProgrammaticProductId.ToString(), item.VariantId.ToString(), true);
                }
                else if (item.ProgrammaticRuleType.Equals("Pricing"))
                {
                    decimal amount;
                    CatalogPricingRuleType ruleType;
                    // A missing amount becomes "0", so a pricing rule posted without an amount is
                    // still added, with a zero change.
                    var amt = item.Amount == null ? "0" : item.Amount.ToString();
                    this.CalculateAmountAndRuleType(item, amt, out amount, out ruleType);
                    CommerceLog.Current.Info(string.Format(CultureInfo.InvariantCulture, "Adding pricing rule.  Base Catalog: {0}, Category ID: {1}, Product ID: {2}, Variant ID: {3}", item.BaseCatalog.ToString(), item.ProgrammaticCategory.ToString(), item.ProgrammaticProductId.ToString(), item.VariantId.ToString()), this);
                    catalog.AddPriceRule(item.BaseCatalog.ToString(), item.ProgrammaticCategory.ToString(), item.ProgrammaticProductId.ToString(), item.VariantId.ToString(), ruleType, amount);
                }
            }
        }

        /// <summary>
        /// Calculates the amount and rule type.
        /// </summary>
        /// <param name="item">The custom catalog item.</param>
        /// <param name="itemAmount">The item amount.</param>
        /// <param name="amount">The amount.</param>
        /// <param name="ruleType">Type of the rule.</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.Decimal.TryParse(System.String,System.Decimal@)", Justification = "The default value is fine")]
        private void CalculateAmountAndRuleType(CustomCatalogRule item, string itemAmount, out decimal amount, out CatalogPricingRuleType ruleType)
        {
            decimal parsedAmount;
            // If parsing fails, the amount stays 0. The overload without a format provider parses
            // with the current culture.
            decimal.TryParse(itemAmount, out parsedAmount);
            // The discount options are stored as negated changes. For example, Discount with 5
            // gives AddFixedAmount -5, and Discount Percentage with 10 gives PercentageMultiplier
            // -10. Any unrecognised name becomes ForceAmount with the amount unchanged.
            if (item.ProgrammaticPricingRule.ToString().Equals("Discount"))
            {
                ruleType = CatalogPricingRuleType.AddFixedAmount;
                amount = decimal.Negate(parsedAmount);
            }
            else if (item.ProgrammaticPricingRule.ToString().Equals("Discount Percentage"))
            {
                ruleType = CatalogPricingRuleType.PercentageMultiplier;
                amount = decimal.Negate(parsedAmount);
            }
            else if (item.ProgrammaticPricingRule.ToString().Equals("AddFixedAmount"))
            {
                ruleType = CatalogPricingRuleType.AddFixedAmount;
                amount = parsedAmount;
            }
            else if (item.ProgrammaticPricingRule.ToString().Equals("NoPriceChange"))
            {
                ruleType = CatalogPricingRuleType.NoPriceChange;
                amount = parsedAmount;
            }
            else if (item.ProgrammaticPricingRule.ToString().Equals("PercentageMultiplier"))
            {
                ruleType = CatalogPricingRuleType.PercentageMultiplier;
                amount = parsedAmount;
            }
            else
            {
                ruleType = CatalogPricingRuleType.ForceAmount;
                amount = parsedAmount;
            }
        }

        /// <summary>
        /// Deserializes the given rules string.
        /// </summary>
        /// <param name="rulesToEdit">The serialized list of custom catalog rules.</param>
        /// <returns>The deserialized pricer rule collection.</returns>
        private List<CustomCatalogRule> DeserializeRules(string rulesToEdit)
        {
            // The split happens before JSON parsing, so a '|' inside any rule value would break
            // that rule into invalid pieces.
            var rulesArray = rulesToEdit.Split('|');
            var serializer = new JavaScriptSerializer();
            var customCatalogRules = new List<CustomCatalogRule>();
            foreach (var rule in rulesArray)
            {
                customCatalogRules.Add(serializer.Deserialize<CustomCatalogRule>(rule));
            }

            return customCatalogRules;
        }

        /// <summary>Determines whether the [conflicting rule exists] [the specified catalog].</summary>
        /// <param name="catalog">The catalog.</param>
        /// <param name="rule">The rule.</param>
        /// <returns>Whether a conflicting rule exists.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        private bool ConflictingRuleExists(VirtualCatalog catalog, CustomCatalogRule rule)
        {
            // Assert throws when either argument is null, so a missing catalog fails here rather
            // than inside the counting below.
            Assert.IsNotNull(catalog, "catalog");
            Assert.IsNotNull(rule, "rule");

            int ruleCount = 0;
            // The casts require these rule properties to hold strings. The four key fields
            // identify the same base catalog, category, product and variant across both rule
            // lists.
            var ruleType = (string)rule.ProgrammaticRuleType;
            var baseCatalog = (string)rule.BaseCatalog;
            var categoryName = (string)rule.ProgrammaticCategory;
            var productId = (string)rule.ProgrammaticProductId;
            var variantId = (string)rule.VariantId;

            // A pricing rule conflicts with any exclusion rule or any existing price rule on the
            // same key.
            if (ruleType == "Pricing")
            {
                int count = 0;

                int virtualCatalogRules = catalog.VirtualCatalogRules.Count(r => r.CatalogName == baseCatalog && r.CategoryName == categoryName && r.ProductId == productId && r.IsExclusionRule && r.VariantId == variantId);
                count = catalog.PriceRules.Count(r => r.CatalogName == baseCatalog && r.CategoryName == categoryName && r.ProductId == productId && r.VariantId == variantId);

                ruleCount = virtualCatalogRules + count;
            }
            else if (ruleType == "Exclusion")
            {
                int count = 0;
                int virtualCatalogRules = catalog.VirtualCatalogRules.Count(r => r.CatalogName == baseCatalog && r.CategoryName == categoryName && r.ProductId == productId && r.VariantId == variantId);
                count = catalog.PriceRules.Count(r => r.CatalogName == baseCatalog && r.CategoryName == categoryName && r.ProductId == productId && r.VariantId == variantId);

                ruleCount = virtualCatalogRules + count;
            }
            else
            {
                // Inclusion and any other type conflict only with virtual catalog rules on the
                // same key. Price rules are not counted here.
                ruleCount = catalog.VirtualCatalogRules.Count(r => r.CatalogName == baseCatalog && r.CategoryName == categoryName && r.ProductId == productId && r.VariantId == variantId);
            }

            // For example, a pending Pricing rule whose key has one stored inclusion rule and no
            // price rules counts 0 and passes. Had that stored rule been an exclusion, it would
            // count 1 and conflict.
            return ruleCount > 0;
        }
    }
}
