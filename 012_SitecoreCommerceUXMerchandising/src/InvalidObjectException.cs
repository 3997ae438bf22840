namespace Sitecore.Commerce.UX.Merchandising
{
    using System;

    /// <summary>
    /// A request names an object (such as a language) that is not valid here.
    /// </summary>
    public class InvalidObjectException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidObjectException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public InvalidObjectException(string message) : base(message)
        {
        }
    }
}
