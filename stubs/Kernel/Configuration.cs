// Stand-in for the host platform's configuration: reads every App_Config/Include/**/*.config under the site or
// program folder, merged into one <sitecore> node, and builds settings, databases and objects from it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Sitecore.Data;

namespace Sitecore.Configuration
{
    public static class ConfigReader
    {
        private static XmlNode root;

        /// <summary>
        /// The site folder in a web application, the program's folder otherwise.
        /// </summary>
        public static string RootFolder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// The merged &lt;sitecore&gt; node, read once.
        /// </summary>
        public static XmlNode Root
        {
            get { return root ?? (root = Load()); }
        }

        private static XmlNode Load()
        {
            var document = new XmlDocument();
            var sitecore = document.AppendChild(document.CreateElement("sitecore"));
            var include = Path.Combine(RootFolder, "App_Config", "Include");
            if (!Directory.Exists(include))
                return sitecore;
            // Every file is sorted by its full path, so files in subfolders and files in their
            // parent folder are mixed in one alphabetical order. Sitecore instead reads the files
            // of a folder before that folder's subfolders.
            foreach (var file in Directory.GetFiles(include, "*.config", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                var patch = new XmlDocument();
                patch.Load(file);
                var node = patch.SelectSingleNode("/configuration/sitecore");
                if (node != null)
                    Merge(sitecore, node);
            }

            return sitecore;
        }

        /// <summary>
        /// Elements with a type attribute (processors, objects) are appended; any other element is
        /// merged into the one with the same name and name attribute, later attributes winning.
        /// </summary>
        private static void Merge(XmlNode target, XmlNode patch)
        {
            foreach (XmlNode child in patch.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element)
                    continue;
                var name = child.Attributes["name"]?.Value;
                // Patch instructions such as patch:before, patch:after, patch:delete and
                // patch:attribute are not applied in this stub. Their elements and attributes are
                // copied in as written, whereas Sitecore carries them out when it merges the
                // include files.
                var existing = child.Attributes["type"] != null ? null : target.ChildNodes.OfType<XmlElement>()
                    .FirstOrDefault(e => e.Name == child.Name && e.GetAttribute("name") == (name ?? string.Empty) && !e.HasAttribute("type"));
                if (existing == null)
                {
                    target.AppendChild(target.OwnerDocument.ImportNode(child, true));
                    continue;
                }

                foreach (XmlAttribute attribute in child.Attributes)
                    existing.SetAttribute(attribute.Name, attribute.Value);
                if (!child.HasChildNodes || child.ChildNodes.OfType<XmlElement>().Any())
                    Merge(existing, child);
                else
                    existing.InnerText = child.InnerText;
            }
        }
    }

    /// <summary>
    /// State of the client session: its language is the context language.
    /// </summary>
    public static class State
    {
        public static string ClientLanguage
        {
            get { return Context.Language.Name; }
        }
    }

    public static class Settings
    {
        public static string GetSetting(string name)
        {
            return GetSetting(name, string.Empty);
        }

        public static string GetSetting(string name, string defaultValue)
        {
            var node = ConfigReader.Root.SelectSingleNode("settings/setting[@name='" + name + "']") as XmlElement;
            // The value is returned exactly as written. Sitecore would first replace $(name)
            // variables declared with sc.variable, which this stub does not do.
            return node == null ? defaultValue : node.GetAttribute("value");
        }
    }

    public static class Factory
    {
        /// <summary>
        /// Builds the object at /sitecore/{configPath}; a missing node gives null, or throws when
        /// assert is true.
        /// </summary>
        public static object CreateObject(string configPath, bool assert)
        {
            var node = ConfigReader.Root.SelectSingleNode(configPath.TrimStart('/'));
            if (node == null)
            {
                if (assert)
                    throw new InvalidOperationException("Could not create object. Config path: " + configPath);
                return null;
            }

            return CreateObject(node, assert);
        }

        public static object CreateObject(XmlNode configNode, bool assert)
        {
            var element = (XmlElement)configNode;
            if (element.HasAttribute("ref"))
                return CreateObject(element.GetAttribute("ref"), assert);
            if (!element.HasAttribute("type"))
                return element.InnerText;

            var type = GetType(element.GetAttribute("type"));
            var parameters = element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "param").Select(e => CreateObject(e, assert)).ToArray();
            var constructor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == parameters.Length);
            if (constructor == null)
                throw new InvalidOperationException("No constructor with " + parameters.Length + " parameters on " + type.FullName);
            var instance = constructor.Invoke(constructor.GetParameters().Select((p, i) => Convert(parameters[i], p.ParameterType)).ToArray());

            foreach (var child in element.ChildNodes.OfType<XmlElement>().Where(e => e.Name != "param"))
            {
                var property = type.GetProperty(child.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property != null && property.CanWrite)
                    property.SetValue(instance, Convert(CreateObject(child, assert), property.PropertyType));
            }

            return instance;
        }

        /// <summary>
        /// Resolves "Type, Assembly", loading the assembly from the application folder.
        /// </summary>
        public static Type GetType(string typeName)
        {
            var parts = typeName.Split(new[] { ',' }, 2);
            var type = parts.Length == 2 ? Assembly.Load(parts[1].Trim()).GetType(parts[0].Trim()) : Type.GetType(typeName);
            if (type == null)
                throw new InvalidOperationException("Could not resolve type name: " + typeName);
            return type;
        }

        public static Database GetDatabase(string name)
        {
            return Database.GetDatabase(name);
        }

        private static object Convert(object value, Type targetType)
        {
            if (value == null || targetType.IsInstanceOfType(value))
                return value;
            if (targetType.IsEnum)
                return Enum.Parse(targetType, (string)value, true);
            return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(targetType) ?? targetType, CultureInfo.InvariantCulture);
        }
    }
}
