/*
 * Renders Razor templates and reads product property metadata out of template files.
 * RenderTemplate loads a .cshtml file from TemplatePath, compiles it with RazorTemplates, and
 * caches both the text and the compiled form per instance. GetProductDefinitionsFromTemplate
 * parses Render_DynamicsProductDefinitions.cshtml as an XML fragment into named definitions and a
 * master property list without duplicates. GetPredefinedProductProperties collects Property names
 * from a fixed set of templates. These results live in static fields shared by every instance. The
 * metadata files are read from a Templates folder under the application base directory, not from
 * TemplatePath.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DataExchange.Commerce.Models;
using RazorTemplates.Core;
using System.Xml;
using Sitecore.DataExchange;

namespace DataExchange.DynamicsRetail.Common.Plugins.Managers
{
  public class TemplateManager : IPlugin
  {
    /// <summary>
    /// A relative path, resolved against the process's current directory when the file is read.
    /// </summary>
    private const string DefaultTemplatePath = @".\Templates\";
    /// <summary>
    /// Filled by GetProductDefinitionsFromTemplate, appended to by SaveProperty, and shared across
    /// all instances.
    /// </summary>
    private static List<CommerceProductProperty> _productProperties;
    private static Dictionary<string, List<CommerceProductProperty>> _productDefinitions;
    private static List<string> _existingProductProperties;

    /// <summary>
    /// Per-instance caches keyed by template name; the first holds file text, the second the
    /// compiled template.
    /// </summary>
    private readonly Dictionary<string, string> _templateCachedUncompiled = new Dictionary<string, string>();
    private readonly Dictionary<string, ITemplate<object>> _templateCacheCompiled = new Dictionary<string, ITemplate<object>>();

    private string _templatePath;

    /// <summary>
    /// Null or empty falls back to DefaultTemplatePath. GetTemplate concatenates the path directly
    /// with the template name, so the value needs a trailing separator.
    /// </summary>
    public string TemplatePath
    {
      get
      {
        return !string.IsNullOrEmpty(_templatePath)
          ? _templatePath
          : DefaultTemplatePath;
      }
      set
      {
        _templatePath = value;
      }
    }

    public Dictionary<string, List<CommerceProductProperty>> ProductDefinitions
    {
      // The first access parses the file; later reads return the static dictionary.
      get { return _productDefinitions ?? (_productDefinitions = GetProductDefinitionsFromTemplate()); }
    }

    public List<CommerceProductProperty> ProductProperties
    {
      get
      {
        // Tests _productProperties because the same parse fills both fields, so one parse serves
        // both properties.
        if (_productProperties == null)
        {
          _productDefinitions = GetProductDefinitionsFromTemplate();
        }

        return _productProperties;
      }
    }

    /// <summary>
    /// Any failure to load, compile or render is rethrown as InvalidOperationException naming the
    /// template, with the cause as inner exception.
    /// </summary>
    public string RenderTemplate(string template, object data)
    {
      try
      {
        return GetCompiledTemplate(template).Render(data);
      }
      catch (Exception ex)
      {
        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template {0} failed to render", template), ex);
      }
    }

    /// <summary>
    /// Every call parses again and replaces both static collections, even if they were already
    /// filled.
    /// </summary>
    public Dictionary<string, List<CommerceProductProperty>> GetProductDefinitionsFromTemplate()
    {
      _productDefinitions = new Dictionary<string, List<CommerceProductProperty>>();
      // The master list starts with DisplayName, whose AxName is ProductName. Each definition list
      // is seeded with the same entry.
      _productProperties = new List<CommerceProductProperty>
            {
              new CommerceProductProperty
              {
                Name = "DisplayName",
                AxName = "ProductName",
                IsVariant = false
              }
            };

      var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", "Render_DynamicsProductDefinitions.cshtml");
      if (!File.Exists(filePath))
      {
        throw new FileNotFoundException(filePath);
      }

      // Fragment conformance lets the file hold several top-level elements instead of one root.
      var settings = new XmlReaderSettings
      {
        ConformanceLevel = ConformanceLevel.Fragment
      };

      using (var reader = XmlReader.Create(filePath, settings))
      {
        var productDefinition = new List<CommerceProductProperty>
                {
                  new CommerceProductProperty
                  {
                    Name = "DisplayName",
                    AxName = "ProductName",
                    IsVariant = false
                  }
                };

        // Holds the name from the most recent definition element. A definition with no name
        // attribute reuses the previous name, which is empty at first, and Dictionary.Add then
        // throws on the repeated key.
        string productDefName = string.Empty;
        while (reader.Read())
        {
          switch (reader.NodeType)
          {
            case XmlNodeType.Element:
              if (reader.Name.Equals("definition", StringComparison.OrdinalIgnoreCase))
              {
                if (reader.HasAttributes)
                {
                  while (reader.MoveToNextAttribute())
                  {
                    if (reader.Name.Equals("name", StringComparison.OrdinalIgnoreCase))
                    {
                      productDefName = reader.Value;
                      break;
                    }
                  }
                }
              }
              else if (reader.Name.Equals("defproperty", StringComparison.OrdinalIgnoreCase))
              {
                // Properties go into the list currently being built, so any that appear before a
                // definition element end up in the next definition to close.
                SaveProperty(reader, productDefinition, false);
              }
              else if (reader.Name.Equals("defvariantproperty", StringComparison.OrdinalIgnoreCase))
              {
                SaveProperty(reader, productDefinition, true);
              }
              break;
            case XmlNodeType.EndElement:
              if (reader.Name.Equals("definition", StringComparison.OrdinalIgnoreCase))
              {
                // On the closing tag the list is stored and a fresh list, again seeded with
                // DisplayName, is started. A self-closing definition element raises no EndElement
                // and is never stored.
                _productDefinitions.Add(productDefName, productDefinition);

                productDefinition = new List<CommerceProductProperty>
                {
                  new CommerceProductProperty
                  {
                    Name = "DisplayName",
                    AxName = "ProductName",
                    IsVariant = false
                  }
                };
              }
              break;
          }
        }
      }

      return _productDefinitions;
    }

    /// <summary>
    /// The cached list is reused only while it is non-empty. If the templates yield no names, all
    /// files are read again on every call.
    /// </summary>
    public List<string> GetPredefinedProductProperties()
    {
      if (_existingProductProperties != null && _existingProductProperties.Any())
      {
        return _existingProductProperties;
      }

      // Each of the eleven files below must exist under Templates, or FileNotFoundException is
      // thrown.
      _existingProductProperties = new List<string>();

      GetExistingProductPropertiesFromTemplate("PlugIn_BasicIsWasPricing.cshtml", _existingProductProperties);
      GetExistingProductPropertiesFromTemplate("PlugIn_CategoryPricing.cshtml", _existingProductProperties);
      GetExistingProductPropertiesFromTemplate("PlugIn_DynamicCategories.cshtml", _existingProductProperties);
      GetExistingProductPropertiesFromTemplate("Properties_BackOrder.cshtml", _existingProductProperties);
      GetExistingProductPropertiesFromTemplate("Properties_Base.cshtml", _existingProductProperties);
      GetExistingProductPropertiesFromTemplate("Properties_Catalog.cshtml", _existingProductProperties);
      GetExistingProductPropertiesFromTemplate("Properties_Inventory.cshtml", _existingProductProperties);
      GetExistingProductPropertiesFromTemplate("Properties_LifeCycle.cshtml", _existingProductProperties);
      GetExistingProductPropertiesFromTemplate("Properties_PhysicalProduct.cshtml", _existingProductProperties);
      GetExistingProductPropertiesFromTemplate("Properties_PreOrder.cshtml", _existingProductProperties);
      GetExistingProductPropertiesFromTemplate("Properties_Search.cshtml", _existingProductProperties);

      return _existingProductProperties;
    }

    private ITemplate<object> GetCompiledTemplate(string templateName)
    {
      ITemplate<object> compiledTemplate;
      // A name's first use compiles the text from GetTemplate; later uses return the cached
      // compiled template.
      if (_templateCacheCompiled.ContainsKey(templateName))
      {
        compiledTemplate = _templateCacheCompiled[templateName];
      }
      else
      {
        compiledTemplate = Template.Compile(GetTemplate(templateName));
        _templateCacheCompiled.Add(templateName, compiledTemplate);
      }

      return compiledTemplate;
    }

    /// <summary>
    /// Adds the name attribute of each Property element, matching tag and attribute names
    /// case-insensitively. Names already present are skipped, using the case-sensitive comparison
    /// of List.Contains.
    /// </summary>
    private void GetExistingProductPropertiesFromTemplate(string templateName, List<string> existingProperties)
    {
      var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Templates", templateName);
      if (!File.Exists(filePath))
      {
        throw new FileNotFoundException(filePath);
      }

      var settings = new XmlReaderSettings
      {
        ConformanceLevel = ConformanceLevel.Fragment
      };

      using (var reader = XmlReader.Create(filePath, settings))
      {
        while (reader.Read())
        {
          if (reader.NodeType != XmlNodeType.Element || !reader.Name.Equals("Property", StringComparison.OrdinalIgnoreCase))
          {
            continue;
          }

          if (!reader.HasAttributes)
            continue;
          while (reader.MoveToNextAttribute())
          {
            if (!reader.Name.Equals("name", StringComparison.OrdinalIgnoreCase))
              continue;
            var propertyTemplateName = reader.Value;
            if (!existingProperties.Contains(propertyTemplateName))
            {
              existingProperties.Add(propertyTemplateName);
            }
            break;
          }
        }
      }
    }

    /// <summary>
    /// Reads the axName attribute, then takes the element's text as the property name. E.g. a
    /// defproperty with axName "ItemId" and text "Sku" gives Name "Sku" and AxName "ItemId".
    /// Without axName, AxName is "Sku" too.
    /// </summary>
    private void SaveProperty(XmlReader reader, List<CommerceProductProperty> productDefinition, bool isVariant)
    {
      var axApName = string.Empty;
      if (reader.HasAttributes)
      {
        while (reader.MoveToNextAttribute())
        {
          if (reader.Name.Equals("axName", StringComparison.OrdinalIgnoreCase))
          {
            axApName = reader.Value;
            break;
          }
        }
      }
      // Moves from the attribute position to the next node. The name is that node's value, so the
      // text must follow the start tag directly.
      reader.Read();
      var propertyName = reader.Value;

      axApName = string.IsNullOrEmpty(axApName) ? propertyName : axApName;

      var productDefinitionProperty = new CommerceProductProperty
      {
        Name = propertyName,
        AxName = axApName,
        IsVariant = isVariant
      };
      productDefinition.Add(productDefinitionProperty);

      // The property always goes into the definition, but enters the shared master list only once
      // per name, compared ignoring case. The first occurrence wins.
      if (_productProperties.Any(k => k.Name.Equals(propertyName, StringComparison.OrdinalIgnoreCase)))
      {
        return;
      }

      _productProperties.Add(productDefinitionProperty);
    }

    /// <summary>
    /// Reads each template file once per name. Any read error is reported as FileNotFoundException
    /// carrying the attempted path.
    /// </summary>
    private string GetTemplate(string template)
    {
      if (_templateCachedUncompiled.ContainsKey(template))
      {
        return _templateCachedUncompiled[template];
      }

      try
      {
        // E.g. "RenderProduct" with the default path reads ".\Templates\RenderProduct.cshtml".
        var templateString = File.ReadAllText(TemplatePath + template + ".cshtml");
        _templateCachedUncompiled.Add(template, templateString);

        return templateString;
      }
      catch (Exception)
      {
        throw new FileNotFoundException("Template was not found.", TemplatePath + template + ".cshtml");
      }
    }
  }
}
