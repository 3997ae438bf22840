// Stand-in for the host platform's client UI models: the message bar's message.
namespace Sitecore.Speak.Components.Models.Common.MessageBars
{
    /// <summary>
    /// One message of a message bar, as the client pages show it.
    /// </summary>
    public class Message
    {
        public bool IsClosable { get; set; }

        public bool IsTemporary { get; set; }

        public string Text { get; set; }

        public string Type { get; set; }
    }
}
