/*
 * Resolves image names to item IDs. The children of an image root item are loaded through
 * Context.ItemModelRepository once per root and cached in a concurrent dictionary. They are then
 * matched by item name, ignoring case. GetImages resolves several names in parallel and joins the
 * distinct found IDs with '|'. It falls back to the default image id when the input is empty or
 * nothing is found.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sitecore.DataExchange.Contexts;
using Sitecore.DataExchange;
using Sitecore.Services.Core.Model;

namespace DataExchange.DynamicsRetail.Common.Plugins.Managers
{
  public class ImagesManager : IPlugin
  {
    private readonly ConcurrentDictionary<string, IEnumerable<ItemModel>> _images;

    public ImagesManager()
    {
      _images = new ConcurrentDictionary<string, IEnumerable<ItemModel>>();
    }

    public string GetImageGuid(string imagesRootItemId, string imageName, PipelineContext pipelineContext)
    {
      IEnumerable<ItemModel> items;
      // Only roots that have children are cached, so a root with none queries the repository again
      // on every call.
      if (!_images.TryGetValue(imagesRootItemId, out items))
      {
        if (Context.ItemModelRepository == null)
        {
          throw new ArgumentException("Item model repository can not be null");
        }

        // Guid.Parse throws FormatException if the root id is not a GUID string.
        items = Context.ItemModelRepository.GetChildren(Guid.Parse(imagesRootItemId));

        if (!items.Any())
        {
          pipelineContext.PipelineBatchContext.Logger.Warn("Images no found under item '{0}'", imagesRootItemId);

          return string.Empty;
        }

        // If another thread cached the same root first, TryAdd keeps that list and this call still
        // uses its own.
        _images.TryAdd(imagesRootItemId, items);
      }

      // The match ignores case. Items without an ItemName key, or with a null value, are skipped.
      var imageItem = items.FirstOrDefault(i => i.ContainsKey("ItemName") && i["ItemName"] != null && ((string)i["ItemName"]).ToLowerInvariant().Equals(imageName.ToLowerInvariant(), StringComparison.OrdinalIgnoreCase));

      if (imageItem == null)
      {
        pipelineContext.PipelineBatchContext.Logger.Warn("Missing image '{0}'", imageName);

        return string.Empty;
      }

      if (imageItem.ContainsKey("ItemID") && imageItem["ItemID"] != null)
      {
        // "B" formats the ID as hyphenated hex digits inside braces.
        return new Guid(imageItem["ItemID"].ToString()).ToString("B");
      }

      return string.Empty;
    }

    public string GetImages(string imagesRootItemId, string defaultImageId, string[] imageNamesArray, PipelineContext pipelineContext)
    {
      if (imageNamesArray == null || imageNamesArray.Length == 0)
      {
        // Null or empty input returns the default id unchanged, which may itself be null.
        return defaultImageId;
      }

      // Slots follow input positions. A slot stays null where its name is empty or unresolved.
      var imagesGuidsArray = new string[imageNamesArray.Length];

      Parallel.ForEach(imageNamesArray, dynamicsImageId =>
      {
        // IndexOf finds the first occurrence, so repeated names write to the same slot.
        var index = Array.IndexOf(imageNamesArray, dynamicsImageId);

        if (string.IsNullOrEmpty(dynamicsImageId))
        {
          return;
        }

        var imageGuid = GetImageGuid(imagesRootItemId, dynamicsImageId, pipelineContext);

        if (!string.IsNullOrEmpty(imageGuid))
        {
          imagesGuidsArray[index] = imageGuid;
        }
      });

      // If nothing resolved, slot 0 takes the default. E.g. ["a","b"] with neither found returns
      // just defaultImageId.
      if (!imagesGuidsArray.Any(i => !string.IsNullOrEmpty(i)))
      {
        //Default Product image configuration
        imagesGuidsArray[0] = defaultImageId;
      }

      // Empty slots are dropped and duplicates removed. E.g. slots {X}, null, {Y} give "{X}|{Y}".
      return string.Join("|", imagesGuidsArray.Where(i => !string.IsNullOrEmpty(i)).Distinct());
    }
  }
}
