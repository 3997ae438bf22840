/*
 * Default per-run Dynamics context. It holds the sync token, the channel and its configuration,
 * catalogs, categories and channel attributes. Collections start empty, and each instance gets its
 * own TemplateManager. Product definitions and properties are delegated to the TemplateManager,
 * whose backing fields are static, so every instance sees the same data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DataExchange.Commerce.Models;
using DataExchange.DynamicsRetail.Common.Plugins.Managers;
using Microsoft.Dynamics.Commerce.Runtime.DataModel;
using System.Linq;
using CommerceEntity = DataExchange.Commerce.Models.CommerceEntity;

namespace DataExchange.DynamicsRetail.Common.Plugins.Contexts
{
  public class BaseDynamicsPipelineContext : IDynamicsPipelineContext
  {
    private Dictionary<long, List<Product>> _changedProducts;

    #region Constructor

    public BaseDynamicsPipelineContext()
    {
      Catalogs = new List<ProductCatalog>();
      Categories = new List<Category>();
      ChannelAttributes = new Collection<AttributeProduct>();
      TemplateManager = new TemplateManager();
    }

    #endregion

    public virtual string SyncToken { get; set; }
    public virtual OnlineChannel Channel { get; set; }
    public virtual ChannelConfiguration ChannelConfiguration { get; set; }
    public virtual ICollection<ProductCatalog> Catalogs { get; set; }
    public virtual ICollection<Category> Categories { get; set; }
    public virtual ICollection<AttributeProduct> ChannelAttributes { get; set; }
    public virtual TemplateManager TemplateManager { get; set; }
    public virtual string RenderTemplateName { get; set; }
    /// <summary>
    /// The first read parses the definitions template file. Because the results sit in static
    /// fields, replacing TemplateManager does not reset them.
    /// </summary>
    public virtual Dictionary<string, List<CommerceProductProperty>> ProductDefinitions { get { return TemplateManager.ProductDefinitions; } }
    public virtual List<CommerceProductProperty> ProductProperties { get { return TemplateManager.ProductProperties; } }
    public virtual List<string> ExistingProductProperties { get { return TemplateManager.GetPredefinedProductProperties(); } }
    /// <summary>
    /// The dictionary is created on first read; after that this instance always returns the same
    /// one.
    /// </summary>
    public virtual Dictionary<long, List<Product>> ChangedProducts { get { return _changedProducts ?? (_changedProducts = new Dictionary<long, List<Product>>()); } }


    #region Public Methods

    public virtual string GetChannelLanguages()
    {
      // Requires Channel to be set. Each language id becomes a specific culture name and is
      // appended with a comma; e.g. "en-us" and "fr" give "en-US,fr-FR,". An unrecognised id makes
      // CreateSpecificCulture throw.
      var channelLanguageString = Channel.ChannelLanguages.Select(channelLanguage => System.Globalization.CultureInfo.CreateSpecificCulture(channelLanguage.LanguageId).Name).Aggregate(string.Empty, (current, channelString) => current + channelString + ",");
      // Removes the trailing comma. With no languages the result stays the empty string.
      if (channelLanguageString.Length > 0)
      {
        channelLanguageString = channelLanguageString.TrimEnd(',');
      }

      return channelLanguageString;
    }

    #endregion
  }
}
