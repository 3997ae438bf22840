/*
 * Copies a wish list's id, name, favorite flag and customer id onto a dynamic wish-list service
 * object, then sends each line through the "translate.entityToWishListLine" pipeline and stores
 * the translated lines as an array. Each line gets its own request with a new service WishListLine
 * as destination.
 */
using System.Linq;
using Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.WishLists;
using Sitecore.Commerce.Entities.WishLists;
using Sitecore.Diagnostics;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.WishLists
{
    using System.Collections.ObjectModel;

    using Sitecore.Commerce.Connect.DynamicsRetail.WishListService;

    /// <summary>
    /// Translate Entities To WishList
    /// </summary>
  public class TranslateEntityToWishList : TranslateEntityToDynamics<TranslateEntityToWishListRequest, TranslateEntityToWishListResult, Sitecore.Commerce.Entities.WishLists.WishList>
  {
    /// <summary>
    /// Translate the entity to wish list.
    /// </summary>
    /// <param name="source">The wish list.</param>
    /// <param name="destination">The destination.</param>
    /// <param name="result">The result.</param>
    protected override void Translate(Sitecore.Commerce.Entities.WishLists.WishList source, object destination, TranslateEntityToWishListResult result)
    {
      base.Translate(source, destination, result);
      dynamic dest = destination;
      dest.Id = source.ExternalId;
      dest.Name = source.Name;
      dest.IsFavorite = source.IsFavorite;
      dest.CustomerId = source.CustomerId;
      // Starts empty so a null or empty Lines collection still yields an empty array.
      var lines = new Collection<WishListLine>();

      if (source.Lines != null && source.Lines.Any())
      {
        // The query is lazy, so each line is wrapped and translated only as the loop reaches it,
        // and Cast throws InvalidCastException for any element that is not a WishListLine entity.
        foreach (var line in source.Lines.Cast<Sitecore.Commerce.Entities.WishLists.WishListLine>().Select(line => new TranslateEntityToWishListLineRequest
                                                                                         {
                                                                 TranslateSource = line,
                                                                 TranslateDestination = new WishListService.WishListLine()
                                                             }).Select(translateRequest => PipelineUtility.RunDynamicsConnectPipeline<TranslateEntityToWishListLineRequest, TranslateEntityToWishListLineResult>("translate.entityToWishListLine", translateRequest)))
        {
          // The as cast yields null for a result that is not a service WishListLine, and that null
          // is still added.
          lines.Add(line.TranslatedObject as WishListLine);
        }
      }

      dest.WishListLines = lines.ToArray();
    }
  }
}
