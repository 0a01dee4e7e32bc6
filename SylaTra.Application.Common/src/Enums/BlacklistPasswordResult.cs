/*
 * Outcomes of a password check, from Unknown through several failures to Valid.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum BlacklistPasswordResult
    {
        Unknown,
        Missing,
        TooShort,
        TooLong,
        Blacklisted,
        ContainsUsername,
        Valid
    }
}
