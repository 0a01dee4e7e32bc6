/*
 * Lets a request ask JsonServiceClient to bypass and replace its cached response.
 */
namespace CALNOREN.JsonService.Client.Interfaces
{
    public interface IInvalidateCache
    {
        bool Invalidate { get; }
    }
}
