/*
 * Sends typed request objects to a JSON HTTP service through one HttpClient per instance and
 * returns a tuple of the success body and the error body. The Get, Post, Put, Delete and Send
 * overloads only build a path from the request with ToUrl and pick the verb. All of them then
 * reach the protected Send that takes a Func<HttpClient, HttpResponseMessage>; that method reads
 * and writes the shared static Cache, applies headers, runs the func and maps failures to this
 * library's exceptions. The static settings are shared by every instance, so set them before
 * building clients or sending cached requests. Applied headers go into the HttpClient's default
 * request headers and so carry over to later calls on the same instance.
 */
using CALNOREN.JsonService.Client.Attributes;
using CALNOREN.JsonService.Client.Enums;
using CALNOREN.JsonService.Client.Exceptions;
using CALNOREN.JsonService.Client.Interfaces;
using Newtonsoft.Json;
using static CALNOREN.JsonService.Client.ReflectionExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CALNOREN.JsonService.Client
{
    public class JsonServiceClient
    {
        /// <summary>
        /// Type handed to HttpClientHandlerFactory when a constructor gets no handler; it is read
        /// at construction time, so changing it affects only clients built afterwards.
        /// </summary>
        public static Type DefaultClientHandler { get; set; }
        /// <summary>
        /// Must be set before a request whose route turns caching on is sent with a non-empty URL;
        /// otherwise that call fails with a JsonServiceException.
        /// </summary>
        public static ICache Cache { get; set; }
        public static Type TraceWriter { get; set; }

        /// <summary>
        /// Its default request headers are changed by SetHeader, so header settings carry over
        /// between calls on this instance.
        /// </summary>
        internal readonly HttpClient _client;

        /// <summary>
        /// timeout is in seconds, as in the main constructor.
        /// </summary>
        public JsonServiceClient(string baseUri, int timeout) : this(baseUri, null, timeout)
        {
        }

        public JsonServiceClient(string baseUri, HttpClientHandler httpClientHandler = null, int timeout = 120)
        {
            Headers = new HttpHeaders();

            // A handler passed in takes precedence; otherwise the static HttpClientHandlerFactory
            // builds one from DefaultClientHandler as it is at this moment.
            var handler = httpClientHandler ?? HttpClientHandlerFactory.GetHttpClientHandler(DefaultClientHandler);

            // new Uri(baseUri) throws UriFormatException for a string that is not an absolute URI.
            // The default timeout of 120 lets each request run up to two minutes.
            _client = new HttpClient(handler) { BaseAddress = new Uri(baseUri), Timeout = TimeSpan.FromSeconds(timeout) };
            _client.DefaultRequestHeaders.Accept.Clear();
            // Clearing first makes application/json the only Accept value, unless a header named
            // Accept is later set through SetHeader.
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Client-wide headers, applied on each call that has no explicit header collection;
        /// per-request attribute headers are added into this same collection.
        /// </summary>
        public HttpHeaders Headers { get; }
        /// <summary>
        /// Passes the request to ToUrl as both the route source and the parameters object.
        /// </summary>
        public static string GetUrl<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value)
        {
            return GetUrl(value, value);
        }
        public static string GetUrl<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value, object parameters)
        {
            return value.ToUrl(parameters);
        }


        /// <summary>
        /// Fixes the error type to ResponseMessage and returns only Item1. A non-success reply
        /// whose error body deserializes therefore yields default(TResponse) and raises no
        /// exception.
        /// </summary>
        public TResponse Post<TResponse>(IReturn<TResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Post<TResponse, ResponseMessage>(value, cancellationToken).Item1;
        }

        public (TResponse, TErrorResponse) Post<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            var url = GetUrl(value);
            return Post(url, value, cancellationToken);
        }

        /// <summary>
        /// parameters replace the request as the ToUrl source, so the path, and with it the cache
        /// key, can differ while the request object is still used for headers and caching.
        /// </summary>
        public (TResponse, TErrorResponse) Post<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value, object parameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            var url = GetUrl(value, parameters);
            return Post(url, value, cancellationToken);
        }

        public (TResponse, TErrorResponse) Post<TResponse, TErrorResponse>(string path, byte[] bytes, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Post<TResponse, TErrorResponse>(path, null, bytes, cancellationToken);
        }

        /// <summary>
        /// Raw byte upload with no request object, so there is no caching, no attribute headers and
        /// no cache invalidation. A non-null headers replaces the client's Headers for this call;
        /// null falls back to them.
        /// </summary>
        public (TResponse, TErrorResponse) Post<TResponse, TErrorResponse>(string path, HttpHeaders headers, byte[] bytes, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Send<TResponse, TErrorResponse>(null, headers, client =>
            {
                return JsonHelper.PostAsBytes(client, path, bytes, cancellationToken);
            });
        }

        /// <summary>
        /// The path-taking verb overloads reach the core Send through the private form, which
        /// passes no explicit headers. Headers therefore come from the request's HttpHeader
        /// properties plus the client's Headers.
        /// </summary>
        public (TResponse, TErrorResponse) Post<TResponse, TErrorResponse>(string path, IReturn<TResponse, TErrorResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Send(value, client =>
            {
                return JsonHelper.PostAsJson(client, path, value, cancellationToken);
            }, path);
        }

        public TResponse Get<TResponse>(IReturn<TResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Get<TResponse, ResponseMessage>(value, cancellationToken).Item1;
        }

        public (TResponse, TErrorResponse) Get<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            var url = GetUrl(value);
            return Get(url, value, cancellationToken);
        }

        public (TResponse, TErrorResponse) Get<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value, object parameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            var url = GetUrl(value, parameters);
            return Get(url, value, cancellationToken);
        }

        /// <summary>
        /// GET sends no body; the request only shapes the path, the headers and the cache decision.
        /// </summary>
        public (TResponse, TErrorResponse) Get<TResponse, TErrorResponse>(string path, IReturn<TResponse, TErrorResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Send(value, client =>
            {
                return JsonHelper.Get(client, path, cancellationToken);
            }, path);
        }

        public TResponse Put<TResponse>(IReturn<TResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Put<TResponse, ResponseMessage>(value, cancellationToken).Item1;
        }

        public (TResponse, TErrorResponse) Put<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            var url = GetUrl(value);
            return Put(url, value, cancellationToken);
        }

        public (TResponse, TErrorResponse) Put<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value, object parameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            var url = GetUrl(value, parameters);
            return Put(url, value, cancellationToken);
        }

        public (TResponse, TErrorResponse) Put<TResponse, TErrorResponse>(string path, IReturn<TResponse, TErrorResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Send(value, client =>
            {
                return JsonHelper.PutAsJson(client, path, value, cancellationToken);
            }, path);
        }

        public TResponse Delete<TResponse>(IReturn<TResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Delete<TResponse, ResponseMessage>(value, cancellationToken).Item1;
        }

        public (TResponse, TErrorResponse) Delete<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            var url = GetUrl(value);
            return Delete(url, value, cancellationToken);
        }
        
        public (TResponse, TErrorResponse) Delete<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value, object parameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            var url = GetUrl(value, parameters);
            return Delete(url, value, cancellationToken);
        }

        public (TResponse, TErrorResponse) Delete<TResponse, TErrorResponse>(string path, IReturn<TResponse, TErrorResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Send(value, client =>
            {
                // As with Get, the request object is not passed to DeleteAsJson; it contributes
                // only the path, the headers and the cache settings.
                return JsonHelper.DeleteAsJson(client, path, cancellationToken);
            }, path);
        }

        /// <summary>
        /// Collects one header for each public property marked with HttpHeaderAttribute, named by
        /// the attribute's HeaderName. Returns null when value is null or has no such property,
        /// which callers treat as no per-request headers. A property whose value is not a string is
        /// added with a null value because of the as cast.
        /// </summary>
        internal HttpHeaders GetHeaders(object value)
        {
            HttpHeaders headers = null;

            if (value != null)
            {
                var headerProperties = value.GetType().GetProperties().Where(prop => prop.CustomAttributes.Any(a => a.AttributeType == (typeof(HttpHeaderAttribute)))).ToList();

                if (headerProperties.Count > 0)
                {
                    headers = new HttpHeaders();
                }

                foreach (var headerProp in headerProperties)
                {
                    var attr = headerProp.GetCustomAttribute<HttpHeaderAttribute>();
                    headers.Add(attr.HeaderName, headerProp.GetValue(value) as string);
                }
            }

            return headers;
        }

        /// <summary>
        /// Writes headers into the HttpClient's default request headers, where they persist on this
        /// instance. With overrideHeaders set, only the given collection is written and Headers is
        /// left alone. Otherwise the given headers are first added into Headers, which then keeps
        /// them for later calls. A header set on an earlier call and not named again stays on the
        /// client.
        /// </summary>
        protected internal void ApplyHeaders(HttpHeaders headers, bool overrideHeaders = false)
        {
            var clientHeaders = Headers;
            if (headers != null)
            {
                if (overrideHeaders)
                {
                    clientHeaders = headers;
                }
                else
                {
                    clientHeaders.Add(headers);
                }
            }

            foreach (var header in clientHeaders)
            {
                SetHeader(header.Key, header.Value);
            }
        }

        /// <summary>
        /// Removing any existing value first makes the new value replace the old one rather than
        /// append to it. An empty string clears the header instead of setting it.
        /// </summary>
        protected internal void SetHeader(string key, string value)
        {
            if (_client.DefaultRequestHeaders.Contains(key))
            {
                _client.DefaultRequestHeaders.Remove(key);
            }

            if (value != string.Empty)
                _client.DefaultRequestHeaders.Add(key, value);
        }

        /// <summary>
        /// The verb comes from the request type's HttpVerbAttribute; like Post&lt;TResponse&gt;,
        /// this returns only Item1.
        /// </summary>
        public TResponse Send<TResponse>(IReturn<TResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Send<TResponse, ResponseMessage>(value, cancellationToken).Item1;
        }

        public (TResponse, TErrorResponse) Send<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            var url = GetUrl(value);
            return Send(url, value, cancellationToken);
        }

        public (TResponse, TErrorResponse) Send<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value, object parameters, CancellationToken cancellationToken = default(CancellationToken))
        {
            var url = GetUrl(value, parameters);
            return Send(url, value, cancellationToken);
        }

        /// <summary>
        /// Dispatches to the verb overload named by the first HttpVerbAttribute that AllAttributes
        /// finds on the request type; a type with none is sent as GET. Example: a class marked
        /// [HttpPost] goes to Post(path, value).
        /// </summary>
        public (TResponse, TErrorResponse) Send<TResponse, TErrorResponse>(string path, IReturn<TResponse, TErrorResponse> value, CancellationToken cancellationToken = default(CancellationToken))
        {
            (TResponse, TErrorResponse) result = (default(TResponse), default(TErrorResponse));

            switch (value.GetType().AllAttributes<HttpVerbAttribute>().DefaultIfEmpty(new HttpGetAttribute()).First().Verb)
            {
                case HttpVerbs.Get:
                    result = Get(path, value, cancellationToken);
                    break;
                case HttpVerbs.Put:
                    result = Put(path, value, cancellationToken);
                    break;
                case HttpVerbs.Post:
                    result = Post(path, value, cancellationToken);
                    break;
                case HttpVerbs.Delete:
                    result = Delete(path, value, cancellationToken);
                    break;
            }

            return result;
        }

        private (TResponse, TErrorResponse) Send<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value, Func<HttpClient, HttpResponseMessage> client, string path)
        {
            return Send(value, null, client, path);
        }

        /// <summary>
        /// The key is the lowercase SHA-1 hex string (40 characters) of the URL followed by each
        /// header's lowercased name and unchanged value, in enumeration order. Example: url /items
        /// with header X-Tenant: a hashes the text /itemsx-tenanta. Requests that differ only in
        /// header order or value casing therefore get different keys.
        /// </summary>
        internal string GetCacheKey(string url, HttpHeaders headers)
        {
            var sb = new StringBuilder();

            sb.Append(url);

            if (headers != null)
            {
                foreach (var header in headers)
                {
                    sb.Append(header.Key.ToLower());
                    sb.Append(header.Value);
                }
            }

            char[] chars = new char[sb.Length];
            sb.CopyTo(0, chars, 0, chars.Length);

            using (var cryptoProvider = new SHA1Managed())
            {
              var hash = cryptoProvider.ComputeHash(Encoding.UTF8.GetBytes(chars));
              return string.Join("", hash.Select(b => b.ToString("x2")).ToArray());
            }
        }

        /// <summary>
        /// Caching is opt-in through the Cache flag of the first RouteAttribute on the request
        /// type; a null request or a type with no route is never cached.
        /// </summary>
        private bool ShouldCache<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value)
        {
            var route = value?.GetType().AllAttributes<RouteAttribute>().FirstOrDefault();
            if (route == null)
            {
                return false;
            }

            return route.Cache;
        }

        /// <summary>
        /// types is null for a null request and empty when the type has no
        /// CacheInvalidateTypeAttribute; both cases give false.
        /// </summary>
        private bool ShouldInvalidateCachedTypes<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value, out List<Type> types)
        {
            types = value?.GetType().AllAttributes<CacheInvalidateTypeAttribute>().Select(attr => attr.Type).ToList();

            return types != null && types.Count > 0;
        }

        /// <summary>
        /// True only when the request implements IInvalidateCache and its Invalidate flag is set,
        /// as Return allows.
        /// </summary>
        private bool ShouldInvalidate<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value)
        {
            return value is IInvalidateCache invalidateCache && invalidateCache.Invalidate;
        }

        /// <summary>
        /// Static, so replacing it changes how handlers are built for every client constructed
        /// afterwards.
        /// </summary>
        public static IHttpClientHandlerFactory HttpClientHandlerFactory { get; set; } = new DefaultClientHandlerFactory();
        /// <summary>
        /// Minutes a successful cached response stays valid, counted from when it is stored.
        /// </summary>
        public static int DefaultCacheExpirey { get; set; } = 5;

        protected internal TResponse Send<TResponse>(IReturn<TResponse> value, HttpHeaders headers, Func<HttpClient, HttpResponseMessage> client)
        {
            return Send<TResponse, ResponseMessage>(value, headers, client).Item1;
        }

        /// <summary>
        /// Core request path, whose order matters. The cache is checked before headers are applied
        /// or the request is sent, so a hit costs no network call. A response is cached, and cached
        /// types are invalidated, only on a success status. On failure the error body goes into
        /// Item2 and Item1 stays default, unless the body cannot be read or the 401 rule below
        /// applies.
        /// </summary>
        protected internal (TResponse, TErrorResponse) Send<TResponse, TErrorResponse>(IReturn<TResponse, TErrorResponse> value, HttpHeaders headers, Func<HttpClient, HttpResponseMessage> client, string path = null)
        {
            (TResponse, TErrorResponse) result = (default(TResponse), default(TErrorResponse));

            HttpResponseMessage response = null;
            var key = string.Empty;

            try
            {
                // The cache key is built from the path sent, so the parameters passed to GetUrl
                // change the key; without a path, from the request's own route.
                var url = path ?? value?.ToUrl();

                var cache = ShouldCache(value);
                // Explicit headers win over the request's HttpHeader properties; the cache key
                // uses only this set, not the client-wide Headers.
                var usedHeaders = headers ?? GetHeaders(value);

                if (cache && !string.IsNullOrEmpty(url))
                {
                    if (Cache == null)
                    {
                        // Thrown inside the try, so the caller sees it as a JsonServiceException
                        // from the general catch at the end.
                        throw new CacheNullException();
                    }

                    key = GetCacheKey(url, usedHeaders);

                    if (Cache.TryGetValue(key, out CacheObject<TResponse> cacheResult))
                    {
                        // A request asking to invalidate skips the hit and drops the entry, then
                        // makes a fresh call whose result is stored again.
                        if (!ShouldInvalidate(value))
                        {
                            return (cacheResult.Value, default(TErrorResponse));
                        }
                        else
                        {
                            Cache.Remove(key);
                        }
                    }
                }

                // headers != null marks an explicit set, which replaces the client-wide Headers
                // for this call instead of being merged into them.
                ApplyHeaders(usedHeaders, headers != null);

                // The func makes the actual HTTP call for the chosen verb; anything it throws,
                // including AggregateException, is mapped by the catch blocks.
                response = client(_client);

                if (response.IsSuccessStatusCode)
                {
                    result.Item1 = JsonHelper.ReadAs<TResponse>(response.Content);

                    if (cache)
                    {
                        // The entry is tagged with the request type so that MemoryCache can later
                        // drop all entries of that type. It expires DefaultCacheExpirey minutes
                        // from now, in UTC.
                        Cache.Set(key, new CacheObject<TResponse>() { Type = value.GetType(), Value = result.Item1 }, DateTimeOffset.UtcNow.AddMinutes(DefaultCacheExpirey));
                    }

                    if (ShouldInvalidateCachedTypes(value, out List<Type> types))
                    {
                        // This runs on every successful reply with invalidate types, whether or
                        // not the reply was cached; without a Cache there is nothing to invalidate.
                        Cache?.InvalidateCachedTypes(types);
                    }
                }
                else
                {
                    var statusCode = response?.StatusCode ?? HttpStatusCode.BadGateway;

                    try
                    {
                        string responseContent = string.Empty;
                        // Blocks until the body text has been read into responseContent.
                        JsonHelper.Then(response.Content.ReadAsStringAsync(), t => responseContent = t).Wait();
                        // A 401 raises NotAuthenticatedException unless the body contains account
                        // locked, in any casing. A locked-account 401 has its body read into Item2
                        // like any other error.
                        if (!(responseContent?.ToLower().Contains("account locked") ?? true) && response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            throw new NotAuthenticatedException();
                        }

                        // A non-success reply whose body parses as TErrorResponse reaches the
                        // caller in Item2, with no exception.
                        result.Item2 = JsonHelper.ReadAs<TErrorResponse>(response.Content);
                    }
                    catch (NotAuthenticatedException)
                    {
                        throw;
                    }
                    catch
                    {
                        // Any failure to read or parse the error body becomes a generic error
                        // carrying the status code; for example, a 500 gives Received status code:
                        // 500.
                        throw new JsonServiceException(string.Format("Unexpected response. Received status code: {0}.", (int)statusCode), ErrorResultCode.Unknown, statusCode);
                    }
                }
            }
            catch (TaskCanceledException)
            {
                // These three pass through unchanged. TaskCanceledException has to be caught
                // before the OperationCanceledException handler, because it derives from that
                // type.
                throw;
            }
            catch (CommunicationFailureException)
            {
                throw;
            }
            catch (NotAuthenticatedException)
            {
                throw;
            }
            catch (AggregateException ex)
            {
                // The inner exception decides the mapping: HttpRequestException, WebException and
                // TimeoutException become CommunicationFailureException, and cancellation stays
                // TaskCanceledException. Anything else becomes a JsonServiceException with the
                // response status code, or 0 if no response exists.
                if (ex.InnerException is HttpRequestException)
                {
                    throw new CommunicationFailureException();
                }

                if (ex.InnerException is WebException)
                {
                    throw new CommunicationFailureException();
                }

                if (ex.InnerException is TimeoutException)
                {
                    throw new CommunicationFailureException(ex.InnerException.Message, ex.InnerException);
                }

                if (ex.InnerException is TaskCanceledException)
                {
                    throw new TaskCanceledException(ex.InnerException.Message, ex.InnerException);
                }

                if (ex.InnerException != null)
                {
                    throw new JsonServiceException(ex.InnerException.Message, ErrorResultCode.Unknown, response?.StatusCode ?? 0);
                }

                throw new JsonServiceException(ex.Message, ErrorResultCode.Unknown, response?.StatusCode ?? 0);
            }
            catch (JsonServiceException ex)
            {
                // Rethrown as a new instance with the same message, result code and status code,
                // including the one raised by the error-body handling above.
                throw new JsonServiceException(ex.Message, ex.ResultCode, ex.StatusCode);
            }
            catch (OperationCanceledException ex)
            {
                // Remaining cancellations, such as a plain OperationCanceledException, become
                // TaskCanceledException with the original as the inner exception.
                throw new TaskCanceledException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                // Everything else, including CacheNullException, becomes a JsonServiceException
                // with ErrorResultCode.Unknown and the response status, or 0 if no response exists
                // yet.
                throw new JsonServiceException(ex.Message, ErrorResultCode.Unknown, response?.StatusCode ?? 0);
            }

            return result;
        }
    }
}
