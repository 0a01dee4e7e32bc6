/*
 * Supplies the HttpClientHandler for a new JsonServiceClient, either a default one or one built
 * from a given handler type.
 */
using System;

namespace CALNOREN.JsonService.Client.Interfaces
{
    public interface IHttpClientHandlerFactory
    {
        System.Net.Http.HttpClientHandler GetHttpClientHandler();

        System.Net.Http.HttpClientHandler GetHttpClientHandler(Type httpClientHandler);
    }
}
