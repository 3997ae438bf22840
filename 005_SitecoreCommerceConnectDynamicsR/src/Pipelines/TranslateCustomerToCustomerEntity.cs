namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using Sitecore.Commerce.Entities.Customers;

    /// <summary>
    /// Request for translating a back office customer into a CommerceCustomer.
    /// </summary>
    public class TranslateCustomerToCustomerEntityRequest : TranslateDynamicsToEntityRequest
    {
    }

    /// <summary>
    /// The result of translating a back office customer into a CommerceCustomer.
    /// </summary>
    public class TranslateCustomerToCustomerEntityResult : TranslateDynamicsToEntityResult<CommerceCustomer>
    {
    }
}
