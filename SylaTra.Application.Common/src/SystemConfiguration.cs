/*
 * Holds process-wide static state: storage key names, text file names, the current session, the
 * cached messages with their read and dismissed maps, a queue of pending messenger messages and
 * one cancellation source for HTTP calls. Every member is static, so all callers share the same
 * instance of each.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SylaTra.Application.Common.Models;
using TinyMessenger;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// Process-wide state: the signed-in session, the message caches and the storage keys.
    /// </summary>
    public static class SystemConfiguration
    {
        public const string IS_BIOMETRIC_ENABLED_KEY = "IsBiometricEnabled";
        public const string SECURE_BIOMETRIC_KEY = "SecureBiometric";
        public const string BASKET_KEY_KEY = "BasketKey";
        public const string DISMISS_MOBILE_PHONE_PROMPT_KEY = "DismissMobilePhonePrompt";
        public const string SESSION_TOKEN_KEY = "SessionToken";
        public const string SUPPORT_NUMBER = "555-0100";
        public const string CONTACT_STATEMENT_FILENAME = "ContactStatement.txt";
        public const string LICENSING_STATEMENT_FILENAME = "LicensingStatement.txt";
        public const string ENROLL_STUDENT_STATEMENT_FILENAME = "EnrollStudentStatement.txt";

        /// <summary>
        /// Replaced by a fresh session on logout.
        /// </summary>
        public static ApplicationSession SessionState { get; set; } = new ApplicationSession();

        public static List<Message> CachedMessages { get; set; }

        /// <summary>
        /// Cached messages that are neither read nor deleted.
        /// </summary>
        public static int UnreadMessagesCount => CachedMessages?.Count(m => !m.HasRead && !m.HasDismissed) ?? 0;

        public static IDictionary<string, bool> ReadMessages { get; } = new Dictionary<string, bool>();

        public static IDictionary<string, bool> DismissedMessages { get; } = new Dictionary<string, bool>();

        /// <summary>
        /// ConcurrentQueue lets messages be enqueued and dequeued from different threads without a
        /// lock.
        /// </summary>
        public static ConcurrentQueue<ITinyMessage> NotificationMessageQueue { get; } = new ConcurrentQueue<ITinyMessage>();

        /// <summary>
        /// Created once and exposed through a getter only; a cancelled CancellationTokenSource
        /// cannot be reset, so after Cancel every token taken from it stays cancelled for the rest
        /// of the process.
        /// </summary>
        public static CancellationTokenSource HttpCancellationTokenSource { get; } = new CancellationTokenSource();
    }
}
