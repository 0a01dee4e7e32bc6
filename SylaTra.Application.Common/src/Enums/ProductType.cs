/*
 * Product kinds, standard or donation; Unknown is the zero default.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum ProductType
    {
        Unknown,
        Standard,
        Donation
    }
}
