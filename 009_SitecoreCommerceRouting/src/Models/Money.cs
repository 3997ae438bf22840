/*
 * An amount with its currency code; no rounding or currency checks here.
 */
namespace Sitecore.Commerce.Routing.Models
{
    public class Money
    {
        public decimal Value { get; set; }
        public string Currency { get; set; }
    }
}
