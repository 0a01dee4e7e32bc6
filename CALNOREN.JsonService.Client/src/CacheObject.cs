using System;

namespace CALNOREN.JsonService.Client
{
    /// <summary>
    /// A cached reply and the request type it was read for.
    /// </summary>
    public class CacheObject<T>
    {
        public Type Type { get; set; }
        public T Value { get; set; }
    }
}
