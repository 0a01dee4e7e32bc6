using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CALNOREN.JsonService.Client
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// The attributes of the given kind on the type, those inherited from base types included.
        /// </summary>
        public static IEnumerable<TAttribute> AllAttributes<TAttribute>(this Type type) where TAttribute : Attribute
        {
            return type.GetCustomAttributes(typeof(TAttribute), true).Cast<TAttribute>();
        }

        /// <summary>
        /// The request's route with each {Name} replaced by the value of that property, followed by
        /// the properties marked with QueryStringAttribute, e.g. "a/{Id}" gives "a/5?name=x". Values
        /// are read from parameters, or from the request when parameters is null.
        /// </summary>
        public static string ToUrl(this object request, object parameters = null)
        {
            var route = request.GetType().AllAttributes<RouteAttribute>().FirstOrDefault();
            if (route == null)
            {
                return null;
            }

            var source = parameters ?? request;
            var url = route.Path;

            foreach (var variable in new VariableParser().ParsePath(new StringCharTokenizer(route.Path)))
            {
                url = url.Replace("{" + variable + "}", Uri.EscapeDataString(source.GetType().GetProperty(variable)?.GetValue(source)?.ToString() ?? string.Empty));
            }

            var query = source.GetType().GetProperties()
                .Select(prop => new { Attribute = prop.GetCustomAttribute<QueryStringAttribute>(), Value = prop.GetValue(source) })
                .Where(item => item.Attribute != null && item.Value != null)
                .Select(item => item.Attribute.Name + "=" + Uri.EscapeDataString(item.Value.ToString()))
                .ToList();

            if (query.Count > 0)
            {
                url += "?" + string.Join("&", query);
            }

            return url;
        }
    }
}
