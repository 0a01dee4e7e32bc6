/*
 * A TinyMessenger message carrying a cart count that the publisher sets after construction.
 */
using TinyMessenger;

namespace SylaTra.Application.Common.Messages
{
    public class CartAmountMessage : TinyMessageBase
    {
        public CartAmountMessage(object sender) : base(sender)
        {
        }

        public int CartCount { get; set; }
    }
}
