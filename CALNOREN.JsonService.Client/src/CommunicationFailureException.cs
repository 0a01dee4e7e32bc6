using System;

namespace CALNOREN.JsonService.Client
{
    /// <summary>
    /// Raised when the server cannot be reached or does not answer in time.
    /// </summary>
    public class CommunicationFailureException : Exception
    {
        public CommunicationFailureException() : base()
        {

        }

        public CommunicationFailureException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
