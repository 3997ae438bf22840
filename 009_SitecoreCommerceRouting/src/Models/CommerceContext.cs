/*
 * Base context that can carry extension contexts. GetContext finds an extension by type or creates
 * and registers one. Extensions therefore build up on whichever context is asked, and repeated
 * calls return the same instance.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
    public class CommerceContext : SitecoreItem
    {
        public CommerceContext()
        {
        }

        /// <summary>
        /// The field initializer runs before this body, so ExtensionContexts is never null here.
        /// Entries are de-duplicated by short type name, and the first one wins. ParentContext is
        /// not set on contexts added this way.
        /// </summary>
        public CommerceContext(params CommerceContext[] contexts)
        {
            foreach (var contextObject in contexts)
            {
                if (!ExtensionContexts.Any(p => p.GetType().Name == contextObject.GetType().Name))
                {
                    ExtensionContexts.Add(contextObject);
                }
            }
        }

        public string Name { get; set; }
        public CommerceContext ParentContext { get; set; }
        public readonly List<CommerceContext> ExtensionContexts = new List<CommerceContext>();

        /// <summary>
        /// Returns the first extension assignable to T. Otherwise T is built through its
        /// parameterless constructor, and Activator throws MissingMethodException when there is
        /// none. A new CommerceContext gets this as its parent and is stored. Any other T is not
        /// stored, so each call returns a new object.
        /// </summary>
        public T GetContext<T>() where T : class
        {
            var query = ExtensionContexts.OfType<T>();

	        var model = query.FirstOrDefault();
	        if (model != null)
	        {
		        return model;
	        }

	        model = System.Activator.CreateInstance<T>();
	        
	        var extModel = model as CommerceContext;
	        if (extModel == null)
	        {
		        return model;
	        }

	        extModel.ParentContext = this;

	        ExtensionContexts.Add(extModel);

	        return model;
        }
    }
}
