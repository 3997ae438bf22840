using System;

namespace Sitecore.Commerce.Common.Exceptions
{
    /// <summary>
    /// A type named by assembly and type name could not be loaded.
    /// </summary>
    [Serializable]
    public class ExceptionTypeNotFound : Exception
    {
        public ExceptionTypeNotFound(string requestedAssembly, string requestedType)
            : base("Type not found: Assembly:" + requestedAssembly + " Type:" + requestedType)
        {
            RequestedAssembly = requestedAssembly;
            RequestedType = requestedType;
        }

        public string RequestedAssembly { get; private set; }
        public string RequestedType { get; private set; }
    }
}
