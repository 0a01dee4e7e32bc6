/*
 * Synchronous helpers over HttpClient that send GET, POST, PUT and DELETE requests and read JSON
 * bodies with Json.NET. Every sender blocks on the task's Result, so the calling thread waits
 * until the response arrives or the token cancels the request. Objects sent as JSON all pass
 * through one private helper, which serializes them to UTF-8 text with the application/json media
 * type.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace CALNOREN.JsonService.Client
{
    /// <summary>
    /// Blocking calls over HttpClient. They wait on the tasks, so failures come out as an
    /// AggregateException holding the cause.
    /// </summary>
    internal static class JsonHelper
    {
        public static HttpResponseMessage Get(HttpClient client, string path, CancellationToken cancellationToken)
        {
            return client.GetAsync(path, cancellationToken).Result;
        }

        public static HttpResponseMessage PostAsJson(HttpClient client, string path, object value, CancellationToken cancellationToken)
        {
            return client.PostAsync(path, ToJsonContent(value), cancellationToken).Result;
        }

        public static HttpResponseMessage PostAsBytes(HttpClient client, string path, byte[] bytes, CancellationToken cancellationToken)
        {
            // The bytes go out as they are, with no content type header set on the content.
            return client.PostAsync(path, new ByteArrayContent(bytes), cancellationToken).Result;
        }

        public static HttpResponseMessage PutAsJson(HttpClient client, string path, object value, CancellationToken cancellationToken)
        {
            return client.PutAsync(path, ToJsonContent(value), cancellationToken).Result;
        }

        /// <summary>
        /// No body is sent; only the path and the cancellation token reach HttpClient.
        /// </summary>
        public static HttpResponseMessage DeleteAsJson(HttpClient client, string path, CancellationToken cancellationToken)
        {
            return client.DeleteAsync(path, cancellationToken).Result;
        }

        public static T ReadAs<T>(HttpContent content)
        {
            // The whole body is read into a string first, blocking like the senders, and only then
            // deserialized into T.
            return JsonConvert.DeserializeObject<T>(content.ReadAsStringAsync().Result);
        }

        public static Task Then<T>(Task<T> task, Action<T> continuation)
        {
            // With no options, the continuation runs whatever state the task ends in. Reading
            // t.Result on a faulted or canceled task rethrows, so the returned task faults instead
            // of running the action.
            return task.ContinueWith(t => continuation(t.Result));
        }

        private static HttpContent ToJsonContent(object value)
        {
            return new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json");
        }
    }
}
