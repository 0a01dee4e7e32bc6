using System.Collections.Generic;

namespace SylaTra.Service.Models
{
    /// <summary>
    /// Error half of the service tuples; the demo endpoint returns it empty.
    /// </summary>
    public class ErrorResponseMessage
    {
    }

    public class StatusResponse
    {
        public string Status { get; set; }
    }

    /// <summary>
    /// Errors starts empty, so a collection initializer can add to it.
    /// </summary>
    public class StatusResponseV2
    {
        public string Result { get; set; }
        public List<string> Errors { get; set; } = new List<string>();
    }

    public class StatusResponseV3
    {
        public string Message { get; set; }
    }

    public class StatusResponseV4
    {
    }

    public class CountResponse
    {
        public int Count { get; set; }
    }
}
