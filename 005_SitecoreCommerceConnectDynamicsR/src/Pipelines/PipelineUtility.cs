using System;
using System.Collections.Generic;
using System.Linq;

using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Commerce.Connect.CommerceServer.Catalog;
using Sitecore.Commerce.Connect.CommerceServer.Search;
using Sitecore.Commerce.Connect.CommerceServer.Search.Models;
using Sitecore.Commerce.Pipelines;
using Sitecore.Commerce.Services;
using Sitecore.ContentSearch;
using Sitecore.Data.Items;

using CommerceConstants = Sitecore.Commerce.Constants;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
  using Sitecore.Data;

  /// <summary>
  ///   Defines a set of utility methods to help when working with Sitecore Commerce Pipelines.
  /// </summary>
  public static class PipelineUtility
  {
    /// <summary>
    /// Gets the name of the language that the current commerce user is using.
    /// </summary>
    public static string CurrentLanguageName => Context.Language.Name;

    #region Dynamics Connect Pipelines Utility

    /// <summary>
    /// Executes a Dynamics Connect pipeline.
    /// </summary>
    /// <typeparam name="TRequest">The type of the request.</typeparam>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    /// <param name="pipelineName">The name of the pipeline to run.</param>
    /// <param name="request">The request.</param>
    /// <returns>A new result object.</returns>
    public static TResult RunDynamicsConnectPipeline<TRequest, TResult>(string pipelineName, TRequest request)
        where TRequest : ServiceProviderRequest where TResult : ServiceProviderResult, new()
    {
      // A new TResult is handed to the pipeline so its processors have a result to fill in; the as
      // cast returns null if a processor replaces it with another type.
      ServicePipelineArgs args = new ServicePipelineArgs(request, new TResult());
      Sitecore.Pipelines.CorePipeline.Run(pipelineName, args);
      return args.Result as TResult;
    }

    #endregion

    #region Service Provider Pipelines Utility

    /// <summary>
    /// Creates a System Message to record any exceptions.
    /// </summary>
    /// <param name="ex">The ex.</param>
    /// <returns>A <see cref="SystemMessage"/> object.</returns>
    internal static SystemMessage CreateMessage(Exception ex)
    {
      SystemMessage message = new SystemMessage { Message = ex.Message };
      // The inner message is appended only when it adds something; a case-insensitive duplicate of
      // the outer message is dropped. For example, "Timeout" with inner "timeout" gives "Timeout",
      // while inner "socket closed" gives "Timeout - socket closed".
      if (ex.InnerException != null && !ex.Message.Equals(ex.InnerException.Message, StringComparison.OrdinalIgnoreCase))
      {
        message.Message += " - " + ex.InnerException.Message;
      }

      return message;
    }

    /// <summary>
    /// Handles Dynamics response errors.
    /// </summary>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    /// <param name="errors">The errors.</param>
    /// <param name="result">The result.</param>
    /// <returns><c>true</c> if no errors are found; otherwise <c>false</c>.</returns>
    internal static bool HandleResponseErrors<TResult>(dynamic errors, TResult result) where TResult : ServiceProviderResult
    {
      // The error list is read through dynamic, so it must expose Length and yield items with
      // ErrorMessage and ErrorCode; anything else fails at run time.
      if (errors.Length == 0)
      {
        return true;
      }

      foreach (var error in errors)
      {
        if (!string.IsNullOrEmpty(error.ErrorMessage))
        {
          result.SystemMessages.Add(new SystemMessage { Message = error.ErrorMessage });
        }
        else
        {
          // The error code is used when the message is null or empty, so each error still adds one
          // message.
          result.SystemMessages.Add(new SystemMessage { Message = error.ErrorCode });
        }
      }

      return false;
    }

    internal static SystemMessage CreateMessage(string message)
    {
      return new SystemMessage { Message = message };
    }

    internal static void ValidateArguments<TRequest, TResult>(ServicePipelineArgs args, out TRequest request, out TResult result)
        where TRequest : ServiceProviderRequest
        where TResult : ServiceProviderResult
    {
      Diagnostics.Assert.ArgumentNotNull(args, "args");
      Diagnostics.Assert.ArgumentNotNull(args.Request, "args.Request");
      Diagnostics.Assert.ArgumentNotNull(args.Request.RequestContext, "args.Request.RequestContext");
      Diagnostics.Assert.ArgumentNotNull(args.Result, "args.Result");

      // The as casts give null on a type mismatch, and the asserts below turn that into an error
      // naming the expected and actual types.
      request = args.Request as TRequest;
      result = args.Result as TResult;

      Diagnostics.Assert.IsNotNull(
          request,
          "The parameter args.Request was not of the expected type.  Expected {0}.  Actual {1}.",
          typeof(TRequest).Name,
          args.Request.GetType().Name);
      Diagnostics.Assert.IsNotNull(
          result,
          "The parameter args.Result was not of the expected type.  Expected {0}.  Actual {1}.",
          typeof(TResult).Name,
          args.Result.GetType().Name);
    }

    #endregion

    #region Basket Pipeline Utility

    internal static IEnumerable<string> CreateBasketErrors(IEnumerable<SystemMessage> systemMessages)
    {
      // No messages yields null, not an empty list, so callers must check for null.
      if (!systemMessages.Any())
      {
        // No error was found
        return null;
      }

      // Convert the system messages to list of strings
      List<string> errors = systemMessages.Select(systemMessage => systemMessage.Message).ToList();

      return errors;
    }

    #endregion

    /// <summary>
    /// Searches the commerce product by name or variant id.
    /// </summary>
    /// <param name="id">The product item's name or variant item's id.</param>
    /// <param name="catalogs">The catalogs.</param>
    /// <param name="searchOptions">The search options.</param>
    /// <param name="variants">The variants retrieved by the product id.</param>
    internal static Item SearchProductById(string id, IEnumerable<string> catalogs, CommerceSearchOptions searchOptions, out List<Item> variants)
    {
      ICommerceSearchManager searchManager = CommerceTypeLoader.CreateInstance<ICommerceSearchManager>();
      // Products are always looked up in the master index, whatever database the caller is working
      // in.
      var index = searchManager.GetIndex("master");
      Item product = null;
      // The out list starts empty so callers get a list even when nothing is found.
      variants = new List<Item>();

      using (var context = index.CreateSearchContext())
      {
        // The query keeps only product items in the current language whose name or variant id
        // equals the given id, so a variant id finds its parent product. The projection keeps just
        // the item id, uri and catalog name, which is all the loop below needs.
        var products = context.GetQueryable<CommerceProductSearchResultItem>()
            .Where(item => item.CommerceSearchItemType == "Product")
            .Where(item => item.Name == id || item["variantid"] == id)
            .Where(item => item.Language == CurrentLanguageName)
            .Select(p => new CommerceProductSearchResultItem
            {
              ItemId = p.ItemId,
              Uri = p.Uri,
              CatalogName = p.CatalogName
            });

        if (products.Any<CommerceProductSearchResultItem>())
        {
          foreach (var p in products)
          {
            // Only the first match whose catalog is in the given list is used; matches from other
            // catalogs are skipped, so the product stays null if none qualify.
            if (catalogs.Contains(p.CatalogName))
            {
              product = p.GetItem();
              break;
            }
          }

          if (product != null)
          {
            // Variants are the product's direct children built on the commerce product variant
            // template; other children are left out. If no product is found, the list stays empty
            // and is never null.
            variants = product.Children.Where(c => CatalogUtility.IsItemDerivedFromCommerceTemplate(c, ID.Parse(CommerceConstants.KnownTemplateIds.CommerceProductVariantTemplate))).ToList();
          }
        }
      }

      return product;
    }
  }
}
