/*
 * Gathers shared enums and one settings-backed address used across the app, covering result codes
 * for profile updates, balance transfers, student removal and funding, plus UI and platform
 * options. The types are split over three namespaces, so StatusBarStyle sits under Controls and
 * AddStudentPolicy under Enums rather than in the root namespace.
 */
using System;

namespace SylaTra.Application.Common
{
    public static class Constants
    {
        /// <summary>
        /// The service address that relative links are resolved against.
        /// </summary>
        public static string WebServiceUrl => Global.Settings.EndpointUrl;
    }

    public enum VersionNotificationType
    {
        Never,
        Always,
        Once
    }

    public enum TextTransform
    {
        None,
        UpperCase,
        LowerCase
    }

    public enum ViewTransitions
    {
        Default,
        Top,
        Right,
        Left,
        Bottom
    }

    public enum PushNotificationType
    {
        Default,
        LowBalance,
        InvoiceReminder
    }

    public enum StreamMode
    {
        Append,
        OpenOrCreate,
        Truncate
    }

    public enum TosStatus
    {
        Unknown,
        Accepted,
        Declined
    }

    public enum UpdateProfileResponseType
    {
        Undefined,
        Updated,
        Error,
        DuplicatedUsername,
        DuplicatedMobileNumber,
        MissingCurrentPassword,
        IncorrectPassword,
        FailedValidation,
        InvalidUserName
    }

    public enum StudentBalanceTransferResult
    {
        Unknown,
        Success,
        Failure,
        InsuffientBalance,
        NotFundedByUser,
        PendingPaymentExists,
        RepeatedRequest
    }

    public enum RemoveStudentResult
    {
        Unknown,
        PendingBalanceTransferRequests,
        Removed
    }

    public enum PlatformPath
    {
        Logs
    }

    public enum FundingResult
    {
        NotProcessed,
        Success,
        Error,
        DuplicateTxn,
        InvalidAcctNumber,
        InvalidRouteNumber,
        InvalidAddress,
        InvalidExpirationDate,
        TransactionDeclined,
        AccountBanned,
        AccountAbused,
        InvalidVerificationCode,
        RetryLater,
        ConnectionError,
        TimeoutError
    }
}

namespace SylaTra.Application.Common.Controls
{
    public enum StatusBarStyle
    {
        Default,
        DarkText,
        WhiteText,
        Hidden
    }
}

namespace SylaTra.Application.Common.Enums
{
    /// <summary>
    /// Each member is a distinct power of two, so several policies can be combined with bitwise OR;
    /// for example, NameNumber | SchoolNameBirth gives 2 + 8 = 10.
    /// </summary>
    [Flags]
    public enum AddStudentPolicy
    {
        /// <summary>
        /// Zero sets no bit, so a value with no policy flags set reads as Unknown.
        /// </summary>
        Unknown = 0,
        Default = 1,
        NameNumber = 2,
        NameBirthNumber = 4,
        SchoolNameBirth = 8,
        SchoolNameNumber = 16,
        SchoolNameBirthNumber = 32
    }
}
