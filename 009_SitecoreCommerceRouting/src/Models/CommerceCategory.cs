/*
 * Category node holding child categories and products in lists created with the instance. It also
 * holds localized text and plain string fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.Routing.Models
{
    [ExcludeFromCodeCoverage]
    public class CommerceCategory : CommerceEntity
    {
        private readonly List<CommerceCategory> _childCategories = new List<CommerceCategory>();
        private readonly List<CommerceProduct> _childProducts = new List<CommerceProduct>();
        public List<CommerceCategory> ChildCategories => _childCategories;
        public List<CommerceProduct> ChildProducts => _childProducts;
        public  Localized<string> DisplayName { get; set; }
        public  Localized<string> Description { get; set; }
        public string Definition { get; set; }
        public string Name { get; set; }
        public string IsSearchable { get; set; }
        public string PrimaryParentCategory { get; set; }
        public DateTime LastModified { get; set; }
        public string Brand { get; set; }
        public string Images { get; set; }
        /// <summary>
        /// This Id hides the inherited CommerceEntity.Id, so the two values are separate. Code
        /// reading Id through a CommerceEntity reference, such as AddDirectRelationship, sees the
        /// inherited one.
        /// </summary>
        public string Id { get; set; }
        public string CategoryDataSource { get; set; }
    }
}
