/*
 * Defines card tender types as an EnumType with fixed numbers 0 to 3. Each static property builds
 * a fresh instance on every read, so instances are compared with == or Equals, which defer to the
 * base type, rather than by reference.
 */
namespace Sitecore.Commerce.Connect.DynamicsRetail.Entities.LoyaltyPrograms
{
  using System;
  using Sitecore.Commerce.Entities;

  [Serializable]
  public class LoyaltyCardTenderType : EnumType<LoyaltyCardTenderType>
  {
    public LoyaltyCardTenderType()
    {
    }

    public LoyaltyCardTenderType(int value, string name)
      : base(value, name)
    {
    }

    public static LoyaltyCardTenderType AsCardTender
    {
      get { return new LoyaltyCardTenderType(0, "AsCardTender"); }
    }

    public static LoyaltyCardTenderType AsContactTender
    {
      get { return new LoyaltyCardTenderType(1, "AsContactTender"); }
    }

    public static LoyaltyCardTenderType NoTender
    {
      get { return new LoyaltyCardTenderType(2, "NoTender"); }
    }

    public static LoyaltyCardTenderType Blocked
    {
      get { return new LoyaltyCardTenderType(3, "Blocked"); }
    }

    public static implicit operator int(LoyaltyCardTenderType value)
    {
      // A null value converts to 0, the same number as AsCardTender.
      return !object.ReferenceEquals(value, null) ? value.Value : 0;
    }

    public static implicit operator LoyaltyCardTenderType(int value)
    {
      // An instance built from a number has an empty name; for example 3 gives Value 3 but not the
      // name "Blocked".
      return new LoyaltyCardTenderType(value, string.Empty);
    }

    public static bool operator !=(LoyaltyCardTenderType first, LoyaltyCardTenderType second)
    {
      // Negates == so both operators agree, including for null operands.
      return !(first == second);
    }

    public static bool operator ==(LoyaltyCardTenderType first, LoyaltyCardTenderType second)
    {
      // Two null operands compare equal; a null left operand is otherwise unequal.
      return object.ReferenceEquals(first, second) || (!object.ReferenceEquals(first, null) && first.Equals(second));
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }
  }
}
