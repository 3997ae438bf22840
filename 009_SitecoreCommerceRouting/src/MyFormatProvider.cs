/*
 * A format provider whose GetFormat throws NotImplementedException for any format type requested.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Sitecore.Commerce.Routing
{
    [ExcludeFromCodeCoverage]
    public class MyFormatProvider : IFormatProvider
    {
        public object GetFormat(Type formatType)
        {
            throw new NotImplementedException();
        }
    }
}
