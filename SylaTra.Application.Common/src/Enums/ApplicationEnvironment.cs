/*
 * The five environments a build can target; Development is the default.
 */
namespace SylaTra.Application.Common.Enums
{
    public enum ApplicationEnvironment
    {
        Development,
        Staging,
        Production,
        TestAutomation,
        Lab
    }
}
