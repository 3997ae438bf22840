/*
 * Request and result pair for translating a Dynamics order into a CommerceOrder. Neither adds
 * anything to its base type.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
  using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;

  public class TranslateOrderToEntityRequest : TranslateDynamicsToEntityRequest
  {
    #region Constructors

    public TranslateOrderToEntityRequest()
    {
    }

    #endregion Constructors
  }

  public class TranslateOrderToEntityResult : TranslateDynamicsToEntityResult<CommerceOrder>
  {
    #region Constructors

    public TranslateOrderToEntityResult()
    {
    }

    #endregion Constructors
  }

}
