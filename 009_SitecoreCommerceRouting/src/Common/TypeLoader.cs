using System;
using System.Reflection;
using Sitecore.Commerce.Common.Exceptions;

namespace Sitecore.Commerce.Common
{
    /// <summary>
    /// Creates instances of types named in content, by assembly name and full type name.
    /// </summary>
    public static class TypeLoader
    {
        /// <summary>
        /// Loads the assembly from the application folder and creates the type with its
        /// parameterless constructor; a missing assembly or type throws ExceptionTypeNotFound.
        /// </summary>
        public static object GetInstance(string assemblyName, string typeName)
        {
            Type type = null;
            try
            {
                type = Assembly.Load(assemblyName.Trim()).GetType(typeName.Trim());
            }
            catch (Exception)
            {
                type = null;
            }

            if (type == null)
            {
                throw new ExceptionTypeNotFound(assemblyName, typeName);
            }

            return Activator.CreateInstance(type);
        }
    }
}
