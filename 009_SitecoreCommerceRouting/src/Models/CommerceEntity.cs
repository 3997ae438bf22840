/*
 * Base entity adding ids, a list of extension blocks and an XML escaping helper. Extension blocks
 * are kept separately from the inherited ExtensionContexts, and resolving one does not set its
 * ParentContext.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Sitecore.Commerce.Routing.Contexts;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
    public class CommerceEntity : CommerceContext
    {
        public string Id { get; set; }
        public string ExternalId { get; set; }
        public string ExternalSettings { get; set; }
        public readonly List<CommerceContext> ExtensionBlocks = new List<CommerceContext>();

        /// <summary>
        /// Returns an existing block of type T or creates and stores one. If T is not a
        /// CommerceContext, the "as" cast gives null, so a null entry is added and each call
        /// returns a fresh T.
        /// </summary>
        public T ResolveExtensionBlock<T>(RouteContext routeContext) where T : class
        {
            var existing = ExtensionBlocks.OfType<T>().FirstOrDefault();

            if (existing != null)
            {
                return existing;
            }

            var model = System.Activator.CreateInstance<T>();

            var newBlock = model as CommerceContext;

            ExtensionBlocks.Add(newBlock);

            return model;
        }

        /// <summary>
        /// "&amp;" is replaced first so the entities added later are not escaped twice. "|" and "="
        /// become spaces, e.g. "a&lt;b|c" gives "a&amp;lt;b c". A null input throws.
        /// </summary>
        public string XmlEncode(string input)
        {
            return
                input.Replace("&", "&amp;")
                    .Replace("<", "&lt;")
                    .Replace(">", "&gt;")
                    .Replace("\"", "&quot;")
                    .Replace("'", "&apos;")
                    .Replace("|", " ")
                    .Replace("=", " ");
        }
    }
}
