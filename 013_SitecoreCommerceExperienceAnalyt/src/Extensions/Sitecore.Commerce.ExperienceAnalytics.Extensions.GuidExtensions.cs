/*
 * Formats a Guid in its default hyphenated form for use in dimension keys.
 */
namespace Sitecore.Commerce.ExperienceAnalytics.Extensions
{
  using System;

  public static class GuidExtensions
  {
    public static string ToStringValue(this Guid value) => value.ToString();
  }
}
