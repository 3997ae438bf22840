namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    /// <summary>
    /// Maps runtime addresses to the SDK's address view model.
    /// </summary>
    public static class ExtendedAddressMapper
    {
        /// <summary>
        /// Returns a view model address with the fields of the runtime address; null gives null.
        /// </summary>
        /// <param name="address">The runtime address.</param>
        /// <returns>The view model address.</returns>
        public static Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.Address ConvertToViewModel(Microsoft.Dynamics.Commerce.Runtime.DataModel.Address address)
        {
            if (address == null)
            {
                return null;
            }

            return new Microsoft.Dynamics.Retail.Ecommerce.Sdk.Core.Models.Address
            {
                RecordId = address.RecordId,
                Name = address.Name,
                Street = address.Street,
                City = address.City,
                State = address.State,
                ZipCode = address.ZipCode,
                Country = address.Country,
                Phone = address.Phone,
                Email = address.Email
            };
        }
    }
}
