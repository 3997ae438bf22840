namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;

    /// <summary>
    /// Request for translating a CommerceParty into a back office address.
    /// </summary>
    public class TranslateEntityToAddressRequest : TranslateEntityToDynamicsRequest<CommerceParty>
    {
    }

    /// <summary>
    /// The result of translating a CommerceParty into a back office address.
    /// </summary>
    public class TranslateEntityToAddressResult : TranslateEntityToDynamicsResult
    {
    }
}
