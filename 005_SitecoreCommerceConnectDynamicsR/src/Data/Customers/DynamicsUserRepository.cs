/*
 * Picks the domain for commerce users from the current site, falling back to the repository's
 * default domain.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Data.Customers
{
  using System;
  using Sitecore.Commerce.Entities;
  using Sitecore.Security.Domains;

  public class DynamicsUserRepository : Sitecore.Commerce.Data.Customers.SitecoreUserRepository
  {
    public DynamicsUserRepository(
      IEntityFactory entityFactory,
      string serializationProperty,
      string domain,
      string role)
      : base(entityFactory, serializationProperty, domain, role)
    {
    }

    protected override string GetDomain()
    {
      // Falls back when there is no site, no domain, an empty domain name, or the name "sitecore"
      // in any casing.
      if (Sitecore.Context.Site == null || Sitecore.Context.Site.Domain == null || string.IsNullOrEmpty(Sitecore.Context.Site.Domain.Name) || Sitecore.Context.Site.Domain.Name.Equals("sitecore", StringComparison.OrdinalIgnoreCase))
      {
        return this.DefaultDomain;
      }

      return Sitecore.Context.Site.Domain.Name;
    }
  }
}
