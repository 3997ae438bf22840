// Stand-in for the commerce framework's cart rule conditions: each measures the visitor's carts (a total or a
// quantity) for comparison with the condition's value.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sitecore.Commerce.Contacts;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Services.Carts;
using Sitecore.Configuration;
using Sitecore.Rules;
using Sitecore.Rules.Conditions;

namespace Sitecore.Commerce.Rules
{
    /// <summary>
    /// A condition on the visitor's carts, loaded through the configured cart service provider.
    /// </summary>
    public abstract class CartCondition<T> : OperatorCondition<T> where T : RuleContext
    {
        public ContactFactory ContactFactory { get; set; } = new ContactFactory();

        public CartServiceProvider CartServiceProvider { get; set; } = (CartServiceProvider)Factory.CreateObject("cartServiceProvider", true);

        /// <summary>
        /// The value compared with, as text.
        /// </summary>
        public string Value { get; set; }

        protected decimal GetPredefinedValue()
        {
            return decimal.Parse(this.Value, CultureInfo.InvariantCulture);
        }
    }
}

namespace Sitecore.Commerce.Rules.Conditions
{
    public abstract class CartTotalCondition<T> : CartCondition<T> where T : RuleContext
    {
        protected decimal GetCartMetrics(List<Cart> carts)
        {
            return carts.Where(c => c?.Total != null).Sum(c => c.Total.Amount);
        }
    }

    public abstract class TotalProductQuantityCondition<T> : CartCondition<T> where T : RuleContext
    {
        protected decimal GetCartMetrics(List<Cart> carts)
        {
            return carts.Where(c => c != null).SelectMany(c => c.Lines).Sum(l => (decimal)l.Quantity);
        }
    }

    public abstract class SpecificProductQuantityCondition<T> : CartCondition<T> where T : RuleContext
    {
        public string ProductId { get; set; }

        protected decimal GetCartMetrics(List<Cart> carts)
        {
            return carts.Where(c => c != null).SelectMany(c => c.Lines).Where(l => l.Product?.ProductId == this.ProductId).Sum(l => (decimal)l.Quantity);
        }
    }
}
