/*
 * Fetches one committed sales order by its confirmation id through the extended order service and
 * puts the translated Order on the result. Process takes the typed request and result out of the
 * pipeline args and opens a fresh client for the single call. The response's errors decide
 * Success, and a successful response with no order counts as a failure. A caught ArgumentException
 * becomes a failure message, and base.Process runs after the try block either way.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Orders
{
  using System;
  using System.Globalization;
  using OrderService;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Entities;
  using Sitecore.Commerce.Entities.Orders;
  using Sitecore.Commerce.Services.Orders;
  using Sitecore.Diagnostics;
  using Sitecore.Globalization;

  /// <summary>
  /// Gets the visitor's order detail.
  /// </summary>
  public class GetVisitorOrderDetail : DynamicsPipelineServiceProcessor<IExtendedOrderServiceChannel>
  {
    /// <summary>
    /// Gets or sets the entity factory to be used when returning Orders or OrderHeaders on request.
    /// </summary>
    public IEntityFactory EntityFactory { get; set; }

    /// <summary>
    /// The factory is required, so a null one stops construction at the assertion.
    /// </summary>
    public GetVisitorOrderDetail(IEntityFactory entityFactory)
    {
      Assert.IsNotNull(entityFactory, "entityFactory");

      this.EntityFactory = entityFactory;
    }

    /// <summary>
    /// The process method.
    /// </summary>
    /// <param name="args">The Visitor Order Detail pipeline arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      GetVisitorOrderRequest request;
      GetVisitorOrderResult result;

      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        // The order id is passed to the service as the confirmation id.
        Assert.IsNotNull(request.OrderID, "request.OrderID");

        using (IExtendedOrderServiceChannel client = this.GetClient())
        {
          SalesOrderResponse response = client.GetCommittedSalesOrderByConfirmationIdExtended(request.OrderID, true);

          // check errors
          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

          // Translation happens only when the response reported no error.
          if (result.Success)
          {
            if (response.SalesOrder != null)
            {
              Order order = this.TranslateOrderToEntity(response.SalesOrder, result);
              result.Order = order;
            }
            else
            {
              // A successful call that returns no order, for example for an unknown id, still ends
              // as a failure with a localized not-found message that names the id.
              result.Success = false;
              result.SystemMessages.Add(
                PipelineUtility.CreateMessage(
                  string.Format(
                    CultureInfo.InvariantCulture,
                    Translate.Text("Order {0} was not found."),
                    request.OrderID)));
            }
          }
        }
      }
      catch (ArgumentException ex)
      {
        result.Success = false;
        result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
      }

      base.Process(args);
    }
  }
}
