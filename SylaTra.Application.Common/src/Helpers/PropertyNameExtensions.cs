using System;
using System.Linq.Expressions;

namespace SylaTra.Application.Common.Helpers
{
    public static class PropertyNameExtensions
    {
        /// <summary>
        /// The name of the member in an expression such as () => Name.
        /// </summary>
        public static string GetPropertyNameFromExpression<T>(this object owner, Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
