using System.Collections.Generic;
using SylaTra.Application.Common.Enums;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// The service endpoint of each country and environment.
    /// </summary>
    public class EnvironmentSettings
    {
        public IDictionary<ApplicationCountry, IDictionary<ApplicationEnvironment, EndpointSettings>> Endpoints { get; set; }
    }

    public class EndpointSettings
    {
        public string Url { get; set; }
    }
}
