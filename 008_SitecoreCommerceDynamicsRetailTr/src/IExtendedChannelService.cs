/*
 * Declares a WCF service contract with one operation, taking no arguments and returning an
 * ExtendedTenderTypesResponse.
 */
using System.ServiceModel;

namespace Sitecore.Commerce.DynamicsRetail.TransactionService
{
    /// <summary>
    /// Contract for DynamicsRetail functionality.
    /// </summary>
    [ServiceContract]
    public interface IExtendedChannelService
    {
        [OperationContract]
        ExtendedTenderTypesResponse GetChannelTenderTypesExtended();
    }
}
