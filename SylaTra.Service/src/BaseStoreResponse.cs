/*
 * Abstract base for store replies: a result string, an error list that starts empty rather than
 * null, and cart total, savings and item count.
 */
using System.Collections.Generic;

namespace SylaTra.Service
{
    public abstract class BaseStoreResponse
    {
        public string Result { get; set; }
        public List<string> Errors { get; set; } = new List<string>();
        public decimal CartTotal { get; set; }
        public decimal TotalSavings { get; set; }
        public int Count { get; set; }
    }
}
