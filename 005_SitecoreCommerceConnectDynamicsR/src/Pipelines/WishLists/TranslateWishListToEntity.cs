/*
 * Converts a wish-list object from Dynamics Retail into a WishList entity. The destination comes
 * from the entity factory, the base translation runs first, and header fields are then read from
 * the source through dynamic member access. Each source line is sent through the
 * translate.wishListLineToEntity pipeline, and the translated lines are stored on the entity as a
 * read-only list.
 */
using Sitecore.Commerce.Entities.WishLists;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines.WishLists
{
    public class TranslateWishListToEntity : TranslateDynamicsToEntity<TranslateWishListToEntityRequest, TranslateWishListToEntityResult, WishList>
    {
        public TranslateWishListToEntity(Sitecore.Commerce.Entities.IEntityFactory entityFactory)
            : base(entityFactory)
        {
        }

        protected override void Translate(TranslateWishListToEntityRequest request, object source, Sitecore.Commerce.Entities.WishLists.WishList destination)
        {
            base.Translate(request, source, destination);

            destination.ExternalId = (source as dynamic).Id;
            destination.CustomerId = (source as dynamic).CustomerId;
            // UserId is filled from the source's CustomerId as well, so both properties hold the
            // same value.
            destination.UserId = (source as dynamic).CustomerId;
            // A null or empty source name is stored as an empty string, so Name is never null.
            destination.Name = ((source as dynamic).Name == null || string.IsNullOrEmpty((source as dynamic).Name)) ? string.Empty : (source as dynamic).Name;
            // A null IsFavorite on the source becomes false.
            destination.IsFavorite = (source as dynamic).IsFavorite ?? false;
            // The shop name comes from the current Sitecore site, not from the source, so this
            // needs a site context.
            destination.ShopName = Context.Site.Name;

            // Use a translator to translate items in list.
            var wishListLines = new Collection<WishListLine>();
            // With no source line collection, Lines ends up as an empty list rather than null.
            if ((source as dynamic).WishListLines != null)
            {
                foreach (dynamic line in (source as dynamic).WishListLines)
                {
                    var result = new TranslateWishListLineToEntityRequest { TranslateSource = line };
                    // Every line goes through its own pipeline run, and its translated entity is
                    // added in source order.
                    var translateLineToEntityResult = PipelineUtility.RunDynamicsConnectPipeline<TranslateWishListLineToEntityRequest, TranslateWishListLineToEntityResult>("translate.wishListLineToEntity", result);
                    wishListLines.Add(translateLineToEntityResult.TranslatedEntity);
                }
            }

            // The collection is copied to a list and wrapped read-only before being assigned.
            destination.Lines = wishListLines.ToList().AsReadOnly();
        }

        protected override WishList GetTranslateDestination(TranslateWishListToEntityRequest request)
        {
            // The destination is created through the entity factory under the "WishList" name
            // instead of being constructed directly.
            return EntityFactory.Create<WishList>("WishList");
        }
    }
}
