namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using Sitecore.Commerce.Entities.Customers;

    /// <summary>
    /// Request for translating a CommerceUser into a back office customer.
    /// </summary>
    public class TranslateUserEntityToCustomerRequest : TranslateEntityToDynamicsRequest<CommerceUser>
    {
    }

    /// <summary>
    /// The result of translating a CommerceUser into a back office customer.
    /// </summary>
    public class TranslateUserEntityToCustomerResult : TranslateEntityToDynamicsResult
    {
    }
}
