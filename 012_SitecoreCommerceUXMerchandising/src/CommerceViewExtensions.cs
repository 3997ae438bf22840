using Sitecore.Commerce.Connect.CommerceServer;
using Sitecore.Mvc.Helpers;
using Sitecore.Mvc.Pipelines;
using Sitecore.Mvc.Pipelines.Response.RenderRendering;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Sitecore.Commerce.UX.Merchandising
{
	/// <summary>
	/// An extension for Merchandising UI specific renderings
	/// </summary>
	public class CommerceViewExtensions
	{
		/// <summary>
		/// For internal use only
		/// </summary>
		private HtmlHelper htmlHelper;

		/// <summary>
		/// Initializes a new instance of the CommerceViewExtensions class
		/// </summary>
		/// <param name="htmlHelper">For internal use only</param>
		public CommerceViewExtensions(HtmlHelper htmlHelper)
		{
			this.htmlHelper = htmlHelper;
		}

		/// <summary>
		/// Render a specific view
		/// </summary>
		/// <param name="pathOrId">Path or ID of view</param>
		/// <param name="defaultValues">Key/value pairs for default view values</param>
		/// <returns>For internal use only</returns>
		public virtual HtmlString RenderView(string pathOrId, params string[] defaultValues)
		{
			// Builds an empty rendering that points at the view by path or ID and runs it through
			// the mvc.renderRendering pipeline, capturing its output as HTML.
			var rendering = new Sitecore.Mvc.Presentation.Rendering();
			rendering.RenderingType = string.Empty;
			rendering["RenderingItemPath"] = pathOrId;

			// default values are pairs and are not optional, there must be a matching value for each key
			// each key is the property name and each value is the value to use as the default setting for the corresponding property.
			// For example, if a view uses a control that contains a a string property called "RenderingPage" the 3rd and 4th argument
			// in callign RenderView can specift the string "RenderingPage" and the string to be the default value of the property
			for (int i = 0; i < defaultValues.Length - 1; i += 2)
			{
				rendering.Parameters[defaultValues[i]] = defaultValues[i + 1];
			}

			// The invariant culture keeps the writer's formatting independent of the current
			// request culture.
			var renderingOutput = new StringWriter(CultureInfo.InvariantCulture);
			PipelineService.Get().RunPipeline("mvc.renderRendering", new RenderRenderingArgs(rendering, renderingOutput));
			return new HtmlString(renderingOutput.ToString());
		}

		/// <summary>
		/// Renders the breadcrumb
		/// </summary>
		/// <param name="targetId">The target ID</param>
		/// <param name="clickstream">The clickstream</param>
		/// <param name="rendering">The rendering properties.</param>
		/// <returns>The breadcrumb</returns>
		[SuppressMessage("Microsoft.Design", "CA1057:StringUriOverloadsCallSystemUriOverloads", Justification = "It is not the design intent for target id to represent a uri")]
		public HtmlString Breadcrumb(string targetId, string clickstream, Sitecore.Mvc.Presentation.Rendering rendering)
		{
			var control = new CommerceBreadcrumb(targetId, clickstream, rendering);
			return new HtmlString(control.Render());
		}

		/// <summary>
		/// Renders the breadcrumb
		/// </summary>
		/// <param name="referrer">The referring URI</param>
		/// <param name="templateId">The current template ID</param>
		/// <param name="rendering">The rendering properties.</param>
		/// <returns>The breadcrumb</returns>
		public HtmlString Breadcrumb(Uri referrer, string templateId, Sitecore.Mvc.Presentation.Rendering rendering)
		{
			var control = new CommerceBreadcrumb(referrer, templateId, rendering);
			return new HtmlString(control.Render());
		}

		/// <summary>
		/// Renders the breadcrumb
		/// </summary>
		/// <param name="itemId">The item ID</param>
		/// <param name="rendering">The rendering properties.</param>
		/// <returns>The breadcrumb.</returns>
		public HtmlString Breadcrumb(string itemId, Sitecore.Mvc.Presentation.Rendering rendering)
		{
			var control = new CommerceBreadcrumb(itemId, rendering);
			return new HtmlString(control.Render());
		}

		/// <summary>
		/// Determine if the application is AX Mode
		/// </summary>
		/// <returns>true if the catalogs are managed by an external commerce service provider such as AX; false otherwise</returns>
		public bool AXMode()
		{
			return CommerceConnectorContext.Current.CatalogsManagedByExternalCommerceSystem;
		}
	}
}
