using System;

using Java.Lang;
using Java.IO;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using SylaTra.Application.Common.Interfaces;
using System.Diagnostics;

namespace SylaTra.Android.PlatformSpecific
{
    /// <summary>
    /// App Center crash reporting that attaches this app's recent logcat output to each report.
    /// </summary>
    public class CrashLogger : ICrashLogger
    {
        private string _userGUID = "anonymous";

        /// <param name="appSecret">The App Secret for the Mobile Center App.  If null or blank, no initialization will occur.</param>
        public void Initialize(string appSecret)
        {
            // This callback attaches the log information before we send the crash report
            Crashes.GetErrorAttachments = _ => new[] { ErrorAttachmentLog.AttachmentWithText(Description(), _userGUID) };

            // Register process updates for Crashes so that we can act on them
            Crashes.SendingErrorReport += (sender, e) =>
            {
                // e.Report type is Microsoft.AppCenter.Crashes.Report

            };

            Crashes.SentErrorReport += (sender, e) =>
            {
                // e.Report type is Microsoft.AppCenter.Crashes.Report
            };

            Crashes.FailedToSendErrorReport += (sender, e) =>
            {
                // e.Report type is Microsoft.AppCenter.Crashes.Report
            };

            // This code is for customizing user confirmation settings in Crashes
            Crashes.ShouldProcessErrorReport = ErrorReport =>
            {
                // Every report is sent, and never waits for user confirmation.
                return true;
            };

            Crashes.ShouldAwaitUserConfirmation = () =>
            {
                return false;
            };

            // Hooks must be set before Start so they apply to crashes already pending from the
            // previous run.
            Microsoft.AppCenter.AppCenter.Start(appSecret, typeof(Crashes), typeof(Analytics));
        }

        public void LogException(System.Exception ex)
        {
            //Get log attachment login for all exceptions.
            Crashes.TrackError(ex, null, ErrorAttachmentLog.AttachmentWithText(Description(), _userGUID));
        }

        /// <summary>
        /// Gets log cat information.  The information is limited to SylaTra log messages.
        /// To log this information, use the Log class instead of Debug.
        /// </summary>
        /// <returns>Gets log cat information for SylaTra only.</returns>
        public string Description()
        {
            var fullLog = string.Empty;

            try
            {
                // Collect the most recent log first.
                var process = Runtime.GetRuntime().Exec("logcat -d SylaTra:I *:S");

                BufferedReader bufferedReader = new BufferedReader(new InputStreamReader(process.InputStream));

                StringBuilder log = new StringBuilder();
                string line = "";
                // Lines are joined with the platform separator so the attachment keeps its line
                // breaks.
                while ((line = bufferedReader.ReadLine()) != null)
                {
                    log.Append(line);
                    log.Append(JavaSystem.GetProperty("line.separator"));
                }

                bufferedReader.Close();

                fullLog = log.ToString();
            }
            catch (System.Exception)
            {
            }

            return fullLog;
        }

        /// <summary>
        /// Sets the user.
        /// </summary>
        /// <param name="userGuid">The user unique identifier.</param>
        public void SetUser(string userGuid)
        {
            //By default userGuid is set to anonymous (see above definition). If a value is set it will get overwritten.  
            if (!string.IsNullOrEmpty(userGuid))
            {
                _userGUID = userGuid;
            }
        }
    }
}
