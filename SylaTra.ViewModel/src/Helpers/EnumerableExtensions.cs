using System;
using System.Collections;
using System.Collections.Generic;

namespace SylaTra.ViewModel.Helpers
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs the action on each item in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }

        /// <summary>
        /// The number of items of an untyped list, such as a ListView's ItemsSource.
        /// </summary>
        public static int Count(this IEnumerable source)
        {
            var count = 0;
            foreach (var item in source)
                count++;
            return count;
        }
    }
}
