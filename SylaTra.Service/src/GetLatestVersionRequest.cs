/*
 * Parameterless request for the version JSON file path.
 */
using SylaTra.Service.Models;
using CALNOREN.JsonService.Client;

namespace SylaTra.Service
{
    [Route("versions/msbp.version.json", false)]
    public class GetLatestVersionRequest : IReturn<GetLatestVersionResponse> { }
}
