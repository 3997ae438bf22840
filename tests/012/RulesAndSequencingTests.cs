/*
 * Tests the custom catalog rule and sequencing endpoints as a signed-in merchandiser, changing
 * data that stays on the catalog server. Rule builds one rule as a JSON string, and several are
 * joined with "|" into a single form value for Update or ValidatePendingRules. The first test adds
 * rules, edits one and removes the ones it added, which brings the SummerSale rule count back to
 * two. The ranking test saves new ranks and leaves them in place. Validation expects the Pricing
 * rule on TENT-4P that the first test's edit still leaves in place.
 */
using System.Linq;
using Xunit;

namespace Tests.Merchandising
{
    /// <summary>
    /// 012.9 custom catalog rules and 012.10 sequencing, on the catalog server's custom catalog and ranks.
    /// </summary>
    [Collection("Merchandising jobs")]
    public class RulesAndSequencingTests
    {
        private const string SummerSale = "{C6B9236F-F0B7-4A98-AC0E-86235A6FA3DE}";

        private const string Tents = "{09A53AF4-A984-428A-9CAD-492D0245A7E8}";

        private const string TwoPersonTent = "{3A7DEE59-7857-4495-AAC6-EB609C4CC83C}";

        private readonly MerchandisingSite site;

        public RulesAndSequencingTests(MerchandisingSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Builds the rule by plain concatenation, so values must not contain quotes or
        /// backslashes. Extra is pasted after VariantID and must start with a comma. For example,
        /// Rule("Exclusion","Winter","Skis","") gives
        /// {"ProgrammaticRuleType":"Exclusion","BaseCatalog":"Winter","ProgrammaticCategory":"Skis","ProgrammaticProductId":"","VariantID":""}.
        /// </summary>
        private static string Rule(string type, string catalog, string category, string product, string extra = "")
        {
            return "{\"ProgrammaticRuleType\":\"" + type + "\",\"BaseCatalog\":\"" + catalog + "\",\"ProgrammaticCategory\":\"" + category + "\",\"ProgrammaticProductId\":\"" + product + "\",\"VariantID\":\"\"" + extra + "}";
        }

        [Fact]
        public void CustomCatalogRulesAreListedAddedRemovedAndEditedThroughUpdate()
        {
            var client = this.site.SignIn(@"sitecore\merchandiser", "merchandiser");

            var phrases = client.Call("CommerceCustomCatalog/GetRuleItems").Json;
            // The rule phrases come back as key/value items, and their keys are the three rule
            // types in this order.
            Assert.Equal(new object[] { "Inclusion", "Exclusion", "Pricing" }, ((object[])phrases["Items"]).Select(i => ((dynamic)i)["Key"]).ToArray());
            // SummerSale starts with two rules: an Inclusion of the Tents category, and a 30
            // Discount pricing rule whose itemId is 1.
            var rules = client.Call("CommerceCustomCatalog/Rules/" + SummerSale).Json["Items"];
            Assert.Equal("Tents", rules[0]["ItemCategoryDisplayName"]);
            Assert.Equal("Inclusion", rules[0]["ProgrammaticRuleType"]);
            Assert.Equal("Discount", rules[1]["PricingRule"]);
            Assert.Equal(30, rules[1]["Amount"]);
            Assert.Equal(1, rules[1]["itemId"]);

            // One Update adds two rules, each marked with PendingOperation Add, and edits the
            // existing Discount. The edit gives the old amount as OrgAmount 30 and the new one as
            // Amount 45.
            var update = client.Call("CommerceCustomCatalog/Update", "itemId", SummerSale, "currentLanguage", "en-US", "overrideChanges", "true",
                "rulesToAddAndDelete", Rule("Exclusion", "Outdoor", "Tents", "TENT-2P", ",\"PendingOperation\":\"Add\"") + "|" + Rule("Pricing", "Winter", "Skis", string.Empty, ",\"PendingOperation\":\"Add\",\"ProgrammaticPricingRule\":\"Discount Percentage\",\"Amount\":10"),
                "rulesToEdit", Rule("Pricing", "Outdoor", "Tents", "TENT-4P", ",\"ProgrammaticPricingRule\":\"Discount\",\"OrgAmount\":30,\"Amount\":45")).Json;
            Assert.StartsWith("success|", update["Status"]);
            rules = client.Call("CommerceCustomCatalog/Rules/" + SummerSale).Json["Items"];
            // After the update, the edited Discount sits at index 2 and the added Winter/Skis rule
            // sits at index 3.
            Assert.Equal(new object[] { "Inclusion", "Exclusion", "Pricing", "Pricing" }, ((object[])rules).Select(r => ((dynamic)r)["ProgrammaticRuleType"]).ToArray());
            Assert.Equal(45, rules[2]["Amount"]);
            Assert.Equal("Discount Percentage", rules[3]["PricingRule"]);
            // The display name "Discount Percentage" that was sent is stored under the
            // programmatic name PercentageMultiplier.
            Assert.Equal("PercentageMultiplier", rules[3]["ProgrammaticPricingRule"]);

            // Removal sends the same rule fields with PendingOperation Remove, which restores the
            // two starting rules.
            client.Call("CommerceCustomCatalog/Update", "itemId", SummerSale, "currentLanguage", "en-US", "overrideChanges", "true",
                "rulesToAddAndDelete", Rule("Exclusion", "Outdoor", "Tents", "TENT-2P", ",\"PendingOperation\":\"Remove\"") + "|" + Rule("Pricing", "Winter", "Skis", string.Empty, ",\"PendingOperation\":\"Remove\""));
            Assert.Equal(2, client.Call("CommerceCustomCatalog/Rules/" + SummerSale).Json["TotalCount"]);
            // A rule that names an unknown catalog makes the whole update return "failed" with an
            // error message.
            var failed = client.Call("CommerceCustomCatalog/Update", "itemId", SummerSale, "currentLanguage", "en-US", "overrideChanges", "true",
                "rulesToAddAndDelete", Rule("Inclusion", "Nowhere", string.Empty, string.Empty, ",\"PendingOperation\":\"Add\"")).Json;
            Assert.Equal("failed", failed["Status"]);
            Assert.Equal("The catalog Nowhere does not exist.", failed["Errors"][0]["ErrorMessage"]);
        }

        [Fact]
        public void PendingRulesThatMeetAnExistingRuleFailWithTheirLineNumbers()
        {
            var client = this.site.SignIn(@"sitecore\merchandiser", "merchandiser");

            // The six pending rules are checked against SummerSale's existing rules, and failures
            // are reported by their zero-based place in the "|" list. Places 0, 2 and 3 fail: the
            // Outdoor/Tents Inclusion, the TENT-4P Exclusion and the TENT-4P Pricing. Winter/Skis,
            // the TENT-2P Pricing and the TENT-4P Inclusion pass.
            var validation = client.Call("CommerceCustomCatalog/ValidatePendingRules", "itemId", SummerSale, "rulesToValidate", string.Join("|",
                Rule("Inclusion", "Outdoor", "Tents", string.Empty),
                Rule("Inclusion", "Winter", "Skis", string.Empty),
                Rule("Exclusion", "Outdoor", "Tents", "TENT-4P"),
                Rule("Pricing", "Outdoor", "Tents", "TENT-4P"),
                Rule("Pricing", "Outdoor", "Tents", "TENT-2P"),
                Rule("Inclusion", "Outdoor", "Tents", "TENT-4P"))).Json;
            // A single rule that meets no existing rule validates as success.
            var valid = client.Call("CommerceCustomCatalog/ValidatePendingRules", "itemId", SummerSale, "rulesToValidate", Rule("Exclusion", "Winter", "Skis", string.Empty)).Json;

            Assert.Equal("failure", validation["result"]);
            Assert.Equal(new object[] { 0, 2, 3 }, validation["lines"]);
            Assert.Equal("success", valid["result"]);
        }

        [Fact]
        public void RanksAreNumberedFromOneWhenTheFirstIsZeroAndUpdatesAreSavedOnTheCatalogServer()
        {
            var client = this.site.SignIn(@"sitecore\merchandiser", "merchandiser");

            // The stored ranks start at zero here, so the listing numbers the products from 1 and
            // marks them IsDirty because they are not saved yet.
            var unranked = client.Call("CommerceSequencing/Products", "id", Tents).Json["Items"];
            Assert.Equal(new object[] { "TENT-2P", 1, true, "TENT-4P", 2, true }, new[] { unranked[0]["ProductID"], unranked[0]["Rank"], unranked[0]["IsDirty"], unranked[1]["ProductID"], unranked[1]["Rank"], unranked[1]["IsDirty"] });
            // Updated ranks go as "|"-joined JSON objects, and a save with no errors reports
            // Data.TotalCount 0.
            var saved = client.Call("CommerceSequencing/UpdateProductRank", "id", Tents, "updatedItems", "{\"ProductID\":\"TENT-2P\",\"Rank\":7}|{\"ProductID\":\"TENT-4P\",\"Rank\":3}");
            Assert.Equal(0, saved.Json["Data"]["TotalCount"]);
            // After the save, the products list in rank order (TENT-4P at 3, then TENT-2P at 7)
            // and are no longer dirty.
            var ranked = client.Call("CommerceSequencing/Products", "id", Tents).Json["Items"];
            Assert.Equal(new object[] { "TENT-4P", 3, false, "TENT-2P", 7, false }, new[] { ranked[0]["ProductID"], ranked[0]["Rank"], ranked[0]["IsDirty"], ranked[1]["ProductID"], ranked[1]["Rank"], ranked[1]["IsDirty"] });

            // Category and variant ranks use the same "|"-joined format, keyed by CategoryName and
            // VariantID.
            client.Call("CommerceSequencing/UpdateCategoryRank", "id", "{EB37B562-FDB3-492D-B00A-4324F56C2D09}", "updatedItems", "{\"CategoryName\":\"Backpacks\",\"Rank\":1}|{\"CategoryName\":\"Tents\",\"Rank\":2}");
            client.Call("CommerceSequencing/UpdateVariantRank", "id", TwoPersonTent, "updatedItems", "{\"VariantID\":\"TENT-2P-RED\",\"Rank\":1}|{\"VariantID\":\"TENT-2P-GRN\",\"Rank\":2}");
            Assert.Equal("Backpacks", client.Call("CommerceSequencing/Categories", "id", "{EB37B562-FDB3-492D-B00A-4324F56C2D09}").Json["Items"][0]["CategoryName"]);
            Assert.Equal("TENT-2P-RED", client.Call("CommerceSequencing/Variants", "id", TwoPersonTent).Json["Items"][0]["VariantID"]);

            var relationship = client.Call("CommerceSequencing/Relationships", "id", TwoPersonTent).Json["Items"][0];
            Assert.Equal(new object[] { "Accessory", "PACK-30", 1 }, new[] { relationship["RelationshipName"], relationship["ProductID"], relationship["Rank"] });
            // A relationship is identified by its name, target catalog, product and (here empty)
            // category, together with its new rank.
            client.Call("CommerceSequencing/UpdateRelationshipRank", "id", TwoPersonTent, "updatedItems", "{\"RelationshipName\":\"Accessory\",\"TargetCatalog\":\"Outdoor\",\"ProductID\":\"PACK-30\",\"CategoryName\":\"\",\"Rank\":5}");
            Assert.Equal(5, client.Call("CommerceSequencing/Relationships", "id", TwoPersonTent).Json["Items"][0]["Rank"]);
        }
    }
}
