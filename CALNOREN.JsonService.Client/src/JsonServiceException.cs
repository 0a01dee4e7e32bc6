/*
 * Exception for a failed service call that keeps the service's error result code and the HTTP
 * status code alongside the message.
 */
using System;
using System.Net;

namespace CALNOREN.JsonService.Client
{
    public class JsonServiceException : Exception
    {
        public JsonServiceException(string message, ErrorResultCode resultCode, HttpStatusCode statusCode) : base(message)
        {
            ResultCode = resultCode;
            StatusCode = statusCode;
        }

        public ErrorResultCode ResultCode { get; }
        public HttpStatusCode StatusCode { get; }
    }
}
