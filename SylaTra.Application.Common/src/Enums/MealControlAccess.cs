/*
 * Access level for meal controls, ordered None, View, Edit as 0 to 2.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum MealControlAccess
    {
        None,
        View,
        Edit
    }
}
