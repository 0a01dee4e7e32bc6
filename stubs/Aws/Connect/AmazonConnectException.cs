// Stands in for the AWS SDK for .NET's AmazonConnectException (Amazon.Connect): an error that the Amazon Connect service answers.
using System;

namespace Amazon.Connect
{
    public class AmazonConnectException : Exception
    {
        public AmazonConnectException(string message)
            : base(message)
        {
        }
    }
}
