/*
 * Carries a Status string and a list of ValidationError entries. Errors starts empty and can be
 * added to, but outside code cannot replace the list.
 */
using System.Collections.Generic;

namespace Sitecore.Commerce.UX.Merchandising
{
  using System.Diagnostics.CodeAnalysis;
  public class UpdateActionResult
    {
      public UpdateActionResult ()
      {
      }
      public string Status { get; set; }

      [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
      public List<ValidationError> Errors { get; private set; } = new List<ValidationError>();
    }
}
