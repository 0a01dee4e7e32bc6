/*
 * Tests the JSON service client against a local HttpListener that records each request's method,
 * path with query, token header and body, and answers with a status and JSON body a test can set.
 * Request classes declare their route, verb, header, query parameter and caching through
 * attributes, and each test checks the wire request the client built from them and the reply it
 * parsed. The caching tests set the static JsonServiceClient.Cache, which Dispose clears so tests
 * after them start uncached.
 */
using CALNOREN.JsonService.Client;
using CALNOREN.JsonService.Client.Attributes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace SylaTra.Tests
{
    public class JsonServiceClientTests : IDisposable
    {
        public class Item
        {
            public string Name { get; set; }
        }

        [Route("items/{Id}", false)]
        public class GetItemRequest : IReturn<Item>
        {
            public int Id { get; set; }
            [HttpHeader("token")]
            public string Token { get; set; }
            [QueryString("filter")]
            public string Filter { get; set; }
        }

        [HttpPost]
        [Route("items", false)]
        [CacheInvalidateType(typeof(GetCachedItemRequest))]
        public class AddItemRequest : IReturn<Item>
        {
            public string Name { get; set; }
        }

        [Route("cached/{Id}", true)]
        public class GetCachedItemRequest : IReturn<Item>
        {
            public int Id { get; set; }
        }

        /// <summary>
        /// Filled on the serving thread and read by the tests after Send returns; a request is
        /// recorded before its reply is written, so its entry exists once Send has its answer.
        /// </summary>
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<(string Method, string Url, string Token, string Body)> _requests = new List<(string, string, string, string)>();
        /// <summary>
        /// Status and body used for every reply; a test changes them before it sends.
        /// </summary>
        private int _status = 200;
        private string _reply = "{\"Name\":\"apple\"}";
        private readonly string _baseUri;

        public JsonServiceClientTests()
        {
            // Port 0 lets the system pick a free port, which is read back and released so the
            // HttpListener prefix can use it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _baseUri = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            _listener.Prefixes.Add(_baseUri);
            _listener.Start();
            // Serve runs on the thread pool for the life of the instance, answering one request at
            // a time.
            Task.Run(Serve);
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once Dispose closes the listener, which ends the loop.
                try { context = _listener.GetContext(); } catch { return; }
                using (var reader = new StreamReader(context.Request.InputStream))
                    _requests.Add((context.Request.HttpMethod, context.Request.Url.PathAndQuery, context.Request.Headers["token"], reader.ReadToEnd()));
                var bytes = Encoding.UTF8.GetBytes(_reply);
                context.Response.StatusCode = _status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            JsonServiceClient.Cache = null;
            _listener.Close();
        }

        [Fact]
        public void Get_TakesRouteQueryAndHeaderFromAttributes_AndReadsTheBody()
        {
            var item = new JsonServiceClient(_baseUri).Send(new GetItemRequest { Id = 5, Token = "t1", Filter = "a b" });

            Assert.Equal("apple", item.Name);
            // Id fills {Id} in the path, Filter becomes the filter query with its space escaped as
            // %20, Token goes into the token header, and the GET carries no body.
            Assert.Equal(("GET", "/items/5?filter=a%20b", "t1", ""), _requests[0]);
        }

        [Fact]
        public void Post_SendsTheRequestAsJson()
        {
            // AddItemRequest invalidates cached items: with no Cache set, its reply still comes back.
            var item = new JsonServiceClient(_baseUri).Send(new AddItemRequest { Name = "pear" });

            Assert.Equal("apple", item.Name);
            Assert.Equal("POST", _requests[0].Method);
            Assert.Equal("/items", _requests[0].Url);
            Assert.Contains("\"Name\":\"pear\"", _requests[0].Body);
        }

        [Fact]
        public void ErrorStatus_ComesBackAsTheErrorResponse()
        {
            _status = 400;
            _reply = "{\"Message\":\"no such item\",\"ResultCode\":5}";

            // The two-type Send returns either the reply or the parsed error: a 400 leaves the
            // item null and fills the error, whose ResultCode 5 the client maps to
            // InvalidArgument.
            var (item, error) = new JsonServiceClient(_baseUri).Send<Item, ResponseMessage>(new GetItemRequest { Id = 7 });

            Assert.Null(item);
            Assert.Equal("no such item", error.Message);
            Assert.Equal(ErrorResultCode.InvalidArgument, error.ResultCode);
        }

        [Fact]
        public void Unauthorized_ThrowsNotAuthenticated()
        {
            _status = 401;

            // A 401 throws NotAuthenticatedException instead of returning an error response.
            Assert.Throws<NotAuthenticatedException>(() => new JsonServiceClient(_baseUri).Send(new GetItemRequest { Id = 7 }));
        }

        [Fact]
        public void CachedGet_IsSentOnce()
        {
            JsonServiceClient.Cache = new MemoryCache();
            var client = new JsonServiceClient(_baseUri);

            client.Send(new GetCachedItemRequest { Id = 1 });
            // The identical second request is answered from the MemoryCache, and the single
            // recorded request proves it never went out.
            var item = client.Send(new GetCachedItemRequest { Id = 1 });

            Assert.Equal("apple", item.Name);
            Assert.Single(_requests);
        }

        [Fact]
        public void CachedGet_WithOtherParameters_IsSentAgain()
        {
            JsonServiceClient.Cache = new MemoryCache();
            var client = new JsonServiceClient(_baseUri);

            // This overload takes the route values from the anonymous object; Id 1 and Id 2 give
            // different paths, so both requests are sent.
            client.Send(new GetCachedItemRequest(), new { Id = 1 });
            client.Send(new GetCachedItemRequest(), new { Id = 2 });

            Assert.Equal(new[] { "/cached/1", "/cached/2" }, _requests.ConvertAll(r => r.Url));
        }
    }
}
