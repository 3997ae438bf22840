/*
 * Lists a customer's sales orders as OrderHeader entities through the extended order service.
 * Process reads the typed request and result from the pipeline args and opens one client for the
 * call. It sets Success from the response errors, then translates each returned order using the
 * request's customer id and shop name. An ArgumentException becomes a failure message, and
 * base.Process runs after the try block either way.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.Orders
{
  using System;
  using System.Linq;
  using System.Collections.Generic;
  using OrderService;
  using Sitecore.Commerce.Pipelines;
  using Sitecore.Commerce.Entities;
  using Sitecore.Commerce.Entities.Orders;
  using Sitecore.Commerce.Services.Orders;
  using Sitecore.Diagnostics;

  /// <summary>
  /// The GetVisitorOrders processor class.
  /// </summary>
  public class GetVisitorOrders : DynamicsPipelineServiceProcessor<IExtendedOrderServiceChannel>
  {
    /// <summary>
    /// Gets or sets the entity factory to be used when returning Orders or OrderHeaders on request.
    /// </summary>
    public IEntityFactory EntityFactory { get; set; }


    public GetVisitorOrders(IEntityFactory entityFactory)
    {
      Assert.IsNotNull(entityFactory, "entityFactory");

      this.EntityFactory = entityFactory;
    }

    /// <summary>
    /// The process method.
    /// </summary>
    /// <param name="args">The Visitor Orders pipeline arguments.</param>
    public override void Process(ServicePipelineArgs args)
    {
      GetVisitorOrdersRequest request;
      GetVisitorOrdersResult result;

      PipelineUtility.ValidateArguments(args, out request, out result);

      try
      {
        Assert.IsNotNull(request.CustomerID, "request.CustomerID");

        using (IExtendedOrderServiceChannel client = this.GetClient())
        {
          SalesOrderCollectionResponse response = client.GetSalesOrdersByCustomerExtended(request.CustomerID, true);

          // check errors
          result.Success = PipelineUtility.HandleResponseErrors(response.Errors, result);

          // A null order collection leaves OrderHeaders untouched while Success can stay true, so
          // a customer with no orders is not treated as an error.
          if (result.Success && response.SalesOrders != null)
          {
            // ToList runs every translation here, so OrderHeaders holds a finished list rather
            // than a deferred query over the response.
            List<OrderHeader> headers = response.SalesOrders.Select(order => this.TranslateOrderToOrderHeaderEntity(order, result, request.CustomerID, request.ShopName)).ToList();

            result.OrderHeaders = headers;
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
