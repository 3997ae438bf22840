/*
 * Builds a channel's commerce model tree in Sitecore from an XML extract. Process resolves the web
 * API endpoint, sets the channel's Models folder path and ensures its subfolders exist. It then
 * loads every extension block with its property names, walks the extract, and hands each Property
 * node to SyncProperty and each Definition node to SyncDefinition. Both sync methods create items
 * through ExecuteCreate and rely on the endpoint, paths and extension list that Process fills, so
 * they only work after Process has run. Product definitions get ghost items for extension-block
 * properties, and child properties already supplied by those blocks are skipped.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Processors
{
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Exceptions;
    using Sitecore.Commerce.Routing.Models;
    using Sitecore.Commerce.Routing.Processors;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints;
    using Sitecore.Services.Core.Model;   
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Xml;

    [ExcludeFromCodeCoverage]
    public class GenerateModel : BaseProcessor
    {
        /// <summary>
        /// Set at the start of Process, and every create and folder call in this class goes through
        /// it, so it is null until Process runs.
        /// </summary>
        private EndpointLanvaRa _commerceEndpoint;
        /// <summary>
        /// Filled by Process with one entry per folder under the extension block models root, each
        /// holding its child item names as properties. Lookups use First by display name, and
        /// Process appends without clearing, so on a reused instance First keeps returning the
        /// blocks from the earliest run.
        /// </summary>
        private readonly List<ModelExtension> _modelExtensions = new List<ModelExtension>();
        private string _channelPath = "";
        /// <summary>
        /// Channel path plus the models folder name, e.g. a channel named Web gives
        /// /sitecore/Commerce/Commerce Channels/Web/Models; it is empty until Process sets it.
        /// </summary>
        private string _modelsFolderFullPath = "";
        private string _modelsFolderName = "Models";

        /// <summary>
        /// Creates one property item under Properties from a Property node; the name and dataType
        /// attributes must be present because their Value is read without a null check, while the
        /// other attributes are optional.
        /// </summary>
        public void SyncProperty(RouteContext routeContext, XmlNode node)
        {
            var path = _modelsFolderFullPath + "/Properties";

            var propertyName = node.Attributes["name"].Value;
            
            // Each Replace removes every occurrence of the marker anywhere in the name, not only a
            // leading one, and the checks run in this order, so cy_Price becomes Price and a name
            // such as Multi_Value becomes MultValue.
            if (propertyName.Contains("cy_"))
            {
                propertyName = propertyName.Replace("cy_", "");
            }
            if (propertyName.Contains("fp_"))
            {
                propertyName = propertyName.Replace("fp_", "");
            }
            if (propertyName.Contains("i_"))
            {
                propertyName = propertyName.Replace("i_", "");
            }
            if (propertyName.Contains("f_"))
            {
                propertyName = propertyName.Replace("f_", "");
            }
            if (propertyName.Contains("dt_"))
            {
                propertyName = propertyName.Replace("dt_", "");
            }

            // ItemName gets the stripped name while NativeName keeps the raw attribute value, so
            // the original name is still sent with the item.
            var model = new ItemModel
            {
                {"ItemName", propertyName},
                {"TemplateID", "{030E76BD-913C-4066-B0D9-2461333425BF}"},
                {"Data Type", node.Attributes["dataType"].Value},
                {"NativeName", node.Attributes["name"].Value}
            };

            // The two search flags are added only when the attribute is exactly "1"; any other
            // value or a missing attribute leaves the field out of the model.
            if (node.Attributes["IsFreeTextSearchable"] != null && node.Attributes["IsFreeTextSearchable"].Value == "1")
            {
                model.Add("IncludeInTextSearch", "1");
            }

            if (node.Attributes["IncludeInSpecSearch"] != null && node.Attributes["IncludeInSpecSearch"].Value == "1")
            {
                model.Add("IncludeInSpecSearch", "1");
            }

            // MinValue and MaxValue are copied as given whenever present, without parsing.
            if (node.Attributes["MinValue"] != null)
            {
                model.Add("MinValue", node.Attributes["MinValue"].Value);
            }

            if (node.Attributes["MaxValue"] != null)
            {
                model.Add("MaxValue", node.Attributes["MaxValue"].Value);
            }

            // A built-in property swaps TemplateID to a second template, overriding the default
            // set in the initializer.
            if (node.Attributes["BuiltIn"] != null && node.Attributes["BuiltIn"].Value == "1")
            {
                model.Add("BuiltIn", "1");
                model["TemplateID"] = "{E95EFBE5-4468-4990-A376-B0BC7E90B749}";
            }

            _commerceEndpoint.ExecuteCreate(path, model);
        }

        /// <summary>
        /// Creates a definition item under Definitions, then one child item per property node,
        /// placing variant properties in a Variants subfolder.
        /// </summary>
        public void SyncDefinition(RouteContext routeContext, XmlNode node)
        {
            var path = _modelsFolderFullPath + "/Definitions";

            var name = node.Attributes["name"].Value;

            var definitionType = node.Attributes["DefinitionType"].Value;

            // Only product and category are expected; any other type is logged but not rejected,
            // so the definition is still created with the same template and without product
            // extensions.
            switch (definitionType)
            {
                case "product":
                case "category":
                    break;
                default:
                    routeContext.Tracking.LogException("SyncDefinition - Unknown definition type:" + definitionType);
                    break;
            }

            var model = new ItemModel
            {
                {"ItemName", name},
                {"TemplateID", "{41573B51-20B3-442B-A4C5-7783ECB784B6}"} 
            };

            // Product definitions reference two extension blocks by ID joined with a pipe, e.g.
            // idA|idB; First throws InvalidOperationException if either block was not loaded by
            // Process.
            if (definitionType == "product")
            {
                model["Extensions"] = _modelExtensions.First(p => p.Name == "BaseProperties").Id + "|" +
                                      _modelExtensions.First(p => p.Name == "BasicIsWasPricing").Id;
            }

            _commerceEndpoint.ExecuteCreate(path, model);

            // Collects the property names the attached blocks already supply, so the child loop
            // below can skip them; a category adds nothing here and keeps all its child
            // properties.
            var knownProperties = new List<ModelExtensionProperty>();

            switch (definitionType)
            {
                // For a product, BaseProperties and BasicIsWasPricing properties are recorded and
                // created as ghost items under the definition, while the Property block's names
                // are only recorded, so matching children are skipped without any item made for
                // them.
                case "product":

                    foreach (var x in _modelExtensions.First(p => p.Name == "BaseProperties").Properties)
                    {
                        knownProperties.Add(x);

                        var m = new ItemModel
                        {
                            {"ItemName", x.Name},
                            {"TemplateID", "{A2B2CEF0-C9B2-4DB5-A584-3E116BCA1B54}"} // ghost
                        };

                        _commerceEndpoint.ExecuteCreate(path + "/" + name, m);
                    }

                    AddModelPropertiesToList(knownProperties, "BasicIsWasPricing", true, path + "/" + name);

                    foreach (var x in _modelExtensions.First(p => p.Name == "Property").Properties)
                    {
                        knownProperties.Add(x);
                    }

                    break;
            }

            // Makes the Variants EnsureFolder call run at most once per definition, on the first
            // variant node.
            var variantBlockFolderDone = false;
            foreach (XmlNode childNode in node.ChildNodes)
            {
                bool isVariant = false;
                var templateId = "{8BFEA87E-AD94-4449-A9A8-C12559FC52B6}"; // definition property
                // Any child name other than these two keeps the definition-property template and
                // is created directly under the definition.
                switch (childNode.Name)
                {
                    case "DefProperty":
                        break;
                    case "DefVariantProperty":

                        if (!variantBlockFolderDone)
                        {
                            _commerceEndpoint.EnsureFolder("Variants", string.Format(
                               CultureInfo.InvariantCulture, _modelsFolderFullPath + "/Definitions/{0}",
                                    name));
                        }
                        variantBlockFolderDone = true;
                        isVariant = true;
                        templateId = "{AA333046-C1E8-49FC-8200-47298BBB1C64}";
                        break;
                }

                // Matches the node's InnerText against block property names exactly and
                // case-sensitively.
                if (knownProperties.Exists(p => p.Name == childNode.InnerText))
                {
                    continue;
                }

                var m = new ItemModel
                {
                    {"ItemName", childNode.InnerText},
                    {"TemplateID", templateId}
                };

                // Variant properties go to name/Variants, e.g. Definitions/Shirt/Variants, the
                // folder ensured above.
                var actualPath = path + "/" + name;

                if (isVariant)
                {
                    actualPath += "/Variants";
                }

                _commerceEndpoint.ExecuteCreate(actualPath, m);
            }
        }

        /// <summary>
        /// Always adds the block's properties to the list; with addAsGhost true it also creates one
        /// ghost item per property under path.
        /// </summary>
        public void AddModelPropertiesToList(List<ModelExtensionProperty> properties, string modelName, bool addAsGhost, string path)
        {
            // First throws if Process loaded no block with this name; properties are appended to
            // the caller's list in block order.
            foreach (var x in _modelExtensions.First(p => p.Name == modelName).Properties)
            {
                properties.Add(x);

                if (addAsGhost)
                {
                    var m = new ItemModel
                    {
                        {"ItemName", x.Name},
                        {"TemplateID", "{A2B2CEF0-C9B2-4DB5-A584-3E116BCA1B54}"} // ghost
                    };

                    _commerceEndpoint.ExecuteCreate(path, m);
                }

            }
        }

        /// <summary>
        /// Creates an extension block item named pathName under ExtensionBlocks and returns the new
        /// item's full path, the models path followed by /ExtensionBlocks/pathName.
        /// </summary>
        public string AddExtensionBlock(RouteContext routeContext, string pathName)
        {
            var path = _modelsFolderFullPath + "/ExtensionBlocks";

            var model = new ItemModel
            {
                {"ItemName", pathName},
                {"TemplateID", "{4ACA6E56-C77E-4209-8B56-5B06C600800A}"}
            };

            _commerceEndpoint.ExecuteCreate(path, model);

            return path + "/" + pathName;
        }

        /// <summary>
        /// Unlike SyncProperty, this uses the name unchanged for both ItemName and NativeName and
        /// creates the item at the caller's path rather than under Properties.
        /// </summary>
        public void AddProperty(string propertyName, string propertyPath, string propertyType)
        {
            var model = new ItemModel
            {
                {"ItemName", propertyName },
                {"TemplateID", "{030E76BD-913C-4066-B0D9-2461333425BF}"},
                {"Data Type", propertyType},
                {"NativeName", propertyName }
            };

            _commerceEndpoint.ExecuteCreate(propertyPath, model);
        }

        public override void Process(RouteContext routeContext)
        {
            // Must come first, because every later call here and in the sync methods uses this
            // endpoint.
            _commerceEndpoint = routeContext.ResolveToEndpoint().AsWebApi(routeContext);

            _modelsFolderName = "Models";
            // The path is built from the channel's display name, so two channels with the same
            // display name resolve to one Models folder.
            _channelPath = "/sitecore/Commerce/Commerce Channels/" + routeContext.SitecoreContext().SitecoreChannel.DisplayName;
            _modelsFolderFullPath = _channelPath + "/" + _modelsFolderName;

            // Models is ensured under the channel before its subfolders, which are then ensured
            // under the full Models path.
            _commerceEndpoint.EnsureFolder(_modelsFolderName, _channelPath);
            _commerceEndpoint.EnsureFolder("Properties", _modelsFolderFullPath);
            _commerceEndpoint.EnsureFolder("Definitions", _modelsFolderFullPath);
            _commerceEndpoint.EnsureFolder("ExtensionBlocks", _modelsFolderFullPath);
            _commerceEndpoint.EnsureFolder("Category Definitions", _modelsFolderFullPath);
            _commerceEndpoint.EnsureFolder("Product Definitions", _modelsFolderFullPath);

            // Each folder under this root is an extension block, and its child items become the
            // block's property names, read by display name.
            var extensionBlockFolders = _commerceEndpoint.GetItemsFromPath("/sitecore/Commerce/Commerce Extension Blocks/Models");
            foreach (var extensionBlockFolder in extensionBlockFolders)
            {
                var extensionBlock = new ModelExtension
                {
                    Name = extensionBlockFolder["DisplayName"] as string,
                    Id = extensionBlockFolder["ItemID"] as string
                };

                var modelExtensions = _commerceEndpoint.GetItemsFromPath("/sitecore/Commerce/Commerce Extension Blocks/Models/" + extensionBlock.Name);

                foreach (var item in modelExtensions)
                {
                    var property = new ModelExtensionProperty
                    {
                        Name = item["DisplayName"] as string
                    };

                    extensionBlock.Properties.Add(property);
                }

                _modelExtensions.Add(extensionBlock);
            }

            var xmlDocument = new XmlDocument();

            // RenderedExtract must be well-formed XML; LoadXml throws XmlException otherwise.
            xmlDocument.LoadXml(routeContext.RenderedExtract);

            // Takes the first child of the third top-level node as the container of Property and
            // Definition nodes, so the extract must keep that layout or this lookup fails.
            var node = xmlDocument.ChildNodes[2].ChildNodes[0];

            foreach (XmlNode childNode in node.ChildNodes)
            {
                // Nodes are handled in document order, so items are created as they appear;
                // comment nodes and any other names are passed over.
                switch (childNode.Name)
                {
                    case "#comment":
                        continue;
                    case "Property":
                        SyncProperty(routeContext, childNode);
                        break;
                    case "Definition":
                        SyncDefinition(routeContext, childNode);
                        break;
                }
            }
        }
    }
}
