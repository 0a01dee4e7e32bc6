/*
 * A TinyMessenger message with no payload; receiving it is the whole signal.
 */
using TinyMessenger;

namespace SylaTra.Application.Common.Messages
{
    public class UpdateTabsMessage : TinyMessageBase
    {
        public UpdateTabsMessage(object sender) : base(sender)
        {
        }
    }
}
