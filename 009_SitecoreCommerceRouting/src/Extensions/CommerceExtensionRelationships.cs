/*
 * Extension that owns one RelationshipsContext, created with the instance and never replaced, so
 * every reader shares it.
 */
using System.Diagnostics.CodeAnalysis;
using Sitecore.Commerce.Routing.Contexts;
using Sitecore.Commerce.Routing.Models;

namespace Sitecore.Commerce.Routing.Extensions
{
    [ExcludeFromCodeCoverage]
    public class CommerceExtensionRelationships : CommerceExtension
    {
		private readonly RelationshipsContext _context = new RelationshipsContext();
		public RelationshipsContext Context => _context;
    }
}
