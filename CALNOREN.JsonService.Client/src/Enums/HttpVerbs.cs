/*
 * HTTP methods that JsonServiceClient.Send can dispatch to, chosen from an HttpVerbAttribute.
 */
namespace CALNOREN.JsonService.Client.Enums
{
    public enum HttpVerbs
    {
        Get,
        Post,
        Put,
        Delete
    }
}
