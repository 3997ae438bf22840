/*
 * Request and result pair for translating a Dynamics order item into a CommerceCartLine. Both use
 * only what their base types provide.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
  using Sitecore.Commerce.Connect.CommerceServer.Orders.Models;

  public class TranslateOrderItemToEntityRequest : TranslateDynamicsToEntityRequest
  {
    #region Constructors

    public TranslateOrderItemToEntityRequest()
    {
    }

    #endregion Constructors
  }

  public class TranslateOrderItemToEntityResult : TranslateDynamicsToEntityResult<CommerceCartLine>
  {
    #region Constructors

    public TranslateOrderItemToEntityResult()
    {
    }

    #endregion Constructors
  }
}
