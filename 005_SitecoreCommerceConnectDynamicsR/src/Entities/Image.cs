/*
 * Holds an image's alt text and URL, mapped to the JSON keys AltText and Url.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Entities
{
  using Newtonsoft.Json;

  public class Image
  {
    [JsonProperty("AltText")]
    public string AltText { get; set; }

    [JsonProperty("Url")]
    public string Url { get; set; }
  }
}
