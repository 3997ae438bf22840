namespace Sitecore.Commerce.Connect.DynamicsRetail.Pipelines
{
    using System.Data.SqlClient;

    using Sitecore.Commerce.Entities;
    using Sitecore.Commerce.Pipelines;
    using Sitecore.Diagnostics;

    /// <summary>
    /// Defines the TranslateEntityToDynamics class.
    /// </summary>
    /// <typeparam name="TRequest">The type of the request.</typeparam>
    /// <typeparam name="TResult">The type of the result.</typeparam>
    /// <typeparam name="TCommerceConnect">The type of the commerce connect parameter.</typeparam>
    public class TranslateEntityToDynamics<TRequest, TResult, TCommerceConnect> : DynamicsTranslateProcessor
        where TRequest : TranslateEntityToDynamicsRequest<TCommerceConnect>
        where TResult : TranslateEntityToDynamicsResult
        where TCommerceConnect : Entity
    {
        /// <summary>
        /// The process method for the TranslateEntityToDynamics class.
        /// </summary>
        /// <param name="args">The service pipeline argument.</param>
        public override void Process(ServicePipelineArgs args)
        {
            TRequest request;
            TResult result;
            PipelineUtility.ValidateArguments(args, out request, out result);

            try
            {
                // Source and destination come from the request first and fall back to
                // RequestContext properties, so either way of passing them works.
                TCommerceConnect source = this.GetTranslateSource(request);
                var destination = this.GetTranslateDestination(request);

                // Translate runs before PopulateResult, so subclasses fill the destination before
                // it is stored on the result.
                this.Translate(source, destination, result);
                this.PopulateResult(destination, result);
            }
            catch (SqlException ex)
            {
                result.SystemMessages.Add(PipelineUtility.CreateMessage(ex));
            }

            base.Process(args);
        }

        /// <summary>
        /// Translates the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="destination">The destination.</param>
        /// <param name="result">The result.</param>
        protected virtual void Translate(TCommerceConnect source, object destination, TResult result)
        {
            // The base implementation only checks arguments; subclasses add the mapping.
            Assert.ArgumentNotNull(source, "source");
            Assert.ArgumentNotNull(destination, "destination");
        }

        /// <summary>
        /// Populates the result.
        /// </summary>
        /// <param name="translatedObject">The translated object.</param>
        /// <param name="result">The result.</param>
        protected virtual void PopulateResult(object translatedObject, TResult result)
        {
            result.TranslatedObject = translatedObject;
        }

        /// <summary>
        /// Gets the translate destination.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The trranslation destination.</returns>
        protected virtual object GetTranslateDestination(TRequest request)
        {
            // The indexer may throw if the property key is absent and TranslateDestination is
            // null.
            object retVal = request.TranslateDestination ?? request.RequestContext.Properties["TranslateDestination"];
            return retVal;
        }

        /// <summary>
        /// Gets the translate source.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The translation source.</returns>
        protected virtual TCommerceConnect GetTranslateSource(TRequest request)
        {
            // The as cast yields null when the stored property has another type, and Translate
            // then fails its null assertion.
            TCommerceConnect retVal = request.TranslateSource ?? request.RequestContext.Properties["TranslateSource"] as TCommerceConnect;
            return retVal;
        }
    }
}
