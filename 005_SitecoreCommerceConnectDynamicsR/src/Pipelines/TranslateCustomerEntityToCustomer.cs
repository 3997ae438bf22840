namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using Sitecore.Commerce.Entities.Customers;

    /// <summary>
    /// Request for translating a CommerceCustomer into a back office customer.
    /// </summary>
    public class TranslateCustomerEntityToCustomerRequest : TranslateEntityToDynamicsRequest<CommerceCustomer>
    {
    }

    /// <summary>
    /// The result of translating a CommerceCustomer into a back office customer.
    /// </summary>
    public class TranslateCustomerEntityToCustomerResult : TranslateEntityToDynamicsResult
    {
    }
}
