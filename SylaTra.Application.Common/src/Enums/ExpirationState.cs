/*
 * Expiry stage of an item: none, almost expired, or expired.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum ExpirationState
    {
        None,
        AlmostExpired,
        Expired
    }
}
