namespace Sitecore.Commerce.Routing.Providers.LanvaRa.Endpoints
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Net;
    using System.Net.Http;

    using System.Globalization;
    using System.Text;
    using Sitecore.Commerce.Common.Logging;
    using Sitecore.Commerce.Routing.Contexts;
    using Sitecore.Commerce.Routing.Endpoints;
    using Sitecore.Commerce.Routing.Exceptions;
    using Sitecore.Commerce.Routing.Models;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Exceptions;
    using Sitecore.Commerce.Routing.Providers.LanvaRa.Contexts;
    using Sitecore.Services.Core.Model;
    using Sitecore.Exceptions;

    using Newtonsoft.Json;

    #endregion

    /// <summary>
    /// Process-wide singleton endpoint for the Sitecore item service; every call logs in again
    /// before it acts.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class EndpointLanvaRa : CommerceEndpoint
    {
        private static volatile EndpointLanvaRa instance;
        private static readonly object syncRoot = new Object();

        public static EndpointLanvaRa Instance
        {
            get
            {
                // Double-checked lock: the volatile field and the second check inside the lock
                // ensure that only one instance is ever created.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new EndpointLanvaRa();
                    }
                }

                return instance;
            }
        }

        public string Host
        {
            get;
            set;
        }

        public string SitecoreDatabase
        {
            get;
            set;
        }

        /// <summary>
        /// The target server
        /// </summary>
        public string Server
        {
            get;
            set;
        }

        #region User Session Properties

        /// <summary>
        /// User name to use when connecting to the server
        /// </summary>
        public string UserName
        {
            get;
            set;
        }

        /// <summary>
        /// The password to use when connecting to the server
        /// </summary>
        public string Password
        {
            get;
            set;
        }

        #endregion


        /// <summary>
        /// Create the initial common context <see cref="CommerceContext" /> for sessions using 
        /// this <see cref="CommerceEndpoint"/>, including static initial data
        /// </summary>
        /// <returns>
        /// The RouteContext object <see cref="RouteContext"/>
        /// </returns>
        public CommerceContext GetInitialContext()
        {
            var routeContext = new RouteContextSitecore();
            return routeContext;
        }


        /// <summary>
        /// Creates the folder only if GetSingleItemFromPath returns nothing for it; an existing
        /// folder is left untouched.
        /// </summary>
        public void EnsureFolder(string folderName, string folderPath)
        {
            ItemModel folder = GetSingleItemFromPath(folderPath + "/" + folderName);
            if (folder == null)
            {
                ItemModel item = new ItemModel();
                item["ItemName"] = folderName;
                item["TemplateID"] = "A87A00B1-E6DB-45AB-8B54-636FEC3B5523";
                // Substring(1) strips the leading slash, so folderPath must start with "/" and
                // must not be empty.
                string action = String.Format(CultureInfo.InvariantCulture, "sitecore/api/ssc/item/{0}?database={1}", Uri.EscapeDataString(folderPath.Substring(1)), this.SitecoreDatabase);

                HttpResponseMessage response = ProcessRequest(action, "POST", item);
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception("EnsureFolder Failed - folderName:" + folderName + " folderPath:"+ folderPath );
                 }
            }
        }


        /// <summary>
        /// Use This method to create a new item by calling the Sitecore WebAPI /item/{path}
        /// </summary>
        /// <param name="path"> the creation path for the new endpoint</param>
        /// <param name="item"> the Model Item that will be used for creation</param>
        public void ExecuteCreate(string path, ItemModel item)
        {
            // The path must start with "/", which is dropped before it is escaped into the URL.
            string action = String.Format(CultureInfo.InvariantCulture, "sitecore/api/ssc/item/{0}?database={1}", Uri.EscapeDataString(path.Substring(1)), this.SitecoreDatabase);
            HttpResponseMessage response = ProcessRequest(action, "POST", item);
            if (!response.IsSuccessStatusCode)
            {
                throw new SetLastSynchronizationException("ExecuteCreate Failed - path:" + path + " itemName:" + item["ItemName"] );
            }
        }

       
        /// <summary>
        /// Logs in, then sends one call on the same HttpClient, so the login cookies carry over.
        /// Returns the login response when login does not answer 200 OK, so callers see its failed
        /// status.
        /// </summary>
        private HttpResponseMessage ProcessRequest(string action, string method, ItemModel itemModel)
        {
            try
            {
                string[] userDomain = UserName.Split('\\');
                var serviceUrl = new Uri(String.Format(CultureInfo.InvariantCulture, "https://{0}", this.Host));

                using (var httpClient = new HttpClient { BaseAddress = serviceUrl })
                {
                    // Log on to the site and get the API Token
                    var loginData = JsonConvert.SerializeObject(new Dictionary<string, object>() { { "domain", userDomain[0] }, { "username", userDomain[1] }, { "password", Password } });
                    var contentLogin = new StringContent(loginData, Encoding.UTF8, "application/json");
                    
                    // .Result blocks until the call ends, so every call here is synchronous and
                    // any fault surfaces as an AggregateException.
                    HttpResponseMessage responseData = httpClient.PostAsync("sitecore/api/ssc/auth/login", contentLogin).Result;
                    if (responseData.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        switch (method)
                        {
                            case "GET":
                                return httpClient.GetAsync(action).Result;

                            case "POST":
                                var content = new StringContent(JsonConvert.SerializeObject(itemModel), Encoding.UTF8, "application/json");
                                return httpClient.PostAsync(action, content).Result;

                            case "PATCH":
                                var message = new HttpRequestMessage(new HttpMethod("PATCH"), action)
                                {
                                    Content = new StringContent(JsonConvert.SerializeObject(itemModel), Encoding.UTF8, "application/json")
                                };
                                return httpClient.SendAsync(message).Result;
                            case "DELETE":
                                return httpClient.DeleteAsync(action).Result;
                        }
                        // Only GET, POST, PATCH and DELETE are supported; other verbs fail after
                        // the login.
                        throw new SetLastSynchronizationException(String.Format(CultureInfo.InvariantCulture, "Method {0} not found.", method));
                    }

                    return responseData;
                }
            }
            catch (ItemNotFoundException e)
            {
                throw new SetLastSynchronizationException("Item Not Found:" + e.Message);
            }
            catch (ArgumentException ae)
            {
                throw new SetLastSynchronizationException("Bad Request:" + ae.Message);
            }
            catch (ApplicationException ape)
            {
                throw new SetLastSynchronizationException("Service Unavailable:" + ape.Message);
            }
            catch (Exception e)
            {
                // Only an exact UnauthorizedAccessException is reported as access denied;
                // subclasses fall through to the general case.
                Type[] typeParameterArray = { typeof(UnauthorizedAccessException) };
                if (typeParameterArray.Contains(e.GetType()))
                {
                    LogManager.Log(string.Format(CultureInfo.InvariantCulture, "Access Denied: {0}", e.Message));
                    throw new SetLastSynchronizationException(string.Format(CultureInfo.InvariantCulture, "Access Denied: {0}", e.Message));
                }

                LogManager.Log(e.ToString());
                throw new SetLastSynchronizationException(e.ToString());
            }
        }

        /// <summary>
        /// Use This method to update an item by calling the Sitecore WebAPI /item/{path}
        /// </summary>
        /// <param name="item"> the Model Item that will be used for update</param>
        /// <param name="routeContext"> the route context</param>
        public void ExecuteUpdate(ItemModel item, RouteContext routeContext)
        {

            // A non-GUID id is only logged, so the update is skipped with no error raised.
            Guid result;

            if (Guid.TryParse(item["ItemID"] as string, out result))
            {
                string action = string.Format(CultureInfo.InvariantCulture, "sitecore/api/ssc/item/{0}?database={1}", item["ItemID"] as string, this.SitecoreDatabase);
                HttpResponseMessage response = ProcessRequest(action, "PATCH", item);
                if (!response.IsSuccessStatusCode)
                {
                    throw new SetLastSynchronizationException(routeContext,response.ReasonPhrase);
                }
            }
            else
            {
                var logMessage = string.Format(CultureInfo.InvariantCulture, "Sitecore Update failed: Can't cast {0} into a Guid", item["ItemID"]);
                LogManager.Log(logMessage);
            }
        }

        /// <summary>
        /// Use This method to delete an item by calling the Sitecore WebAPI /item
        /// </summary>
        /// <param name="itemId"> the item Guid to be deleted </param>
        public void ExecuteDelete(string itemId)
        {
            Guid result;

            if (Guid.TryParse(itemId, out result))
            {
                string action = string.Format(CultureInfo.InvariantCulture, "sitecore/api/ssc/item/{0}?database={1}", itemId, this.SitecoreDatabase);
                HttpResponseMessage response = ProcessRequest(action, "DELETE", null);
                if (!response.IsSuccessStatusCode)
                {
                    throw new SetLastSynchronizationException(response.ReasonPhrase);
                }
            }
            else
            {
                var logMessage = string.Format(CultureInfo.InvariantCulture, "Sitecore Update failed: Can't cast {0} into a Guid", itemId);
                LogManager.Log(logMessage);

                // Unlike ExecuteUpdate, a bad id here throws, so callers can see the delete did
                // not happen.
                throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Use This method to retrieve an item by calling the Sitecore WebAPI /item
        /// </summary>
        /// <param name="itemId"> the item Guid to be retrieved </param>
        /// <returns>
        /// The translated Model
        /// Item  <see cref="ItemModel" />. The item
        /// </returns>
        public ItemModel GetSingleItem(string itemId)
        {
            Guid result;
            if (Guid.TryParse(itemId, out result))
            {
                string action = string.Format(CultureInfo.InvariantCulture, "sitecore/api/ssc/item/{0}?database={1}", itemId, this.SitecoreDatabase);
                HttpResponseMessage response = ProcessRequest(action, "GET", null);
                // Any failed status, not just 404, is logged as not found and returns null.
                if (response.IsSuccessStatusCode)
                {
                    var content = response.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<ItemModel>(content);
                }

                var logMessage = string.Format(CultureInfo.InvariantCulture, "Sitecore Item Service Get item failed: Item {0} not found", itemId);
                LogManager.Log(logMessage);

                return null;
            }

            var message = string.Format(CultureInfo.InvariantCulture, "Sitecore Item Service Get item failed: Can't cast {0} into a Guid", itemId);
            LogManager.Log(message);

            return null;
        }

        /// <summary>
        /// Use This method to retrieve an item by calling the Sitecore WebAPI /item path
        /// </summary>
        /// <param name="path"> the item pasth to be retrieved </param>
        /// <returns>
        /// The translated Model
        /// Item  <see cref="ItemModel" />. The item
        /// </returns>
        public ItemModel GetSingleItemFromPath(string path)
        {
            // The whole path is escaped as a single query value, so its slashes are sent encoded.
            string action = string.Format(CultureInfo.InvariantCulture, "sitecore/api/ssc/item/?path={0}&database={1}", Uri.EscapeDataString(path), this.SitecoreDatabase);
            HttpResponseMessage response = ProcessRequest(action, "GET", null);
            if (response.IsSuccessStatusCode)
            {
                var content = response.Content.ReadAsStringAsync().Result;
               
                return JsonConvert.DeserializeObject<ItemModel>(content);
            }
            LogManager.Log(string.Format(CultureInfo.InvariantCulture, "Sitecore Item Service Get item failed: Item {0} not found", path));

            return null;
        }

        /// <summary>
        /// Returns the children of the item at the path, or null when the path does not resolve.
        /// </summary>
        public List<ItemModel> GetItemsFromPath(string path)
        {
            var item = GetSingleItemFromPath(path);

            if (item != null)
            {
                string result = item["ItemID"] as string;
                return GetItemChildren(result);
            }
           
            LogManager.Log(string.Format(CultureInfo.InvariantCulture, "Sitecore Item Service Get Children failed: path {0} not found", path));

            return null;
        }

        public List<ItemModel> GetItemChildren(string itemId)
        {
            Guid result;
            if (Guid.TryParse(itemId, out result))
            {
                string action = string.Format(CultureInfo.InvariantCulture, "sitecore/api/ssc/item/{0}/children?database={1}", itemId, this.SitecoreDatabase);
                HttpResponseMessage response = ProcessRequest(action, "GET", null);
                if (response.IsSuccessStatusCode)
                {
                    var content = response.Content.ReadAsStringAsync().Result;
                    return JsonConvert.DeserializeObject<List<ItemModel>>(content);
                }
            }
           
            // This runs both for a non-GUID id and for a failed request, so the log text can blame
            // a bad cast when the request failed.
            var logMessage = string.Format(CultureInfo.InvariantCulture, "LanvaRa GetItemChildren failed: Can't cast {0} into a Guid", itemId);
            LogManager.Log(logMessage);

            return null;
        }

        /// <summary>
        /// Use This method to retrieve a set of items by calling the Sitecore WebAPI /item which matches a search criteria
        /// </summary>
        /// <param name="term"> the term to use in the query </param>
        /// <param name="includeStandardTemplateFields"> indicates whether standard template fields should be included or not.</param>
        /// <param name="fields"> pipe (|) separated list of fields to include for each item</param>
        /// <param name="database"> the Sitecore database to query.</param>
        /// <param name="language"> source item language.</param>
        /// <param name="page"> the requested page.</param>
        /// <param name="pageSize"> the number of items per result page.</param>
        /// <param name="sorting"> order a collection of items. It should be the field name, modifier and direction ("Created:desc").</param>
        /// <param name="facet"> the Sitecore index facets to filter the search.pipe (|) separated key value pair facets and values ( ( "Created:desc").</param>
        /// <returns>
        /// The HttpResponseMessage from the call <see cref="HttpResponseMessage" />
        /// </returns>
        public HttpResponseMessage Search(string term, bool includeStandardTemplateFields = false, string fields = "", int page = 0, int pageSize = 10, string database = "", string language = "", string sorting = "", string facet = "")
        {
            // The term and the other strings are inserted unescaped, so callers must supply values
            // that are already URL-safe. The database argument is not used; SitecoreDatabase is
            // sent instead.
            StringBuilder action = new StringBuilder(String.Format(CultureInfo.InvariantCulture, "sitecore/api/ssc/item/search?term={0}&database={1}&includeStandardTemplateFields={2}&page={3}&pageSize={4}", term, SitecoreDatabase, includeStandardTemplateFields, page, pageSize));

            if (!String.IsNullOrEmpty(fields))
            {
                action.AppendFormat(CultureInfo.InvariantCulture, "&fields={0}", fields);
            }

            if (!String.IsNullOrEmpty(language))
            {
                action.AppendFormat(CultureInfo.InvariantCulture, "&language={0}", language);
            }

            if (!String.IsNullOrEmpty(sorting))
            {
                action.AppendFormat(CultureInfo.InvariantCulture, "&sorting={0}", sorting);
            }

            if (!String.IsNullOrEmpty(facet))
            {
                action.AppendFormat(CultureInfo.InvariantCulture, "&facet={0}", facet);
            }

            HttpResponseMessage response = ProcessRequest(action.ToString(), "GET", null);
            if (!response.IsSuccessStatusCode)
            {
                throw new SetLastSynchronizationException(response.ReasonPhrase);
            }

            return response;
        }

        /// <summary>
        /// Use This method to Update the Last Synchronization DateTime property for a Request
        /// </summary>
        /// <param name="itemId"> the Request Item Guid</param>
        /// <param name="propertyName"> the field to update</param>
        /// <param name="lastSynchDate"> the final date that the the Synchronize command completed for this Request in Web Api Format (yyyy-MM-ddTHH:mm:ss) </param>
        public void SetRequestLastRun(string itemId, string propertyName, DateTime lastSynchDate)
        {
            // The date is converted to the Sitecore date format before the GUID check, but it is
            // used only when the id is valid.
            string date = MapLib.MapToSitecoreDate(lastSynchDate);

            Guid result;
            if (Guid.TryParse(itemId, out result))
            {
                var item = new ItemModel();
                // A model holding only this one field is sent with PATCH, so the other fields of
                // the item are left as they are.
                item[propertyName] = date;

                string action = string.Format(CultureInfo.InvariantCulture, "sitecore/api/ssc/item/{0}?database={1}", itemId, this.SitecoreDatabase);
                HttpResponseMessage response = ProcessRequest(action, "PATCH", item);
                if (!response.IsSuccessStatusCode)
                {
                    throw new SetLastSynchronizationException(response.ReasonPhrase);
                }
            }
            else
            {
                var logMessage = string.Format(CultureInfo.InvariantCulture, "Sitecore SetRequestLastRun failed: Can't cast {0} into a Guid", itemId);
                LogManager.Log(logMessage);
            }
        }

        /// <summary>
        /// Not Currently implemented 
        /// </summary>
        public void ClearRouteHistory(RouteContext routeContext, CommerceRoute route)
        {
            throw new Exception("ClearRouteHistory: Not implemented yet");
        }
    }
}
