/*
 * A TinyMessenger message with a flag telling subscribers whether a new student was added.
 */
using TinyMessenger;

namespace SylaTra.Application.Common.Messages
{
    public class RefreshHomeMessage : TinyMessageBase
    {
        public RefreshHomeMessage(object sender) : base(sender)
        {
        }

        public bool IsNewStudentAdded { get; set; }
    }
}
