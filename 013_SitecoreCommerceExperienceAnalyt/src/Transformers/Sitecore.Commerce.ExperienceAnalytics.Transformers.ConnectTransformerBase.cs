/*
 * Base class for these dimension key transformers. Subclasses implement Transform, and
 * UnknownLabel stays "<unknown>" unless it is overridden.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Transformers
{
  using Sitecore.Globalization;
  using Sitecore.ExperienceAnalytics.Api.Response.DimensionKeyTransformers;

  public abstract class ConnectTransformerBase : IDimensionKeyTransformer
  {
    public abstract string Transform(string key, Language language);

    public virtual string UnknownLabel => "<unknown>";
  }
}
