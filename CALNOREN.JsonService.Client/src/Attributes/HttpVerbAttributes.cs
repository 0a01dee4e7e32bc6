/*
 * Class-level attributes that tell JsonServiceClient which HTTP verb to use when a request goes
 * through Send. Each concrete attribute returns its fixed HttpVerbs value from the abstract Verb
 * property. Send reads the first one found on the request type and treats a type with none as GET.
 */
using CALNOREN.JsonService.Client.Enums;
using System;

namespace CALNOREN.JsonService.Client.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public abstract class HttpVerbAttribute : Attribute 
    {
        public abstract HttpVerbs Verb { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class HttpGetAttribute : HttpVerbAttribute
    {
        public override HttpVerbs Verb => HttpVerbs.Get;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class HttpPutAttribute : HttpVerbAttribute
    {
        public override HttpVerbs Verb => HttpVerbs.Put;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class HttpPostAttribute : HttpVerbAttribute
    {
        public override HttpVerbs Verb => HttpVerbs.Post;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class HttpDeleteAttribute : HttpVerbAttribute
    {
        public override HttpVerbs Verb => HttpVerbs.Delete;
    }
}
