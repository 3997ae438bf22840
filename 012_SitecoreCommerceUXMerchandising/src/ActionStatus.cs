/*
 * A plain data holder that pairs a string Id with an IsFavorite flag.
 */
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.UX.Merchandising
{
  [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Parity with OOB SPEAK Control")]
  internal class ActionStatus
  {
    public string Id { get; set; }

    public bool IsFavorite { get; set; }
  }
}
