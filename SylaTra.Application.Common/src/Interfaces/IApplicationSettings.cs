/*
 * Defines the app-wide settings that can be read and changed at runtime: environment, country, a
 * usage flag, environment-specific values and read-only chat settings.
 */
using SylaTra.Application.Common.Enums;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IApplicationSettings
    {
        ApplicationEnvironment Environment { get; set; }

        bool UsePendo { get; set; }

        ApplicationCountry Country { get; set; }

        EnvironmentSettings EnvironmentSettings { get; set; }

        IChatSettings ChatSettings { get; }
    }
}
