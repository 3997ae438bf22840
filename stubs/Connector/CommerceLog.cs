// Stand-in for the catalog-server connector's log: writes through the host's log.
using System;
using Sitecore.Diagnostics;

namespace Sitecore.Commerce.Connect.CommerceServer
{
    /// <summary>
    /// The connector's log; Current is the one instance.
    /// </summary>
    public class CommerceLog
    {
        private static readonly CommerceLog Instance = new CommerceLog();

        public static CommerceLog Current
        {
            get { return Instance; }
        }

        public void Error(string message, object owner, Exception exception)
        {
            Log.Error(message, exception, owner);
        }

        public void Info(string message, object owner)
        {
            Log.Info(message, owner);
        }
    }
}
