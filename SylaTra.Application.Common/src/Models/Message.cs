using SylaTra.Application.Common.Enums;

namespace SylaTra.Application.Common.Models
{
    public class Message
    {
        public string MessageKey { get; set; }
        public MessageType MessageType { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public bool IsDismissable { get; set; }
        public bool HasRead { get; set; }
        public bool HasDismissed { get; set; }
        public string ClientKey { get; set; }
        public string DistrictName { get; set; }
        public string SchoolName { get; set; }

        /// <summary>
        /// Shallow copy, so a list can show a changed copy without touching the cached message.
        /// </summary>
        public Message Clone()
        {
            return (Message)MemberwiseClone();
        }
    }
}
