/*
 * The two country codes the app distinguishes; US is the default.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum ApplicationCountry
    {
         US,
         CA
    }
}
