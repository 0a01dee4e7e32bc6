using System;

namespace CALNOREN.JsonService.Client
{
    /// <summary>
    /// Raised when the server answers 401.
    /// </summary>
    public class NotAuthenticatedException : Exception
    {
        public NotAuthenticatedException() : base()
        {

        }
    }
}
