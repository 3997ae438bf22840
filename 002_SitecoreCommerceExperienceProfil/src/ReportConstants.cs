/*
 * Holds the fixed names that the Commerce Experience Profile reporting code in this namespace uses
 * to find its data. These are Sitecore item IDs for text parameters, setting keys, parameter
 * dictionary keys, typed client schema columns, formatted transform column names and report server
 * column names. There are no methods, and every value is a static readonly field set once by its
 * class's static initializer. Many texts repeat across groups, and each transform name is
 * "Formatted" plus a schema column's text, but nothing here links them, so a rename must be made
 * in every place. Defining CODE_ANALYSIS keeps the SuppressMessage attributes below in the
 * compiled metadata, because SuppressMessageAttribute is conditional on that symbol.
 */
#define CODE_ANALYSIS

using System.Diagnostics.CodeAnalysis;
using Sitecore.Cintel.Reporting;
using Sitecore.Data;

namespace Sitecore.Commerce.ExperienceProfile
{
	/// <summary>
	/// A static holder for nested static classes. It is never instantiated, and it is reached as
	/// ReportConstants.Group.Member, so moving a member to another nested class changes every
	/// reference to it.
	/// </summary>
	public static class ReportConstants
	{
		/// <summary>
		/// Each field holds a Sitecore ID parsed from a braced GUID literal when this class is
		/// first touched. A malformed literal would make that first access throw a
		/// TypeInitializationException rather than fail at compile time. The CA1034 suppression
		/// keeps this type nested and public so callers can write ReportConstants.TextParameters.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
		public static class TextParameters
		{
			/// <summary>
			/// Marking the field readonly only stops the field from being pointed at another ID; it
			/// does not freeze the ID object. The CA2104 suppression accepts that, and the same
			/// reasoning applies to every ID and ViewField field in this class.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ID Charge = ID.Parse("{F5896A73-BB3F-4805-8C01-E4FBB2A03730}");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ID ShippingType = ID.Parse("{EB2D1848-8997-4582-9C58-F592447BBDE6}");

			/// <summary>
			/// BillingType sits beside ShippingType with its own distinct ID, so the two must not
			/// be swapped when copying one line to make another.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ID BillingType = ID.Parse("{2D1B7988-6228-4788-A0EE-98EC4D2C06BF}");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ID Allowance = ID.Parse("{3B5BBE0A-08A5-4707-8A38-5A2A1EB85C8C}");

			/// <summary>
			/// NoCurrencyData is a separate ID from the value IDs above. Code that needs it refers
			/// to this field, so the GUID text can change without touching callers, but not without
			/// matching the item it names.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ID NoCurrencyData = ID.Parse("{94501ACA-42D2-436E-B565-2695ED435225}");

			/// <summary>
			/// Orders and carts each get their own title ID here, while ClientReportSchemaColumns
			/// has a single DialogTitle column.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ID OrderDialogTitle = ID.Parse("{F8D01799-4058-4BE4-BEC1-9933EC6C7DCD}");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ID CartDialogTitle = ID.Parse("{ADE91BD8-3D19-4402-B2D5-4C3EF7FA1F8B}");
		}

		/// <summary>
		/// Holds setting names as plain strings, not values. Each string is the dotted key text,
		/// which differs from the short field name that code uses.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
		public static class KnownSettings
		{
			/// <summary>
			/// The setting key text ends in "CurrencyCode" although the field is named
			/// ReportingCurrency. Lookups use the string, so renaming the field alone changes
			/// nothing at run time.
			/// </summary>
			public static readonly string ReportingCurrency = "Commerce.ExperienceProfile.ReportingCurrencyCode";

			/// <summary>
			/// Like the field above, this is static readonly rather than const, so the text is read
			/// from this assembly at run time instead of being copied into each caller when it
			/// compiles.
			/// </summary>
			public static readonly string IncludeCartLineAdjustments = "Commerce.ExperienceProfile.IncludeCartLineAdjustments";
		}

		/// <summary>
		/// Key strings for a parameters dictionary. Each key's text equals its field name.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
		public static class ParametersDictionaryKey
		{
			/// <summary>
			/// The same "ProductCount" text also appears as ReportServerColumns.ProductCount. The
			/// two are separate fields, so editing one leaves the other unchanged.
			/// </summary>
			public static readonly string ProductCount = "ProductCount";

			public static readonly string EventData = "EventData";

			/// <summary>
			/// "ProductId" appears in three groups here, in ClientReportSchemaColumns and
			/// ReportServerColumns as well, each as its own field.
			/// </summary>
			public static readonly string ProductId = "ProductId";
		}

		/// <summary>
		/// Each ViewField&lt;T&gt; pairs a column name string with the CLR type of its values. The
		/// type argument and the text must both match whatever schema the column is read from.
		/// Money values such as totals and subtotals are mostly typed string here, with
		/// OrderTotalCurrency as the one decimal column.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
		public static class ClientReportSchemaColumns
		{
			#region TextParameters

			#region Order Parameters

			/// <summary>
			/// The column text is "AllowanceSubTotal" with a capital T, while the field is
			/// AllowanceSubtotal. FormattedAllowanceSubtotal in TransformColumns repeats the
			/// capital T, so the two texts stay equal only if both are edited together.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> AllowanceSubtotal = new ViewField<string>("AllowanceSubTotal");

			/// <summary>
			/// Same casing pattern as above: "ChargeSubTotal" here and "FormattedChargeSubTotal" in
			/// TransformColumns.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ChargeSubtotal = new ViewField<string>("ChargeSubTotal");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> StockStatus = new ViewField<string>("StockStatus");

			/// <summary>
			/// InStockDate and ShippingDate are typed DateTime. Each has a string partner in
			/// TransformColumns ("FormattedInStockDate", "FormattedShippingDate") that is the raw
			/// text with "Formatted" in front.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<System.DateTime> InStockDate = new ViewField<System.DateTime>("InStockDate");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<System.DateTime> ShippingDate = new ViewField<System.DateTime>("ShippingDate");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShippingMethod = new ViewField<string>("ShippingMethod");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> PaymentMethod = new ViewField<string>("PaymentMethod");

			/// <summary>
			/// CartTotal is typed string rather than a number type. Its formatted partner is
			/// FormattedCartTotal.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> CartTotal = new ViewField<string>("CartTotal");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> Description = new ViewField<string>("Description");

			/// <summary>
			/// Adjustment and Description have no Formatted partner in TransformColumns, unlike
			/// Amount and Percentage below.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> Adjustment = new ViewField<string>("Adjustment");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> LineNumber = new ViewField<string>("LineNumber");

			/// <summary>
			/// Percentage is the only float column. FrequencyOfTransactions uses double, so values
			/// moved between the two change precision.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<float> Percentage = new ViewField<float>("Percentage");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> Amount = new ViewField<string>("Amount");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> CartLineNumber = new ViewField<string>("CartLineNumber");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> CategoryName = new ViewField<string>("CategoryName");

			/// <summary>
			/// Count, NumberOfLines and NumberOfProducts are int, while the contact total
			/// TotalNumberOfProducts below is uint.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<int> Count = new ViewField<int>("Count");

			/// <summary>
			/// Date is the generic DateTime column; its transform name is "FormattedDate", one of
			/// several date columns paired with a Formatted name.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<System.DateTime> Date = new ViewField<System.DateTime>("Date");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> LineTotal = new ViewField<string>("LineTotal");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<int> NumberOfLines = new ViewField<int>("NumberOfLines");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<int> NumberOfProducts = new ViewField<int>("NumberOfProducts");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> OrderNumber = new ViewField<string>("OrderNumber");

			/// <summary>
			/// A single title column shared by order and cart rows; the value to put in it has two
			/// separate IDs in TextParameters.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> DialogTitle = new ViewField<string>("DialogTitle");

			#endregion

			#region Cart Parameters

			/// <summary>
			/// Cart columns begin here. CartDate's transform partner is FormattedCartDate in the
			/// Cart region of TransformColumns.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<System.DateTime> CartDate = new ViewField<System.DateTime>("CartDate");

			/// <summary>
			/// The text is "CartSubtotal" with a lower-case t, unlike "AllowanceSubTotal" and
			/// "ChargeSubTotal" above. Each spelling is carried unchanged into its Formatted
			/// partner.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> CartSubtotal = new ViewField<string>("CartSubtotal");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShippingCost = new ViewField<string>("ShippingCost");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> CartStatus = new ViewField<string>("CartStatus");

			/// <summary>
			/// CurrencyCode has no Formatted partner. It is a string column, like the money columns
			/// it sits beside.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> CurrencyCode = new ViewField<string>("CurrencyCode");

			#endregion

			#region Common Parameters

			/// <summary>
			/// Common columns shared by orders and carts begin here.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> EmailAddress = new ViewField<string>("EmailAddress");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> Vat = new ViewField<string>("Vat");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> Savings = new ViewField<string>("Savings");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> OrderTotal = new ViewField<string>("OrderTotal");

			/// <summary>
			/// OrderTotalCurrency is the only decimal-typed column in this class, while OrderTotal
			/// just above is a string. The two columns carry the same total in different types
			/// under separate names.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<decimal> OrderTotalCurrency = new ViewField<decimal>("OrderTotalCurrency");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> OutcomeId = new ViewField<string>("OutcomeId");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> Price = new ViewField<string>("Price");

			/// <summary>
			/// Same "ProductId" text as ParametersDictionaryKey.ProductId and
			/// ReportServerColumns.ProductId.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ProductId = new ViewField<string>("ProductId");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> PartyId = new ViewField<string>("PartyId");

			/// <summary>
			/// FirstName through PartyType form the unprefixed address set. The Shipping and
			/// Billing sets below repeat it with a prefix, plus a Name and an Email column.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> FirstName = new ViewField<string>("FirstName");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> LastName = new ViewField<string>("LastName");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> Address1 = new ViewField<string>("Address1");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> Address2 = new ViewField<string>("Address2");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> PostalCode = new ViewField<string>("PostalCode");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> City = new ViewField<string>("City");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> State = new ViewField<string>("State");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> Phone = new ViewField<string>("Phone");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> Country = new ViewField<string>("Country");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> Company = new ViewField<string>("Company");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> PartyType = new ViewField<string>("PartyType");

			/// <summary>
			/// LineIdList is typed string, so any list of line IDs in it is held as one text value,
			/// not as a collection type.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> LineIdList = new ViewField<string>("LineIdList");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> Name = new ViewField<string>("Name");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ProductName = new ViewField<string>("ProductName");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<int> Quantity = new ViewField<int>("Quantity");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShopName = new ViewField<string>("ShopName");

			/// <summary>
			/// VisitId is the only Guid-typed column here.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<System.Guid> VisitId = new ViewField<System.Guid>("VisitId");

			#endregion

			#region Contact Parameters

			/// <summary>
			/// Contact totals begin here. Every column in this region has a matching text in
			/// ReportServerColumns, and the money and average columns also have a Formatted partner
			/// in TransformColumns.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> TotalOrderAmount = new ViewField<string>("TotalOrderAmount");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> TotalCartAmount = new ViewField<string>("TotalCartAmount");

			/// <summary>
			/// TotalNumberOfOrders and TotalNumberOfCarts are int, while TotalNumberOfProducts just
			/// below is uint.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<int> TotalNumberOfOrders = new ViewField<int>("TotalNumberOfOrders");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<int> TotalNumberOfCarts = new ViewField<int>("TotalNumberOfCarts");

			/// <summary>
			/// The only unsigned column. In C#, adding a uint to an int count is done in long, so
			/// 3u + 2 has type long, and storing it back into this column needs an explicit cast.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<uint> TotalNumberOfProducts = new ViewField<uint>("TotalNumberOfProducts");

			/// <summary>
			/// The four first and last dates are DateTime and each has a Formatted partner, for
			/// example "DateOfFirstOrder" and "FormattedDateOfFirstOrder".
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<System.DateTime> DateOfFirstOrder = new ViewField<System.DateTime>("DateOfFirstOrder");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<System.DateTime> DateOfFirstCart = new ViewField<System.DateTime>("DateOfFirstCart");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<System.DateTime> DateOfLastOrder = new ViewField<System.DateTime>("DateOfLastOrder");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<System.DateTime> DateOfLastCart = new ViewField<System.DateTime>("DateOfLastCart");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> AverageOrderTotal = new ViewField<string>("AverageOrderTotal");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> AverageCartTotal = new ViewField<string>("AverageCartTotal");

			/// <summary>
			/// TotalNumberOfUniqueProducts is int, unlike the uint TotalNumberOfProducts, so these
			/// two counts do not share a type.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<int> TotalNumberOfUniqueProducts = new ViewField<int>("TotalNumberOfUniqueProducts");

			/// <summary>
			/// Typed double; the formatted text goes under "FormattedFrequencyOfTransactions".
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<double> FrequencyOfTransactions = new ViewField<double>("FrequencyOfTransactions");

			/// <summary>
			/// ProductAddLineCount and ProductViewCount share their texts with the Product region
			/// of ReportServerColumns.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<int> ProductAddLineCount = new ViewField<int>("ProductAddLineCount");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<int> ProductViewCount = new ViewField<int>("ProductViewCount");

			/// <summary>
			/// LastAccessed sits in the Contact region here, but its ReportServerColumns twin is
			/// under the Product region. The regions only group lines and have no effect on the
			/// values.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<System.DateTime> LastAccessed = new ViewField<System.DateTime>("LastAccessed");

			// Shipping (Location) Information
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShippingName = new ViewField<string>("ShippingName");

			/// <summary>
			/// The shipping set has twelve columns, each prefixed "Shipping". It uses
			/// "ShippingEmail" where the common set has "EmailAddress".
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShippingFirstName = new ViewField<string>("ShippingFirstName");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShippingLastName = new ViewField<string>("ShippingLastName");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShippingAddress1 = new ViewField<string>("ShippingAddress1");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShippingAddress2 = new ViewField<string>("ShippingAddress2");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShippingPostalCode = new ViewField<string>("ShippingPostalCode");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShippingCity = new ViewField<string>("ShippingCity");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShippingCompany = new ViewField<string>("ShippingCompany");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShippingCountry = new ViewField<string>("ShippingCountry");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShippingState = new ViewField<string>("ShippingState");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShippingEmail = new ViewField<string>("ShippingEmail");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> ShippingPhone = new ViewField<string>("ShippingPhone");

			// Billing (Location) Information
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> BillingName = new ViewField<string>("BillingName");

			/// <summary>
			/// The billing set mirrors the shipping set field for field, with the prefix "Billing".
			/// A column added to one set has no counterpart in the other until it is added there
			/// too.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> BillingFirstName = new ViewField<string>("BillingFirstName");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> BillingLastName = new ViewField<string>("BillingLastName");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> BillingAddress1 = new ViewField<string>("BillingAddress1");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> BillingAddress2 = new ViewField<string>("BillingAddress2");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> BillingPostalCode = new ViewField<string>("BillingPostalCode");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> BillingCity = new ViewField<string>("BillingCity");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> BillingCompany = new ViewField<string>("BillingCompany");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> BillingCountry = new ViewField<string>("BillingCountry");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> BillingState = new ViewField<string>("BillingState");

			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> BillingEmail = new ViewField<string>("BillingEmail");

			/// <summary>
			/// This is the last column; none of the shipping or billing columns has a Formatted
			/// partner in TransformColumns.
			/// </summary>
			[SuppressMessage("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
			public static readonly ViewField<string> BillingPhone = new ViewField<string>("BillingPhone");
			#endregion

			#endregion
		}

		/// <summary>
		/// Plain string column names for values after formatting, with no ViewField type attached.
		/// Each text is "Formatted" followed by the exact text of a ClientReportSchemaColumns
		/// column, including its casing.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
		public static class TransformColumns
		{
			#region TextParameters

			#region Order Parameters

			/// <summary>
			/// Keeps the capital-T "SubTotal" of its source column "ChargeSubTotal", not the
			/// field's spelling.
			/// </summary>
			public static readonly string FormattedChargeSubtotal = "FormattedChargeSubTotal";

			public static readonly string FormattedInStockDate = "FormattedInStockDate";

			public static readonly string FormattedShippingDate = "FormattedShippingDate";

			public static readonly string FormattedCartTotal = "FormattedCartTotal";

			/// <summary>
			/// Listed under the Order region, although its source column LastAccessed is in the
			/// Contact region of the schema columns.
			/// </summary>
			public static readonly string FormattedLastAccessed = "FormattedLastAccessed";

			public static readonly string FormattedDate = "FormattedDate";

			public static readonly string FormattedDateOfFirstOrder = "FormattedDateOfFirstOrder";

			public static readonly string FormattedDateOfFirstCart = "FormattedDateOfFirstCart";

			public static readonly string FormattedDateOfLastOrder = "FormattedDateOfLastOrder";

			public static readonly string FormattedDateOfLastCart = "FormattedDateOfLastCart";

			public static readonly string FormattedLineTotal = "FormattedLineTotal";

			/// <summary>
			/// "FormattedAllowanceSubTotal" follows its source "AllowanceSubTotal", capital T
			/// included.
			/// </summary>
			public static readonly string FormattedAllowanceSubtotal = "FormattedAllowanceSubTotal";

			public static readonly string FormattedAmount = "FormattedAmount";

			/// <summary>
			/// Formatted partner of the float Percentage column.
			/// </summary>
			public static readonly string FormattedPercentage = "FormattedPercentage";

			#endregion

			#region Cart Parameters

			/// <summary>
			/// Cart region. "FormattedCartSubtotal" keeps the lower-case t of "CartSubtotal",
			/// unlike the two SubTotal names above.
			/// </summary>
			public static readonly string FormattedCartSubtotal = "FormattedCartSubtotal";

			public static readonly string FormattedShippingCost = "FormattedShippingCost";

			public static readonly string FormattedCartDate = "FormattedCartDate";

			#endregion

			#region Common Parameters

			/// <summary>
			/// Common region: Vat, Savings, OrderTotal and Price each have a Formatted partner, but
			/// OrderTotalCurrency does not.
			/// </summary>
			public static readonly string FormattedVat = "FormattedVat";

			public static readonly string FormattedSavings = "FormattedSavings";

			public static readonly string FormattedOrderTotal = "FormattedOrderTotal";

			public static readonly string FormattedPrice = "FormattedPrice";

			#endregion

			#region Contact Parameters
			/// <summary>
			/// Contact region: the money totals, the averages and the frequency each get a
			/// Formatted name, but the int and uint counts do not.
			/// </summary>
			public static readonly string FormattedTotalOrderAmount = "FormattedTotalOrderAmount";

			public static readonly string FormattedTotalCartAmount = "FormattedTotalCartAmount";

			public static readonly string FormattedAverageOrderTotal = "FormattedAverageOrderTotal";

			public static readonly string FormattedAverageCartTotal = "FormattedAverageCartTotal";

			/// <summary>
			/// The only formatted name whose source column is typed double.
			/// </summary>
			public static readonly string FormattedFrequencyOfTransactions = "FormattedFrequencyOfTransactions";
			#endregion

			#endregion
		}

		/// <summary>
		/// Column name strings for report server data. Most texts equal a ClientReportSchemaColumns
		/// name, so a value found under one name can be placed under the same text on the client
		/// side.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
		public static class ReportServerColumns
		{
			#region Product Advanced Visit Information

			/// <summary>
			/// "ProductCount" has no ClientReportSchemaColumns column with that text. The schema
			/// side has Count and NumberOfProducts instead, so any mapping from this name must be
			/// given explicitly.
			/// </summary>
			public static readonly string ProductCount = "ProductCount";

			public static readonly string ProductAddLineCount = "ProductAddLineCount";

			public static readonly string ProductViewCount = "ProductViewCount";

			/// <summary>
			/// Third copy of the "ProductId" text, alongside ParametersDictionaryKey.ProductId and
			/// ClientReportSchemaColumns.ProductId.
			/// </summary>
			public static readonly string ProductId = "ProductId";

			public static readonly string ProductName = "ProductName";

			/// <summary>
			/// Listed under Product here, while the matching schema column sits in that class's
			/// Contact region.
			/// </summary>
			public static readonly string LastAccessed = "LastAccessed";

			#endregion

			#region Contact Advanced Visit Information

			/// <summary>
			/// The contact region names match the Contact region texts in ClientReportSchemaColumns
			/// one for one, apart from TotalAmountDataList.
			/// </summary>
			public static readonly string TotalOrderAmount = "TotalOrderAmount";

			/// <summary>
			/// TotalAmountDataList has no column of the same text in ClientReportSchemaColumns or
			/// TransformColumns.
			/// </summary>
			public static readonly string TotalAmountDataList = "TotalAmountDataList";

			public static readonly string TotalCartAmount = "TotalCartAmount";

			public static readonly string TotalNumberOfOrders = "TotalNumberOfOrders";

			public static readonly string TotalNumberOfCarts = "TotalNumberOfCarts";

			/// <summary>
			/// The matching schema column is typed uint, unlike the int TotalNumberOfOrders and
			/// TotalNumberOfCarts beside it.
			/// </summary>
			public static readonly string TotalNumberOfProducts = "TotalNumberOfProducts";

			public static readonly string DateOfFirstOrder = "DateOfFirstOrder";

			public static readonly string DateOfFirstCart = "DateOfFirstCart";

			public static readonly string DateOfLastOrder = "DateOfLastOrder";

			public static readonly string DateOfLastCart = "DateOfLastCart";

			public static readonly string AverageOrderTotal = "AverageOrderTotal";

			public static readonly string AverageCartTotal = "AverageCartTotal";

			public static readonly string TotalNumberOfUniqueProducts = "TotalNumberOfUniqueProducts";

			/// <summary>
			/// Last server column. Its schema twin is typed double, and its formatted text is
			/// FormattedFrequencyOfTransactions.
			/// </summary>
			public static readonly string FrequencyOfTransactions = "FrequencyOfTransactions";

			#endregion
		}
	}
}
