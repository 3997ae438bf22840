/*
 * A rule condition that tests a metric of the current visitor's "Default" cart on the context site
 * against the rule's predefined value with the rule's operator. Execute starts from the contact
 * factory's user id. When the visitor is authenticated and a matching commerce user exists, it
 * switches to that user's external id. It loads the cart through the cart service provider and
 * hands a one-item list to the base class's GetCartMetrics. The user repository comes from
 * configuration when the condition is constructed.
 */
using Sitecore.Commerce.Connect.DynamicsRetail.Services.Carts;
using Sitecore.Commerce.Connect.CommerceServer.Orders.Pipelines;
using Sitecore.Commerce.Data.Customers;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Customers;
using Sitecore.Commerce.Rules;
using Sitecore.Commerce.Rules.Conditions;
using Sitecore.Configuration;
using Sitecore.Diagnostics;
using Sitecore.Globalization;
using Sitecore.Rules;
using Sitecore.Rules.Conditions;
using System.Collections.Generic;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Rules.Conditions
{
    public class SpecificProductQuantityCondition<T> : Sitecore.Commerce.Rules.Conditions.SpecificProductQuantityCondition<T> where T : RuleContext
    {
        private IUserRepository _userRepository;

        public SpecificProductQuantityCondition()
        {
            // Creation fails instead of returning nothing when "sitecoreUserRepository" is
            // missing, because of the true argument.
            this.UserRepository = (IUserRepository)Factory.CreateObject("sitecoreUserRepository", true);
        }

        protected internal IUserRepository UserRepository
        {
            get
            {
                return this._userRepository;
            }

            set
            {
                // Null is refused so that Execute may call Get directly.
                Assert.ArgumentNotNull(value, "value");
                this._userRepository = value;
            }
        }

        protected override bool Execute(T ruleContext)
        {
            var site = Context.Site;
            // The cart is looked up by site name, so a missing context site stops execution here.
            Assert.IsNotNull(site, Translate.Text("Context site cannot be null."));

            string userId = this.ContactFactory.GetUserId();
            // Anonymous visitors, and signed-in visitors with no commerce user record, keep the
            // contact-factory id.
            if (Context.User.IsAuthenticated)
            {
                CommerceUser user = this.UserRepository.Get(userId);
                if (user != null)
                {
                    userId = user.ExternalId;
                }
            }

            // Always loads the cart named "Default" for this site and user.
            var loadCartRequest = new LoadCartByNameRequest(site.Name, "Default", userId);

            var cart = this.CartServiceProvider.LoadCart(loadCartRequest).Cart;

            // GetCartMetrics takes a list, so the one cart is wrapped.
            var carts = new List<Cart> { cart };

            // Example: when the metric is above the predefined value, CompareTo is positive, so
            // GreaterThan, GreaterThanOrEqual and NotEqual return true and the other three return
            // false.
            switch (this.GetOperator())
            {
                case ConditionOperator.Equal:
                    return this.GetCartMetrics(carts).CompareTo(this.GetPredefinedValue()) == 0;
                case ConditionOperator.GreaterThan:
                    return this.GetCartMetrics(carts).CompareTo(this.GetPredefinedValue()) > 0;
                case ConditionOperator.GreaterThanOrEqual:
                    return this.GetCartMetrics(carts).CompareTo(this.GetPredefinedValue()) >= 0;
                case ConditionOperator.LessThan:
                    return this.GetCartMetrics(carts).CompareTo(this.GetPredefinedValue()) < 0;
                case ConditionOperator.LessThanOrEqual:
                    return this.GetCartMetrics(carts).CompareTo(this.GetPredefinedValue()) <= 0;
                case ConditionOperator.NotEqual:
                    return this.GetCartMetrics(carts).CompareTo(this.GetPredefinedValue()) != 0;
            }
            // Any operator outside the six cases above ends here.
            throw new System.InvalidOperationException(Translate.Text("Operator is not supported."));
        }
    }
}
