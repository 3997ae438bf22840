// Stand-in for the host platform's reflection helpers: objects created from a type name, methods called by name.
using System;
using System.Reflection;
using Sitecore.Configuration;

namespace Sitecore.Reflection
{
    public static class ReflectionUtil
    {
        /// <summary>
        /// Creates an object of the type named "Type, Assembly" with its parameterless constructor; a type or
        /// assembly that cannot be found throws.
        /// </summary>
        public static object CreateObject(string typeName)
        {
            return Activator.CreateInstance(Factory.GetType(typeName));
        }

        /// <summary>
        /// Calls the object's parameterless instance method of that name, public or not, and returns its result.
        /// </summary>
        public static object CallMethod(object obj, string methodName)
        {
            var method = obj.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (method == null)
                throw new MissingMethodException(obj.GetType().FullName, methodName);
            return method.Invoke(obj, null);
        }
    }
}
