// Stands in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes (the App
// Center SDK): Start records the services started; Crashes records and prints the errors tracked once it is
// started. Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly List<Type> StartedServices = new List<Type>();

        /// <summary>Starts the services; without an app secret nothing starts.</summary>
        public static void Start(string appSecret, params Type[] services)
        {
            if (string.IsNullOrEmpty(appSecret))
            {
                Console.WriteLine("[AppCenter] no app secret: nothing started");
                return;
            }

            lock (StartedServices)
                StartedServices.AddRange(services.Except(StartedServices).ToList());
            Console.WriteLine($"[AppCenter] started {string.Join(", ", services.Select(s => s.Name))}");
        }

        internal static bool IsStarted(Type service)
        {
            lock (StartedServices)
                return StartedServices.Contains(service);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    /// <summary>
    /// Empty here; the SDK's Analytics has TrackEvent and its other members, none of which exist in
    /// this stub.
    /// </summary>
    public static class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public delegate IEnumerable<ErrorAttachmentLog> GetErrorAttachmentsCallback(ErrorReport report);

    public delegate bool ShouldProcessErrorReportCallback(ErrorReport report);

    public delegate bool ShouldAwaitUserConfirmationCallback();

    public delegate void SendingErrorReportEventHandler(object sender, SendingErrorReportEventArgs e);

    public delegate void SentErrorReportEventHandler(object sender, SentErrorReportEventArgs e);

    public delegate void FailedToSendErrorReportEventHandler(object sender, FailedToSendErrorReportEventArgs e);

    public class SendingErrorReportEventArgs : EventArgs
    {
        public ErrorReport Report { get; set; }
    }

    public class SentErrorReportEventArgs : EventArgs
    {
        public ErrorReport Report { get; set; }
    }

    public class FailedToSendErrorReportEventArgs : EventArgs
    {
        public ErrorReport Report { get; set; }
    }

    /// <summary>An error report: here, a tracked error with its properties and attachments.</summary>
    public class ErrorReport
    {
        internal ErrorReport(Exception exception, IDictionary<string, string> properties, ErrorAttachmentLog[] attachments)
        {
            Exception = exception;
            Properties = properties;
            Attachments = attachments;
        }

        public Exception Exception { get; }

        public IDictionary<string, string> Properties { get; }

        public IReadOnlyList<ErrorAttachmentLog> Attachments { get; }
    }

    public class ErrorAttachmentLog
    {
        public string FileName { get; set; }

        public string ContentType { get; set; }

        public byte[] Data { get; set; }

        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) =>
            new ErrorAttachmentLog { FileName = fileName, ContentType = "text/plain", Data = Encoding.UTF8.GetBytes(text ?? "") };
    }

    /// <summary>
    /// Crash reporting. The crash hooks are kept (the headless process reports no crashes of a previous run);
    /// tracked errors are recorded and printed once Crashes is started.
    /// </summary>
    public static class Crashes
    {
        static readonly List<ErrorReport> Tracked = new List<ErrorReport>();

        /// <summary>
        /// These three callbacks and the three events below are stored but never called in this
        /// stub; the SDK calls them while it processes and sends crash reports.
        /// </summary>
        public static GetErrorAttachmentsCallback GetErrorAttachments { get; set; }

        public static ShouldProcessErrorReportCallback ShouldProcessErrorReport { get; set; }

        public static ShouldAwaitUserConfirmationCallback ShouldAwaitUserConfirmation { get; set; }

        public static event SendingErrorReportEventHandler SendingErrorReport;

        public static event SentErrorReportEventHandler SentErrorReport;

        public static event FailedToSendErrorReportEventHandler FailedToSendErrorReport;

        /// <summary>The errors tracked so far.</summary>
        public static IReadOnlyList<ErrorReport> TrackedErrors
        {
            get
            {
                lock (Tracked)
                    return Tracked.ToList();
            }
        }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            if (!AppCenter.IsStarted(typeof(Crashes)))
            {
                Console.WriteLine($"[AppCenter] Crashes not started: error not tracked: {exception?.GetType().Name}: {exception?.Message}");
                return;
            }

            lock (Tracked)
                Tracked.Add(new ErrorReport(exception, properties, attachments));
            Console.WriteLine($"[AppCenter] error tracked: {exception?.GetType().Name}: {exception?.Message}");
        }
    }
}
