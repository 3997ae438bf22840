/*
 * Builds a route request from an item model: identity fields, an optional route resolved through
 * configuration synchronization, approval and scheduling flags, a repeat delay and several
 * timestamps.
 */
namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Mappers
{
  using System;
  using System.Globalization;
  using Sitecore.Services.Core.Model;
  using Sitecore.Commerce.Routing.Contexts;
  using Sitecore.Commerce.Routing.Models;

  public static class MapRouteRequest
  {
    public static RouteRequest MapToRouteRequest(RouteContext routeContext, ItemModel item)
    {
      var routeRequest = new RouteRequest
                           {
            DisplayName = item["DisplayName"] as string,
                             Id = item["ItemID"] as string,
                             Path = item["ItemPath"] as string,
                             RouteContext = routeContext
                           };

        var route = MapLib.FieldValue(item, "Routes");
      // Only one route is taken from the field. An empty or missing field leaves Routes as
      // constructed and skips the activity log.
      if (!string.IsNullOrEmpty(route))
      {
        routeRequest.Routes.Add(ConfigurationSynchronization.GetRoute(routeRequest.RouteContext, route));
        routeRequest.RouteContext.Tracking.LogActivity("Loaded route information data for Route Request " + routeRequest.DisplayName + "(" + routeRequest.Id + ")");
      }

      // Flags are true only when the field holds the string "1".
      routeRequest.Enabled = MapLib.FieldValueBool(item, "Enabled");
      routeRequest.IsApproved = MapLib.FieldValueBool(item, "Approved");
      routeRequest.ApprovedBy = MapLib.FieldValue(item, "Approved By");
      var date = MapLib.FieldValue(item, "Approval Date");
      // DateTime.MinValue is the fallback DateUtil.ParseDateTime returns when the text can't be
      // read, for example an empty field.
      routeRequest.ApprovalDate = Sitecore.DateUtil.ParseDateTime(date, DateTime.MinValue, CultureInfo.InvariantCulture);
      routeRequest.RequestedBy = MapLib.FieldValue(item, "Requested By");
      date = MapLib.FieldValue(item, "Run After");
      routeRequest.RunAfter = Sitecore.DateUtil.ParseDateTime(date, DateTime.MinValue, CultureInfo.InvariantCulture);
      routeRequest.Repeats = MapLib.FieldValueBool(item, "Repeats");
      var delayText = MapLib.FieldValue(item, "Repeat Delay");
      // An empty field leaves RepeatDelay unchanged. "30" becomes 30, while non-numeric text makes
      // int.Parse throw a FormatException.
      if (!string.IsNullOrEmpty(delayText))
      {
        routeRequest.RepeatDelay = int.Parse(delayText, CultureInfo.InvariantCulture);
      }

      // The same MinValue fallback applies to Last Run and Requested At.
      date = MapLib.FieldValue(item, "Last Run");
      routeRequest.LastRun = Sitecore.DateUtil.ParseDateTime(date, DateTime.MinValue, CultureInfo.InvariantCulture);
      date = MapLib.FieldValue(item, "Requested At");
      routeRequest.RequestedAt = Sitecore.DateUtil.ParseDateTime(date, DateTime.MinValue, CultureInfo.InvariantCulture);
      
      return routeRequest;
    }

  }
}
