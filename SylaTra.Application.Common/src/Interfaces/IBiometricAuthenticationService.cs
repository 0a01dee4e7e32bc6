/*
 * Contract for biometric sign-in: callers check CanAuthenticate, then call Authenticate with
 * callbacks for success and password fallback, plus an optional cancel callback.
 */
using System;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IBiometricAuthenticationService
    {
        bool CanAuthenticate { get; }

        string BiometricDeviceDescription { get; }

        void Authenticate(Action OnAuthenticated, Action PasswordFallBack, Action OnCancel = null);
    }
}
