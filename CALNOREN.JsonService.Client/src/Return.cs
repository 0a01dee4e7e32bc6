/*
 * Base request types. The two-parameter form carries the Invalidate flag, which is kept out of
 * Json.NET serialization. The one-parameter form fixes the error type to ResponseMessage.
 */
using CALNOREN.JsonService.Client.Interfaces;
using Newtonsoft.Json;

namespace CALNOREN.JsonService.Client
{
    public class Return<TResponse> : Return<TResponse, ResponseMessage>, IReturn<TResponse>
    {
        public Return() : base()
        {
            
        }
    }

    public class Return<TResponse, TErrorResponse> : IReturn<TResponse, TErrorResponse>, IInvalidateCache
    {
        [JsonIgnore]
        public bool Invalidate { get; set; } = false;
    }
}
