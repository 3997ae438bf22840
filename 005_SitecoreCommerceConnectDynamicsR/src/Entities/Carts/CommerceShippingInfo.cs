namespace Sitecore.Commerce.Connect.DynamicsRetail.Entities.Carts
{
  using System;
  using Sitecore.Commerce.Entities.Shipping;

  /// <summary>
  /// Shipping information of a cart or an order, with the name of the shipping method, the kind of delivery and, for
  /// electronic delivery, the e-mail address and message.
  /// </summary>
  [Serializable]
  public class CommerceShippingInfo : Sitecore.Commerce.Entities.Carts.ShippingInfo
  {
    public string ShippingMethodName
    {
      get { return this.GetPropertyValue("ShippingMethodName") as string; }
      set { this.SetPropertyValue("ShippingMethodName", value); }
    }

    public ShippingOptionType ShippingOptionType
    {
      get { return this.GetPropertyValue("ShippingOptionType") as ShippingOptionType; }
      set { this.SetPropertyValue("ShippingOptionType", value); }
    }

    public string ElectronicDeliveryEmail
    {
      get { return this.GetPropertyValue("ElectronicDeliveryEmail") as string; }
      set { this.SetPropertyValue("ElectronicDeliveryEmail", value); }
    }

    public string ElectronicDeliveryEmailContent
    {
      get { return this.GetPropertyValue("ElectronicDeliveryEmailContent") as string; }
      set { this.SetPropertyValue("ElectronicDeliveryEmailContent", value); }
    }
  }
}
