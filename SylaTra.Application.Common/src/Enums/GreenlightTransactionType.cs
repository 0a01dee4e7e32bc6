/*
 * Transaction outcomes; Settled is zero, so it is the default value.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum GreenlightTransactionType
    {
        Settled,
        Declined
    }
}
