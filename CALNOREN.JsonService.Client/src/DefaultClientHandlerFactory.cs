using CALNOREN.JsonService.Client.Interfaces;
using System;
using System.Net.Http;

namespace CALNOREN.JsonService.Client
{
    public class DefaultClientHandlerFactory : IHttpClientHandlerFactory
    {
        public HttpClientHandler GetHttpClientHandler()
        {
            return new HttpClientHandler();
        }

        /// <summary>
        /// Creates the given HttpClientHandler type, or a plain HttpClientHandler when it is null.
        /// </summary>
        public HttpClientHandler GetHttpClientHandler(Type httpClientHandler)
        {
            if (httpClientHandler == null)
            {
                return GetHttpClientHandler();
            }

            return (HttpClientHandler)Activator.CreateInstance(httpClientHandler);
        }
    }
}
