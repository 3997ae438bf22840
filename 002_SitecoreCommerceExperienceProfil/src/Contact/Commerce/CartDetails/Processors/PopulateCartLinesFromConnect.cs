/*
 * Turns one cart into report rows, one per cart line. PopulateTable walks the lines and has
 * PopulateRow fill each new row from the line's product, quantity, total and adjustments before
 * adding it to the table. The adjustment columns hold formatted sums of allowances or charges, and
 * they include sub-lines when the current report context asks for that. Stock status and shipping
 * date fall back to an empty string or DBNull when the product lacks them.
 */
namespace Sitecore.Commerce.ExperienceProfile.Contact.Commerce.CartDetails.Processors
{
  using System;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using Sitecore.Cintel.Reporting;
  using Sitecore.Commerce.Entities.Carts;
  using Sitecore.Commerce.OutcomeData;

  /// <summary>
  /// Processor used to populate the cart-based report for a given outcome. 
  /// </summary>
  public class PopulateCartLinesFromConnect : PopulateCartBasedReport
  {
    public PopulateCartLinesFromConnect() { }

    protected override void PopulateTable(BaseOutcomeData outcomeData, Cart cart, DataRow sourceRow, DataTable reportTable)
    {
      // Each line yields exactly one row, so an empty cart adds nothing to the table.
      foreach (var line in cart.Lines)
      {
        var lineRow = reportTable.NewRow();
        PopulateRow(outcomeData, cart, line, sourceRow, lineRow);

        reportTable.Rows.Add(lineRow);
      }
    }

    protected virtual void PopulateRow(BaseOutcomeData outcomeData, Cart cart, CartLine lineItem, DataRow sourceRow, DataRow targetRow)
    {
      targetRow[ReportConstants.ClientReportSchemaColumns.LineNumber.Name] = lineItem.LineNumber;
      targetRow[ReportConstants.ClientReportSchemaColumns.ProductId.Name] = lineItem.Product.ProductId;
      // When the line's product carries no name, the name is looked up by product id from the
      // outcome data instead.
      targetRow[ReportConstants.ClientReportSchemaColumns.ProductName.Name] = lineItem.Product.ProductName ?? GetProductName(outcomeData, lineItem.Product.ProductId);
      targetRow[ReportConstants.ClientReportSchemaColumns.Quantity.Name] = lineItem.Quantity;
      targetRow[ReportConstants.ClientReportSchemaColumns.LineTotal.Name] = FormatTotalCurrencyColumn(lineItem.Total, cart.CurrencyCode);
      // The same helper fills both columns: false sums allowances and true sums charges.
      targetRow[ReportConstants.ClientReportSchemaColumns.AllowanceSubtotal.Name] = GetCartLineAdjustments(false, cart, lineItem);
      targetRow[ReportConstants.ClientReportSchemaColumns.ChargeSubtotal.Name] = GetCartLineAdjustments(true, cart, lineItem);

      targetRow[ReportConstants.ClientReportSchemaColumns.StockStatus.Name] = GetColumnStringValue(GetCartLineStockStatus(lineItem));
      // A missing date comes back as DBNull.Value rather than null, which is how a DataRow column
      // stores an empty value.
      targetRow[ReportConstants.ClientReportSchemaColumns.ShippingDate.Name] = GetCartLineShippingDate(lineItem);

      // Shipping and payment methods are not read from the cart here; both columns get the
      // empty-string value.
      targetRow[ReportConstants.ClientReportSchemaColumns.ShippingMethod.Name] = GetColumnStringValue(string.Empty);
      targetRow[ReportConstants.ClientReportSchemaColumns.PaymentMethod.Name] = GetColumnStringValue(string.Empty);
    }

    protected virtual string GetCartLineAdjustments(bool isCharge, Cart cart, CartLine line)
    {
      // A line with no adjustments of its own yields an empty string, even if its sub-lines carry
      // some.
      if (line.Adjustments != null && line.Adjustments.Count > 0)
      {
        var includeLineItems = CommerceReportContext.Current.IncludeCartLineAdjustments;
        var subTotal = GetCartLineSubLineAllowance(isCharge, line, includeLineItems);
        return FormatToCurrencyColumn(subTotal, cart.CurrencyCode);
      }

      return string.Empty;
    }

    /// <summary>
    /// Sums the adjustments whose IsCharge matches the flag. For example, allowances of 2.00 and
    /// 3.00 with a 1.50 charge give 5.00 for false and 1.50 for true. With recurse set, each
    /// sub-line's sum is added depth-first.
    /// </summary>
    protected virtual decimal GetCartLineSubLineAllowance(bool isCharge, CartLine line, bool recurse)
    {
      decimal total = default(decimal);

      if (line.Adjustments != null)
      {
        foreach (var ca in line.Adjustments.Where(l => l.IsCharge == isCharge))
        {
          total = total + ca.Amount;
        }

        // Sub-lines are only visited when this line's own Adjustments list is non-null.
        if (recurse && line.SubLines != null)
        {
          foreach (var sl in line.SubLines)
          {
            total = total + GetCartLineSubLineAllowance(isCharge, sl, recurse);
          }
        }
      }

      return total;
    }

    protected virtual string GetCartLineStockStatus(CartLine line)
    {
      if (line.Product != null && line.Product.StockStatus != null)
      {
        return line.Product.StockStatus.Name;
      }

      return string.Empty;
    }

    protected virtual object GetCartLineInStockDate(CartLine line)
    {
      if (line.Product != null)
      {
        if (line.Product.InStockDate.HasValue)
        {
          return line.Product.InStockDate.Value;
        }
      }
      return DBNull.Value;
    }

    protected virtual object GetCartLineShippingDate(CartLine line)
    {
      if (line.Product != null)
      {
        if (line.Product.ShippingDate.HasValue)
        {
          return line.Product.ShippingDate.Value;
        }
      }
      return DBNull.Value;
    }
  }
}
