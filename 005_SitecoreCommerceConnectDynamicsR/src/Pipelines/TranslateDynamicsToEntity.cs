using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Commerce.Entities;
using Sitecore.Commerce.Pipelines;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.SecurityModel;

namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    public class TranslateDynamicsToEntity<TRequest, TResult, TCommerceConnect> : DynamicsTranslateProcessor
        where TRequest : TranslateDynamicsToEntityRequest
        where TResult : TranslateDynamicsToEntityResult<TCommerceConnect>
        where TCommerceConnect : Entity
    {
        #region Variables/Constants/Properties/Constructors

        /// <summary>
        /// Shared by every closed generic type built from these arguments and every request, keyed
        /// by site name; entries are never removed, so catalog changes need a restart to show.
        /// </summary>
        private static readonly IDictionary<string, List<string>> CatalogsCache = new Dictionary<string, List<string>>();

        public TranslateDynamicsToEntity(IEntityFactory entityFactory)
        {
            Assert.ArgumentNotNull(entityFactory, "entityFactory");

            EntityFactory = entityFactory;
        }

        public IEntityFactory EntityFactory { get; private set; }

        public IEnumerable<string> Catalogs
        {
            get
            {
                // The lock covers both the lookup and the add, so two requests for the same site
                // cannot both add the key.
                lock (CatalogsCache)
                {
                    var list = new List<string>();
                    // With no site context the key is the empty string, but that case returns
                    // before anything is cached.
                    var siteName = Context.Site != null ? Context.Site.Name : string.Empty;
                    List<string> cachedList;
                    if (CatalogsCache.TryGetValue(siteName, out cachedList))
                    {
                        return cachedList;
                    }

                    try
                    {
                        // Sites without a root path or start item get an empty list that is not
                        // cached, so the check repeats per call.
                        if (Context.Site == null || string.IsNullOrEmpty(Context.Site.RootPath) || string.IsNullOrEmpty(Context.Site.StartItem))
                        {
                            return list;
                        }

                        var path = Context.Site.RootPath + Context.Site.StartItem;
                        using (new SecurityDisabler())
                        {
                            var item = Context.Database.GetItem(path);
                            // The Catalogs field holds pipe-separated item IDs, for example two
                            // IDs give two names after the lookup below.
                            list = (item == null || item["Catalogs"] == null) ? list : new List<string>(item["Catalogs"].Split('|'));
                        }

                        // An unparsable ID or a missing catalog item throws here; the catch then
                        // returns the uncached raw list.
                        list = list.Select(c => Context.Database.GetItem(ID.Parse(c)).Name).ToList();
                        CatalogsCache.Add(siteName, list);

                        return list;
                    }
                    catch
                    {
                        return list;
                    }
                }
            }
        }

        #endregion Variables/Constants/Properties/Constructors

        /// <summary>
        /// Processes the specified arguments.
        /// </summary>
        /// <param name="args">The arguments.</param>
        /// <remarks>
        /// This method is used for the processing of the translation pipelines, which include
        /// the standard setup functionality of extracting the arguments from the arguments object,
        /// which is done at the start of the method, and populating the result back into the 
        /// arguments object, which is done at the end of the method.  In addition, this method
        /// provides an overall method interface that can be called.  As such, this method is
        /// typically the only method that will need to be modified in the processor.
        /// </remarks>
        public override void Process(ServicePipelineArgs args)
        {
            TRequest request;
            TResult result;
            // Throws unless the arguments carry a request and result of the expected types.
            PipelineUtility.ValidateArguments(args, out request, out result);

            // Source is resolved before the destination is created, so a missing source fails
            // before the factory runs.
            object source = GetTranslateSource(request);
            var destination = GetTranslateDestination(request);
            Translate(request, source, destination);

            // The result is filled only after Translate returns, so a failing translation leaves
            // it unset.
            PopulateResult(result, destination);
            base.Process(args);
        }

        /// <summary>
        /// Translates the specified request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        /// <remarks>
        /// This method is used for the actual perform the translation from 
        /// the Dynamics source entity to the Commerce Connect destination entity.
        /// </remarks>
        protected virtual void Translate(TRequest request, dynamic source, TCommerceConnect destination)
        {
            Assert.ArgumentNotNull(request, "request");
            Assert.ArgumentNotNull(source, "source");
            Assert.ArgumentNotNull(destination, "destination");
        }

        /// <summary>
        /// Populates the result.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="translatedEntity">The Commerce Connect translated entity.</param>
        protected virtual void PopulateResult(TResult result, TCommerceConnect translatedEntity)
        {
            Assert.ArgumentNotNull(result, "result");

            result.TranslatedEntity = translatedEntity;
        }

        /// <summary>
        /// Gets the translate destination.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>A Commerce Connect entity that the Dynamics source is to be translated to.</returns>
        protected virtual TCommerceConnect GetTranslateDestination(TRequest request)
        {
            return EntityFactory.Create<TCommerceConnect>(typeof(TCommerceConnect).Name);
        }

        /// <summary>
        /// Gets the translate source.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>An object that represents the Dynamics entity to be translated.</returns>
        protected virtual dynamic GetTranslateSource(TRequest request)
        {
            Assert.ArgumentNotNull(request, "request");

            // A source on the request wins; otherwise the request context property is used, which
            // throws if the key is absent.
            dynamic source = request.TranslateSource ?? request.RequestContext.Properties["TranslateSource"];

            return source;
        }
    }
}
