using System.Collections.Concurrent;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// Hands values between view models under a key (navigation passes the key as
    /// ?parameter=key). A value is taken out when it is read.
    /// </summary>
    public class ParameterHelper
    {
        private readonly ConcurrentDictionary<string, object> _parameters = new ConcurrentDictionary<string, object>();

        public static ParameterHelper Instance { get; } = new ParameterHelper();

        public void SetParameter(string key, object value)
        {
            _parameters[key] = value;
        }

        public T GetParameter<T>(string key)
        {
            TryGetParameter(key, out T value);
            return value;
        }

        /// <summary>
        /// False, and the value left in place, when nothing of type T is held under the key.
        /// </summary>
        public bool TryGetParameter<T>(string key, out T value)
        {
            if (_parameters.TryGetValue(key, out object stored) && stored is T typed)
            {
                _parameters.TryRemove(key, out _);
                value = typed;
                return true;
            }

            value = default;
            return false;
        }
    }
}
