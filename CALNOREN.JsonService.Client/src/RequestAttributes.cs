/*
 * Attributes that describe how a request type maps onto an HTTP call: its route with a cache flag,
 * which properties travel as headers, and which travel as query-string parameters. Each attribute
 * only stores its constructor arguments in read-only properties.
 */
using System;

namespace CALNOREN.JsonService.Client
{
    /// <summary>
    /// The relative url of a request; {Name} placeholders are filled from the request's properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class RouteAttribute : Attribute
    {
        public RouteAttribute(string path, bool cache)
        {
            Path = path;
            Cache = cache;
        }

        public string Path { get; }
        public bool Cache { get; }
    }

    /// <summary>
    /// This attribute and QueryStringAttribute apply only to properties, while RouteAttribute
    /// applies to classes and is inherited by subclasses.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class HttpHeaderAttribute : Attribute
    {
        public HttpHeaderAttribute(string headerName)
        {
            HeaderName = headerName;
        }

        public string HeaderName { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class QueryStringAttribute : Attribute
    {
        public QueryStringAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
