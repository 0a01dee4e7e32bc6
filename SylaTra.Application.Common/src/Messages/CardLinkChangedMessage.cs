/*
 * A TinyMessenger message with no payload; receiving it is the whole signal.
 */
using TinyMessenger;

namespace SylaTra.Application.Common.Messages
{
    public class CardLinkChangedMessage : TinyMessageBase
    {
        public CardLinkChangedMessage(object sender) : base(sender)
        {
        }
    }
}
