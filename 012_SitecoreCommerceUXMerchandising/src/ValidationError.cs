/*
 * Describes one validation failure. ValidationHelper fills ControlId and ErrorMessage.
 */
namespace Sitecore.Commerce.UX.Merchandising
{
  public class ValidationError
  {
    public string ErrorMessage { get; set; }

    public string ControlId { get; set; }

    public string ParentId { get; set; }

    public string Group { get; set; }
  }
}
