/*
 * Declares a service contract with one operation that takes and returns nothing.
 */
using System.ServiceModel;

namespace Sitecore.Commerce.Remote
{
    [ServiceContract]
    public interface IOrderService
    {
        [OperationContract]
        void DoWork();
    }
}
