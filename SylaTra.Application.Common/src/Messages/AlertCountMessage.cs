/*
 * A TinyMessenger message carrying a badge count that the publisher sets after construction.
 */
using TinyMessenger;

namespace SylaTra.Application.Common.Messages
{
    public class AlertCountMessage : TinyMessageBase
    {
        public AlertCountMessage(object sender) : base(sender)
        {
        }

        public int BadgeCount { get; set; }
    }
}
