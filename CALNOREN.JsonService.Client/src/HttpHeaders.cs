using System.Collections.Generic;

namespace CALNOREN.JsonService.Client
{
    public class HttpHeaders : Dictionary<string, string>
    {
        /// <summary>
        /// Copies the given headers in; a header already present takes the new value.
        /// </summary>
        public void Add(HttpHeaders headers)
        {
            foreach (var header in headers)
            {
                this[header.Key] = header.Value;
            }
        }
    }
}
