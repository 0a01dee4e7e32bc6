/*
 * Layout for showing items, card or list; Card is the default.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum ViewType
    {
        Card,
        List
    }
}
