/*
 * Turns a Commerce Server catalog rule, either a pricing rule or a virtual-catalog
 * inclusion/exclusion rule, into flat key/value data the UI can serialize and display. The
 * constructor picks the mapping by the rule's runtime type. Each mapping stores translated labels
 * for display and untranslated "Programmatic" values for code. Every property reads and writes the
 * one shared dictionary, and a key that was never set reads as an empty string. GetItem returns
 * that same dictionary, so changes made through it are seen by the properties.
 */
using CommerceServer.Core.Catalog;
using Sitecore.Globalization;
using System;
using System.Collections.Generic;

namespace Sitecore.Commerce.UX.Merchandising
{
	/// <summary>
	/// This class represents a pricing rule or a custom catalog rule by exposing the properties that are important to the UI.
	/// </summary>
	/// <remarks>
	/// This class does NOT inherit either IsPricingRule or IsInclusionExclusionRule because these classes have properties which
	/// prevent Sitecore from serializing or deserializing this class. Furthermore, this class contains calculated fields
	/// that make it easier for the UI to display the rules.
	/// </remarks>
	public class CustomCatalogRule
	{
		/// <summary>
		/// All state of the instance is stored here, keyed by the constant names below and by
		/// "itemId".
		/// </summary>
		private Dictionary<String, object> dict = new Dictionary<String, object>();

		private const String BaseCatalogKey = "BaseCatalog";
		private const String BaseCatalogDisplayNameKey = "BaseCatalogDisplayName";
		private const String ItemCategoryKey = "ItemCategory";
		private const String ItemCategoryDisplayNameKey = "ItemCategoryDisplayName";
		private const String VariantIdKey = "VariantID";
		private const String RuleTypeKey = "RuleType";
		private const String PricingRuleKey = "PricingRule";
		private const String AmountKey = "Amount";
		private const String OrgAmountKey = "OrgAmount";
		private const String PendingOperationKey = "PendingOperation";
		private const String ProgrammaticPricingRuleKey = "ProgrammaticPricingRule";
		private const String OrgPricingRuleKey = "OrgPricingRule";
		private const String ProgrammaticRuleTypeKey = "ProgrammaticRuleType";
		private const String ProgrammaticCategoryKey = "ProgrammaticCategory";
		private const String ProgrammaticProductIdKey = "ProgrammaticProductId";

		/// <summary>
		/// Initializes a new instance of the CustomCatalogRule class
		/// </summary>
		public CustomCatalogRule()
		{
		}

		/// <summary>
		/// Initializes a new instance of the CustomCatalogRule class from a CatalogRule
		/// </summary>
		/// <param name="rule">The source rule</param>
		public CustomCatalogRule(CatalogRule rule)
		{
			// Translated labels use the requesting user's language.
			var language = Language.Parse(BusinessController.GetRequestUserLanguage());

			// A rule of any other type sets no fields; only itemId is set below.
			if (rule is PricingRule)
			{
				this.FromPricingRule(rule as PricingRule, language);
			}
			else if (rule is VirtualCatalogRule)
			{
				this.FromVirtualCatalogRule(rule as VirtualCatalogRule, language);
			}

			// Every instance built from a CatalogRule gets the same itemId, "1".
			this.dict["itemId"] = "1";
		}

		/// <summary>
		/// Gets or sets the ID of the item
		/// </summary>
		public object ItemId
		{
			get
			{
				// An unset key reads as string.Empty rather than throwing.
				return GetSafeValue("itemId");
			}
			set
			{
				this.dict["itemId"] = value;
			}
		}

		/// <summary>
		/// ProgrammaticCategory holds the raw category name, which may be blank. ItemCategory
		/// instead falls back to the product ID.
		/// </summary>
		public object ProgrammaticCategory
		{
			get
			{
				return GetSafeValue(ProgrammaticCategoryKey);
			}
			set
			{
				this.dict[ProgrammaticCategoryKey] = value;
			}
		}

		public object ProgrammaticProductId
		{
			get
			{
				return GetSafeValue(ProgrammaticProductIdKey);
			}
			set
			{
				this.dict[ProgrammaticProductIdKey] = value;
			}
		}

		public object BaseCatalog
		{
			get
			{
				return GetSafeValue(BaseCatalogKey);
			}
			set
			{
				this.dict[BaseCatalogKey] = value;
			}
		}

		public object BaseCatalogDisplayName
		{
			get
			{
				return GetSafeValue(BaseCatalogDisplayNameKey);
			}
			set
			{
				this.dict[BaseCatalogDisplayNameKey] = value;
			}
		}

		/// <summary>
		/// The shown constructors never set PendingOperation, OrgAmount or OrgPricingRule, so these
		/// read as empty until assigned.
		/// </summary>
		public object PendingOperation
		{
			get
			{
				return GetSafeValue(PendingOperationKey);
			}
			set
			{
				this.dict[PendingOperationKey] = value;
			}
		}

		public object ItemCategory
		{
			get
			{
				return GetSafeValue(ItemCategoryKey);
			}
			set
			{
				this.dict[ItemCategoryKey] = value;
			}
		}

		public object ItemCategoryDisplayName
		{
			get
			{
				return GetSafeValue(ItemCategoryDisplayNameKey);
			}
			set
			{
				this.dict[ItemCategoryDisplayNameKey] = value;
			}
		}

		public object VariantId
		{
			get
			{
				return GetSafeValue(VariantIdKey);
			}
			set
			{
				this.dict[VariantIdKey] = value;
			}
		}

		public object RuleType
		{
			get
			{
				return GetSafeValue(RuleTypeKey);
			}
			set
			{
				this.dict[RuleTypeKey] = value;
			}
		}

		/// <summary>
		/// Gets or sets the description of the rule
		/// </summary>
		public object PricingRule
		{
			get
			{
				return GetSafeValue(PricingRuleKey);
			}
			set
			{
				this.dict[PricingRuleKey] = value;
			}
		}

		public object Amount
		{
			get
			{
				return GetSafeValue(AmountKey);
			}
			set
			{
				this.dict[AmountKey] = value;
			}
		}

		public object OrgAmount
		{
			get
			{
				return GetSafeValue(OrgAmountKey);
			}
			set
			{
				this.dict[OrgAmountKey] = value;
			}
		}

		/// <summary>
		/// Holds the untranslated enum name, while PricingRule holds the translated label.
		/// </summary>
		public object ProgrammaticPricingRule
		{
			get
			{
				return GetSafeValue(ProgrammaticPricingRuleKey);
			}
			set
			{
				this.dict[ProgrammaticPricingRuleKey] = value;
			}
		}

		public object OrgPricingRule
		{
			get
			{
				return GetSafeValue(OrgPricingRuleKey);
			}
			set
			{
				this.dict[OrgPricingRuleKey] = value;
			}
		}

		public object ProgrammaticRuleType
		{
			get
			{
				return GetSafeValue(ProgrammaticRuleTypeKey);
			}
			set
			{
				this.dict[ProgrammaticRuleTypeKey] = value;
			}
		}

		/// <summary>
		/// Gets the item
		/// </summary>
		/// <returns>The item</returns>
		public Dictionary<String, object> GetItem()
		{
			// Returns the live dictionary, not a copy.
			return this.dict;
		}

		/// <summary>
		/// Gets the string that corresponds to a pricing rule's pricing rule value
		/// </summary>
		private static string GetPricingRuleString(CatalogPricingRuleType ruleType, decimal amount, Language language)
		{
			// The label depends on the rule type and the sign of the amount. For example,
			// AddFixedAmount with -5 gives "Discount" and with 5 gives "Add Fixed Amount".
			// ForceAmount always gives "Replace Price", and any other type gives "No Price
			// Change".
			switch (ruleType)
			{
				case CatalogPricingRuleType.AddFixedAmount:
					if (amount < 0)
					{
						return Translate.TextByLanguage("Discount", language);
					}
					else
					{
						return Translate.TextByLanguage("Add Fixed Amount", language);
					}
				case CatalogPricingRuleType.ForceAmount:
					return Translate.TextByLanguage("Replace Price", language);
				case CatalogPricingRuleType.PercentageMultiplier:
					if (amount < 0)
					{
						return Translate.TextByLanguage("Discount Percentage", language);
					}
					else
					{
						return Translate.TextByLanguage("Add Percentage", language);
					}
				default:
					return Translate.TextByLanguage("No Price Change", language);
			}
		}

		/// <summary>
		/// Gets the value of the given key in a safe way without throwing an exception if the value is not in the dictionary
		/// </summary>
		/// <param name="key">The key</param>
		/// <returns>The value found or String.Empty</returns>
		private object GetSafeValue(string key)
		{
			// A key stored with a null value returns null, not the empty string.
			object value = null;
			if (this.dict.TryGetValue(key, out value))
			{
				return value;
			}
			return string.Empty;
		}

		/// <summary>
		/// AddFixedAmount and PercentageMultiplier store the absolute value because the sign is
		/// shown by the label. For example, -10 with PercentageMultiplier becomes 10 labelled
		/// "Discount Percentage". ForceAmount keeps its sign.
		/// </summary>
		private decimal SetAmount(decimal amount, CatalogPricingRuleType catalogPricingRuleType)
		{
			if (catalogPricingRuleType == CatalogPricingRuleType.AddFixedAmount ||
				catalogPricingRuleType == CatalogPricingRuleType.PercentageMultiplier)
			{
				return Math.Abs(amount);
			}

			return amount;
		}

		private void FromVirtualCatalogRule(VirtualCatalogRule virtualCatalogRule, Language language)
		{
			this.BaseCatalog = virtualCatalogRule.CatalogName;
			this.BaseCatalogDisplayName = BaseController.GetCatalogDisplayName(virtualCatalogRule.CatalogName, BusinessController.GetRequestUserLanguage());
			// A blank category means the rule targets a product, so the product ID is used for
			// both the value and the display name. No category lookup happens in that case.
			this.ItemCategory = (string.IsNullOrWhiteSpace(virtualCatalogRule.CategoryName) ? virtualCatalogRule.ProductId : virtualCatalogRule.CategoryName);
			this.ItemCategoryDisplayName = string.IsNullOrWhiteSpace(virtualCatalogRule.CategoryName) ? virtualCatalogRule.ProductId : this.GetCategoryDisplayName(virtualCatalogRule.CatalogName, virtualCatalogRule.CategoryName);
			this.RuleType = virtualCatalogRule.IsExclusionRule ? Translate.TextByLanguage("Exclusion", language) : Translate.TextByLanguage("Inclusion", language);
			this.VariantId = virtualCatalogRule.VariantId;
			// Virtual-catalog rules carry no price, so the price fields are set to empty strings.
			this.Amount = string.Empty;
			this.PricingRule = string.Empty;
			this.ProgrammaticPricingRule = string.Empty;
			// Untranslated "Exclusion" or "Inclusion", for code that must not depend on the UI
			// language.
			this.ProgrammaticRuleType = virtualCatalogRule.IsExclusionRule ? "Exclusion" : "Inclusion";
			this.ProgrammaticCategory = virtualCatalogRule.CategoryName;
			this.ProgrammaticProductId = virtualCatalogRule.ProductId;
		}

		private void FromPricingRule(PricingRule pricingRule, Language language)
		{
			this.BaseCatalog = pricingRule.CatalogName;
			this.BaseCatalogDisplayName = BaseController.GetCatalogDisplayName(pricingRule.CatalogName, BusinessController.GetRequestUserLanguage());
			this.ItemCategory = (string.IsNullOrWhiteSpace(pricingRule.CategoryName) ? pricingRule.ProductId : pricingRule.CategoryName);
			this.ItemCategoryDisplayName = string.IsNullOrWhiteSpace(pricingRule.CategoryName) ? pricingRule.ProductId : this.GetCategoryDisplayName(pricingRule.CatalogName, pricingRule.CategoryName);
			// Amount is a decimal here but a string in virtual-catalog rules, which the
			// object-typed property allows.
			this.Amount = SetAmount(pricingRule.PriceChange, pricingRule.CatalogPricingRuleType);
			this.VariantId = pricingRule.VariantId;
			this.PricingRule = GetPricingRuleString(pricingRule.CatalogPricingRuleType, pricingRule.PriceChange, language);
			this.RuleType = Translate.TextByLanguage("Pricing", language);
			this.ProgrammaticPricingRule = pricingRule.CatalogPricingRuleType.ToString();
			this.ProgrammaticRuleType = "Pricing";
			this.ProgrammaticCategory = pricingRule.CategoryName;
			this.ProgrammaticProductId = pricingRule.ProductId;
		}

		private string GetCategoryDisplayName(string catalogName, string categoryName)
		{ 
			var searchController = new CommerceSearchController();
			var category = searchController.GetCategoryByName(catalogName, categoryName);

			// Reads "_displayname" from the category found by search. The "as string" cast yields
			// null when that value is not a string.
			return category["_displayname"] as string;
		}
	}
}
