/*
 * Raised when a caching request is sent while JsonServiceClient.Cache is null.
 */
using System;

namespace CALNOREN.JsonService.Client.Exceptions
{
    public class CacheNullException : Exception
    {
        public CacheNullException() : base()
        {

        }
    }
}
