using PropertyChanged;
using SQLite;

namespace Math.Shared.Model
{
    /// <summary>
    /// One session of the message list, stored per user.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class MessageListItem
    {
        [PrimaryKey]
        public string SessionId { get; set; }

        public string Avatar { get; set; }

        public string FromName { get; set; }

        /// <summary>
        /// Milliseconds since the Unix epoch.
        /// </summary>
        public long FromTime { get; set; }

        public bool IsUnread { get; set; }

        public SessionType MessageType { get; set; }

        public string Outline { get; set; }

        public string ToUserId { get; set; }

        public string AttachData { get; set; }

        public int AppType { get; set; }
    }
}
