/*
 * Scope of meal controls: meals with à la carte, or meals only.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum MealControlOptions
    {
        ForMealsAndAlaCarte,
        ForMealsOnly
    }
}
