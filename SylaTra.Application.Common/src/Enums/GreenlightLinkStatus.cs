/*
 * Outcome of a link attempt; Unknown is the zero default value.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum GreenlightLinkStatus
    {
        Unknown,
        Success,
        Failed
    }
}
