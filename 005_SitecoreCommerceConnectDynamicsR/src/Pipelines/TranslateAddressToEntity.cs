namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;

    /// <summary>
    /// Request for translating a back office address into a CommerceParty.
    /// </summary>
    public class TranslateAddressToEntityRequest : TranslateDynamicsToEntityRequest
    {
    }

    /// <summary>
    /// The result of translating a back office address into a CommerceParty.
    /// </summary>
    public class TranslateAddressToEntityResult : TranslateDynamicsToEntityResult<CommerceParty>
    {
    }
}
