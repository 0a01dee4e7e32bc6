/*
 * Checks whether fingerprint sign-in can be used on this device, then runs a fingerprint scan with
 * its own "Sign in" dialog. Authenticate hands the caller's success, password-fallback and cancel
 * actions to a FingerprintAuthCallback and starts the compat fingerprint manager with it. The
 * callback shows the dialog as soon as it is built, closes it when the scan succeeds or ends in
 * error, and shares one CancellationSignal with the manager so that the dialog's Cancel button can
 * stop the scan.
 */
using System;
using AndroidX.Core.Content;
using AndroidX.Core.Hardware.Fingerprint;
using AndroidX.Core.OS;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Hardware.Fingerprints;
using Java.Lang;
using SylaTra.Application.Common.Interfaces;
using Android.App;
using Exception = System.Exception;
using Object = Java.Lang.Object;

namespace SylaTra.Android.PlatformSpecific
{
    public class BiometricAuthenticationService : IBiometricAuthenticationService
    {
        /// <summary>
        /// Built once from the application context and reused by both CanAuthenticate and
        /// Authenticate.
        /// </summary>
        private FingerprintManagerCompat _fingerPrintManager;
        static readonly string TouchIDDescription = "Fingerprint";
        static readonly string FaceIDDescription = "Face ID";
        static readonly string NoBiometricDeviceDescription = "Biometrics not supported.";

        private Activity MainActivity { get; }

        public BiometricAuthenticationService(Activity mainActivity)
        {
            MainActivity = mainActivity;
            _fingerPrintManager = FingerprintManagerCompat.From(MainActivity.ApplicationContext);
        }

        public bool CanAuthenticate
        {
            get
            {
                var keyguardManager = MainActivity.ApplicationContext.GetSystemService(Context.KeyguardService) as KeyguardManager;
                // All four checks must pass: fingerprint hardware exists, at least one fingerprint
                // is enrolled, the device has a secure lock screen, and the activity holds the
                // biometric permission.
                if (_fingerPrintManager.IsHardwareDetected && _fingerPrintManager.HasEnrolledFingerprints && keyguardManager.IsKeyguardSecure && ContextCompat.CheckSelfPermission(MainActivity, Manifest.Permission.UseBiometric) == Permission.Granted)
                {
                    return true;
                }
                return false;
            }
        }

        public string BiometricDeviceDescription
        {
            get
            {
                // Always reports the fingerprint description, whatever the device supports.
                return TouchIDDescription;
            }
        }

        public void Authenticate(Action OnAuthenticated, Action PasswordFallBack, Action OnCancel = null)
        {
            // A new signal for each scan, shared with the callback so its Cancel button can end
            // this scan alone.
            CancellationSignal cancellationSignal = new CancellationSignal();

            var authCallback = new FingerprintAuthCallback(MainActivity, OnAuthenticated, PasswordFallBack, OnCancel, cancellationSignal);

            // Starts the scan without a crypto object, with flags 0 and without a handler, so the
            // result only tells whether a matching finger was seen.
            _fingerPrintManager.Authenticate(null, 0, cancellationSignal, authCallback, null);
        }
    }

    public class FingerprintAuthCallback : FingerprintManagerCompat.AuthenticationCallback
    {
        Action OnSuccess;
        Action OnFailure;

        global::Android.App.AlertDialog FingerprintPrompt;
        global::Android.Views.View AlertView;

        /// <summary>
        /// onFailure receives the caller's password fallback; onCancel and the signal are used only
        /// inside the Cancel button handler.
        /// </summary>
        public FingerprintAuthCallback(Activity context, Action onSuccess, Action onFailure, Action onCancel, CancellationSignal cancellationSignal)
        {
            OnSuccess = onSuccess;
            OnFailure = onFailure;

            AlertView = context.LayoutInflater.Inflate(Resource.Layout.fingerprint_alert, null);
            global::Android.App.AlertDialog.Builder alert = new global::Android.App.AlertDialog.Builder(context);
            FingerprintPrompt = alert.Create();
            FingerprintPrompt.SetView(AlertView);
            FingerprintPrompt.SetTitle("Sign in");
            // Cancels the scan, then closes the dialog, and calls onCancel only if one was given.
            FingerprintPrompt.SetButton("Cancel", (sender, e) =>
            {
                cancellationSignal.Cancel();
                FingerprintPrompt.Dismiss();
                onCancel?.Invoke();
            });
            FingerprintPrompt.SetCancelable(true);
            FingerprintPrompt.Show();
        }

        public override void OnAuthenticationSucceeded(FingerprintManagerCompat.AuthenticationResult result)
        {
            // The success action runs before the dialog is dismissed and disposed.
            OnSuccess();
            FingerprintPrompt.Dismiss();
            FingerprintPrompt.Dispose();
            FingerprintPrompt = null;
        }

        public override void OnAuthenticationError(int errMsgId, Java.Lang.ICharSequence errString)
        {
            // Unlike success, the dialog is closed before the password fallback runs.
            base.OnAuthenticationError(errMsgId, errString);
            FingerprintPrompt.Dismiss();
            FingerprintPrompt.Dispose();
            FingerprintPrompt = null;
            OnFailure();
        }

        public override void OnAuthenticationFailed()
        {
            // A single unrecognised finger does not end the session: the prompt stays open with
            // its message shown, and the password fallback waits for OnAuthenticationError.
            AlertView.FindViewById<global::Android.Widget.TextView>(Resource.Id.fingerprintMessage).Visibility = global::Android.Views.ViewStates.Visible;
        }
    }
}
