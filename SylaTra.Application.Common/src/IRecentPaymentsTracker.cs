/*
 * Records payments by student, amount and method key so that a caller can ask whether a matching
 * payment was recent; old entries can be purged.
 */
namespace SylaTra.Application.Common
{
    public interface IRecentPaymentsTracker
    {
        void AddPayment(string studentKey, decimal amount, string paymentMethodKey);
        bool CheckIsPaymentRecent(string studentKey, decimal amount, string paymentMethodKey);
        void CleanUpOldRecentPayments();
    }
}
