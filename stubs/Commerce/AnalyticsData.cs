// Stand-in for the commerce framework's analytics payloads (page-event custom values) and outcome data (outcome
// custom values), with their (de)serialisation: every property under its own name, strings as they are and any
// other value, entities included, as JSON text.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Sitecore.Commerce.Entities.Carts;
using Sitecore.Commerce.Entities.Customers;
using Sitecore.Commerce.Entities.Orders;
using Sitecore.Commerce.Entities.Prices;
using Sitecore.Data;

namespace Sitecore.Commerce.AnalyticsData
{
    /// <summary>
    /// Reads and writes an object's public properties as named values.
    /// </summary>
    public static class PayloadValues
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new AllPropertiesResolver(),
            Converters = { new IdConverter() },
            NullValueHandling = NullValueHandling.Ignore,
        };

        public static Dictionary<string, string> Write(object data)
        {
            return data.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                .Select(p => new { p.Name, Value = p.GetValue(data) })
                .Where(p => p.Value != null)
                .ToDictionary(p => p.Name, p => p.Value as string ?? JsonConvert.SerializeObject(p.Value, Settings));
        }

        /// <summary>
        /// Sets each property that has a value under its name; JSON text and JSON values are both read.
        /// </summary>
        public static void Read<T>(object data, IDictionary<string, T> values)
        {
            if (values == null)
                return;
            foreach (var property in data.GetType().GetProperties().Where(p => p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                T value;
                if (!values.TryGetValue(property.Name, out value) || value == null)
                    continue;
                var text = value as string;
                if (text != null)
                    property.SetValue(data, property.PropertyType == typeof(string) ? text : JsonConvert.DeserializeObject(text, property.PropertyType, Settings));
                else
                    property.SetValue(data, JToken.FromObject(value, JsonSerializer.Create(Settings)).ToObject(property.PropertyType, JsonSerializer.Create(Settings)));
            }
        }

        /// <summary>
        /// Every public property, whatever data-contract attributes a base class carries.
        /// </summary>
        private class AllPropertiesResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return base.CreateProperties(type, MemberSerialization.OptOut);
            }
        }

        private class IdConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(ID);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var text = reader.Value as string;
                return string.IsNullOrEmpty(text) ? null : new ID(text);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteValue(value.ToString());
            }
        }
    }

    public abstract class BaseAnalyticsData
    {
        public virtual Dictionary<string, object> Serialize()
        {
            return PayloadValues.Write(this).ToDictionary(v => v.Key, v => (object)v.Value);
        }

        public virtual void Deserialize(Dictionary<string, object> customValues)
        {
            PayloadValues.Read(this, customValues);
        }
    }

    public static class AnalyticsDataInitializerFactory
    {
        public static T Create<T>() where T : BaseAnalyticsData, new()
        {
            return new T();
        }
    }

    public class OrderGoalAnalyticsData : BaseAnalyticsData
    {
        public Order Order { get; set; }

        public Total Total { get; set; }

        public bool? IsOfflineOrder { get; set; }
    }

    public class CartLineAnalyticsData
    {
        public string ProductId { get; set; }

        public string ProductName { get; set; }

        public uint Quantity { get; set; }

        public CartLine CartLine { get; set; }
    }

    public class CartLinesAnalyticsData : BaseAnalyticsData
    {
        public Cart Cart { get; set; }

        public List<CartLineAnalyticsData> CartLines { get; set; } = new List<CartLineAnalyticsData>();
    }

    public class WishListLineAnalyticsData
    {
        public string ProductId { get; set; }
    }

    public class LinesAddedToWishListAnalyticsData : BaseAnalyticsData
    {
        public List<WishListLineAnalyticsData> WishListLines { get; set; } = new List<WishListLineAnalyticsData>();
    }

    public class LinesRemovedFromWishListAnalyticsData : LinesAddedToWishListAnalyticsData
    {
    }

    public class LinesUpdatedOnWishListAnalyticsData : LinesAddedToWishListAnalyticsData
    {
    }

    public class VisitedProductDetailsPageAnalyticsData : BaseAnalyticsData
    {
        public string ProductId { get; set; }

        public string ProductName { get; set; }

        public string ParentCategoryName { get; set; }

        public decimal? Amount { get; set; }

        public string CurrencyCode { get; set; }
    }

    public class VisitedCategoryPageAnalyticsData : BaseAnalyticsData
    {
        public string CategoryId { get; set; }
    }

    public class SearchAnalyticsData : BaseAnalyticsData
    {
        public string SearchTerm { get; set; }

        public int NumberOfHits { get; set; }
    }

    public class ProductSortingAnalyticsData : BaseAnalyticsData
    {
        public string SortKey { get; set; }

        public int SortDirection { get; set; }
    }

    public class FacetAppliedAnalyticsData : BaseAnalyticsData
    {
        public string Facet { get; set; }

        public bool IsApplied { get; set; }
    }

    public class CultureChosenAnalyticsData : BaseAnalyticsData
    {
        public string Culture { get; set; }
    }

    public class UserAnalyticsData : BaseAnalyticsData
    {
        public CommerceUser CommerceUser { get; set; }
    }

    public class LoyaltyProgramJoinedGoalAnalyticsData : BaseAnalyticsData
    {
        public string ExternalId { get; set; }
    }

    public class GiftCardPurchaseAnalyticsData : BaseAnalyticsData
    {
        public Order Order { get; set; }

        public decimal GiftCardAmount { get; set; }
    }

    public class LoyaltyCardPurchaseAnalyticsData : BaseAnalyticsData
    {
        public Order Order { get; set; }

        public decimal LoyaltyCardAmount { get; set; }
    }
}

namespace Sitecore.Commerce.OutcomeData
{
    using Sitecore.Commerce.AnalyticsData;

    public abstract class BaseOutcomeData
    {
        public virtual Dictionary<string, string> GetOutcomeValues()
        {
            return PayloadValues.Write(this);
        }

        public virtual void SetValuesFromOutcomeValues(Dictionary<string, string> outcomeValues)
        {
            PayloadValues.Read(this, outcomeValues);
        }
    }

    public static class OutcomeDataFactory
    {
        public static T Create<T>() where T : BaseOutcomeData, new()
        {
            return new T();
        }
    }

    public class SubmittedOrderOutcomeData : BaseOutcomeData
    {
        public Order Order { get; set; }
    }

    public class AbandonedCartOutcomeData : BaseOutcomeData
    {
        public string ShopName { get; set; }

        public Cart Cart { get; set; }
    }
}
