/*
 * Search entry holding a key, a value and an associated object.
 */
namespace SylaTra.Application.Common.Models
{
    public interface ISearchValue
    {
        string Key { get; }
        string Value { get; }

        object AssociatedObject { get; }
    }


}
