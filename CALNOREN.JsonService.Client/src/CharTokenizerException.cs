/*
 * An exception type that carries only a message, handed to the base class.
 */
using System;

namespace CALNOREN.JsonService.Client
{
    public class CharTokenizerException : Exception
    {
        public CharTokenizerException(string message) : base(message)
        {

        }
    }
}
