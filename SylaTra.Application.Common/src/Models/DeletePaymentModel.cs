/*
 * Result of deleting a payment: whether it succeeded, plus a message.
 */
namespace SylaTra.Application.Common.Models
{
    public class DeletePaymentModel
    {
        public bool Succeeded { get; set; }

        public string Message { get; set; }
    }
}
