/*
 * Bundles a pipeline context with commerce entities for template rendering. It keeps at most one
 * entity per runtime type name. GetEntity returns the first entity of a type and creates and
 * stores one when none is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataExchange.Commerce.Models;
using Sitecore.DataExchange.Contexts;

namespace DataExchange.DynamicsRetail.Common.Models
{
    public class TemplateContext
    {
        public string Name { get; set; }
        public PipelineContext PipelineContext { get; set; }
        public List<CommerceEntity> Entities = new List<CommerceEntity>();

        public TemplateContext(PipelineContext pipelineContext)
        {
            PipelineContext = pipelineContext;
        }

        public TemplateContext(PipelineContext pipelineContext, params CommerceEntity[] contexts)
          : this(pipelineContext)
        {
            foreach (var contextObject in contexts)
            {
                // Deduplicates by simple type name, so the first object of each name wins. Two
                // classes with the same name in different namespaces also count as one.
                if (!Entities.Any(p => p.GetType().Name == contextObject.GetType().Name))
                {
                    Entities.Add(contextObject);
                }
            }
        }

        public T GetEntity<T>() where T : class
        {
            var commerceEntity = Entities.OfType<T>().FirstOrDefault();

            if (commerceEntity != null)
            {
                return commerceEntity;
            }

            // With no match, T is built through its parameterless constructor. Only a
            // CommerceEntity is stored, so later calls return that same object.
            commerceEntity = Activator.CreateInstance<T>();

            if (!(commerceEntity is CommerceEntity))
            {
                return commerceEntity;
            }

            var commerce = (CommerceEntity)(object)commerceEntity;
            Entities.Add(commerce);

            return commerceEntity;
        }
    }
}
