// Stands in for Xamarin.Essentials.SecureStorage: keeps the values in memory for the life of the process.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private static readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        /// <summary>
        /// A key never stored gives null.
        /// </summary>
        public static Task<string> GetAsync(string key)
        {
            _values.TryGetValue(key, out string value);
            return Task.FromResult(value);
        }

        public static Task SetAsync(string key, string value)
        {
            _values[key] = value;
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            return _values.Remove(key);
        }
    }
}
