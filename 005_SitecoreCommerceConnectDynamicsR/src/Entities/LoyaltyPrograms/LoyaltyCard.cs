/*
 * Extends the commerce loyalty card with its program statuses and tender type, both kept in the
 * base property bag by name.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Entities.LoyaltyPrograms
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using Sitecore.Commerce.Entities.LoyaltyPrograms;

  [Serializable]
  public class LoyaltyCard : Sitecore.Commerce.Entities.LoyaltyPrograms.LoyaltyCard
  {
    public LoyaltyCard()
    {
      // Seeds an empty list so LoyaltyPrograms is not null on a new card.
      this.LoyaltyPrograms = new List<LoyaltyProgramStatus>().AsReadOnly();
    }

    public ReadOnlyCollection<LoyaltyProgramStatus> LoyaltyPrograms
    {
      get
      {
        return this.GetPropertyValue("LoyaltyPrograms") as ReadOnlyCollection<LoyaltyProgramStatus>;
      }

      set
      {
        this.SetPropertyValue("LoyaltyPrograms", value);
      }
    }

    public LoyaltyCardTenderType CardTenderType
    {
      get
      {
        // Yields null when the value was never set.
        return (LoyaltyCardTenderType)this.GetPropertyValue("CardTenderType");
      }

      set
      {
        this.SetPropertyValue("CardTenderType", value);
      }
    }
  }
}
