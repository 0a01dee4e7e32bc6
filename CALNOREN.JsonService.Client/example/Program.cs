/*
 * Command-line program that sends one GetLatestVersionRequest through a JsonServiceClient built on
 * the first argument, then prints each device type's latest and minimum versions. The exit code
 * reports the outcome. 1 means the base url is missing. 2 means the service answered with an
 * error, gave neither a response nor an error, or Send threw one of the four caught exception
 * types. 0 means the versions were printed. Any other exception is not caught here and ends the
 * program.
 */
using CALNOREN.JsonService.Client;
using SylaTra.Service;
using System;
using System.Threading.Tasks;

namespace CALNOREN.JsonService.Client.Example
{
    /// <summary>
    /// Sends GetLatestVersionRequest (route versions/msbp.version.json) to the base url given on the
    /// command line and prints the versions read back, or the error response.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: CALNOREN.JsonService.Client.Example <base url>, e.g. http://127.0.0.1:8000/");
                return 1;
            }

            try
            {
                // Send returns a pair holding either the typed response or the ResponseMessage
                // describing the failure. The error is tested first, so a failed call never
                // reaches the printing loop.
                var (response, error) = new JsonServiceClient(args[0]).Send<GetLatestVersionResponse, ResponseMessage>(new GetLatestVersionRequest());

                if (error != null)
                {
                    Console.WriteLine($"error: {error.Message} ({error.ResultCode})");
                    return 2;
                }

                if (response == null)
                {
                    Console.WriteLine("error: the service gave no answer");
                    return 2;
                }

                foreach (var version in response.Versions)
                {
                    // LatestVersion may be null; the null-conditional reads then print empty text
                    // instead of throwing.
                    Console.WriteLine($"{version.DeviceType}: latest {version.LatestVersion?.Version} ({version.LatestVersion?.NotificationType}), minimum {version.MinimumVersion}");
                }
            }
            catch (Exception ex) when (ex is JsonServiceException || ex is CommunicationFailureException || ex is NotAuthenticatedException || ex is TaskCanceledException)
            {
                Console.WriteLine($"{ex.GetType().Name}: {ex.Message}");
                return 2;
            }

            return 0;
        }
    }
}
