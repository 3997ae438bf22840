/*
 * Holds the settings for one endpoint that a route step reads from or writes to: name,
 * environment, direction, image paths, default image id and synchronization state. Direction says
 * whether it is a source or a target.
 */
using System;

namespace Sitecore.Commerce.Routing.Endpoints
{
    public class CommerceEndpoint : SitecoreItem
    {
        public string Name { get; set; }
        public string Environment { get; set; }
        public Direction Direction { get; set; }

        public string ProductImagesPath { get; set; }
        public string CategoryImagesPath { get; set; }
        public string GeneralImagesPath { get; set; }

        public string DefaultImageId { get; set; }
        public string SyncToken { get; set; }
        public DateTime LastSynchronized { get; set; }
    }

    public enum Direction
    {
        To,
        From
    }
}
