namespace Sitecore.Commerce.Connect.DynamicsRetail.Services.LoyaltyPrograms
{
    using Sitecore.Diagnostics;

    /// <summary>
    /// Defines the UpdateLoyaltyCardId request.
    /// </summary>
    public class UpdateLoyaltyCardIdRequest : DynamicsRequest
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateLoyaltyCardIdRequest"/> class.
        /// </summary>
        /// <param name="customerId">The customer identifier.</param>
        /// <param name="cardNumber">The card number.</param>
        /// <param name="cartId">The cart id.</param>
        public UpdateLoyaltyCardIdRequest(string customerId, string cardNumber, string cartId)
        {
            // All three values are checked for null before any is stored, so a failed check leaves
            // no partly set request. Only null is rejected here; an empty customer id, card number
            // or cart id passes through to the pipeline. The properties have public setters, so
            // later code can still set them to null after construction.
            Assert.IsNotNull(customerId, "customerId");
            Assert.IsNotNull(cardNumber, "cardNumber");
            Assert.IsNotNull(cartId, "cartId");
            this.CustomerId = customerId;
            this.CardNumber = cardNumber;
            this.CartId = cartId;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the customer identifier.
        /// </summary>
        /// <value>
        /// The customer id.
        /// </value>
        public string CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the loyalty card number.
        /// </summary>
        /// <value>
        /// The loyalty card number.
        /// </value>
        public string CardNumber { get; set; }

        /// <summary>
        /// Gets or sets the cart identifier.
        /// </summary>
        /// <value>
        /// The cart identifier.
        /// </value>
        public string CartId { get; set; }

        #endregion
    }
}
