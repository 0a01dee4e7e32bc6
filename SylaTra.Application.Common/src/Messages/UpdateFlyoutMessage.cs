/*
 * A TinyMessenger message with no payload; receiving it is the whole signal.
 */
using TinyMessenger;

namespace SylaTra.Application.Common.Messages
{
    public class UpdateFlyoutMessage : TinyMessageBase
    {
        public UpdateFlyoutMessage(object sender) : base(sender)
        {
        }
    }
}
