namespace Math.Shared.Model
{
    /// <summary>
    /// The attachment of a system notification: its subtype, the data it concerns, its text and title.
    /// </summary>
    public class MessageAttach
    {
        public ImMessageSubType SubType { get; set; }

        public string Data { get; set; } = string.Empty;

        public string Msg { get; set; } = string.Empty;

        public string Title { get; set; } = string.Empty;
    }

    /// <summary>
    /// A chat message.
    /// </summary>
    public class Message
    {
    }
}
