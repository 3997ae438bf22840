/*
 * A rule condition that compares a metric of the current visitor's "Default" cart on the context
 * site against the rule's predefined value, using the operator the rule selected. Execute takes
 * the user id from the contact factory. If the visitor is signed in and known, it uses the
 * commerce user's external id instead. It then loads the cart through the cart service provider
 * and passes a one-item list to the base class's GetCartMetrics. The user repository is built from
 * configuration in the constructor.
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
    public class CartTotalCondition<T> : Sitecore.Commerce.Rules.Conditions.CartTotalCondition<T> where T : RuleContext
    {
        private IUserRepository _userRepository;

        public CartTotalCondition()
        {
            // The true argument makes creation fail when "sitecoreUserRepository" is not
            // configured.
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
                // Rejects null so that Execute can call Get without checking.
                Assert.ArgumentNotNull(value, "value");
                this._userRepository = value;
            }
        }

        protected override bool Execute(T ruleContext)
        {
            var site = Context.Site;
            // The site name selects which cart is loaded, so a call with no context site fails
            // here.
            Assert.IsNotNull(site, Translate.Text("Context site cannot be null."));

            string userId = this.ContactFactory.GetUserId();
            // Anonymous visitors keep the contact-factory id, and so do signed-in visitors whose
            // commerce user is not found.
            if (Context.User.IsAuthenticated)
            {
                CommerceUser user = this.UserRepository.Get(userId);
                if (user != null)
                {
                    userId = user.ExternalId;
                }
            }

            // Only the cart named "Default" is considered.
            var loadCartRequest = new LoadCartByNameRequest(site.Name, "Default", userId);

            var cart = this.CartServiceProvider.LoadCart(loadCartRequest).Cart;

            // The base metric takes a list, so the single cart is wrapped in one.
            var carts = new List<Cart> { cart };

            // Example: when the metric equals the predefined value, CompareTo gives 0, so Equal,
            // GreaterThanOrEqual and LessThanOrEqual return true and the other three return false.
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
            // Reached for any operator other than the six handled above.
            throw new System.InvalidOperationException(Translate.Text("Operator is not supported."));
        }
    }
}
