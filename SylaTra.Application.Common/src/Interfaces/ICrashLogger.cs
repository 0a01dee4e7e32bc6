/*
 * Crash reporting contract: it is initialized with an app secret, can tag a user by identifier,
 * and logs exceptions.
 */
using System;

namespace SylaTra.Application.Common.Interfaces
{
    public interface ICrashLogger
    {
        void LogException(Exception ex);
        void Initialize(string appSecret);
        void SetUser(string userGuid);
    }
}
