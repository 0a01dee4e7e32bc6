/*
 * Data shapes for sign-in, multi-factor and phone verification, security questions, registration
 * and the parent profile. All are plain settable properties with no logic. The profile shapes
 * share most fields. The full profile response and GetProfileResponse add district, region and a
 * last-updated time. The update request carries the editable names, contacts, security questions
 * and answers, and preferences, with no district, region or timestamp.
 */
using System;
using System.Collections.Generic;
using SylaTra.Service.Enums;

namespace SylaTra.Service.Models
{
    /// <summary>
    /// Groups the session token, a message, the MobileLogonResultType outcome and the parent record
    /// in one sign-in reply.
    /// </summary>
    public class LoginResponse
    {
        public string Token { get; set; }
        public string Message { get; set; }
        public MobileLogonResultType LoginResult { get; set; }
        public MobileParent Parent { get; set; }
    }

    public class MobileParent
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string ParentSID { get; set; }
        public string UserGuid { get; set; }
        public string Email { get; set; }
        public MobileDistrict District { get; set; }
        /// <summary>
        /// DateTime is a value type, so an acceptance date that was never set reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime TosAcceptedDate { get; set; }
        public string TosAcceptedStatus { get; set; }
        /// <summary>
        /// An int that defaults to 0 when no version is supplied.
        /// </summary>
        public int TosVersion { get; set; }
        public string LoginName { get; set; }
    }

    public class MfaResponse
    {
        public string Result { get; set; }
        public string RequestId { get; set; }
    }

    /// <summary>
    /// Has no members, so it carries nothing beyond its type.
    /// </summary>
    public class GetIdentityProviderResponse
    {
    }

    /// <summary>
    /// The result uses the ValidationResultType enum, so an unset value is that enum's zero member
    /// rather than null.
    /// </summary>
    public class MobileSecurityQuestionValidation
    {
        public ValidationResultType Validated { get; set; }
        public string PasswordResetKey { get; set; }
    }

    public class ValidatePasswordResetPINResponse
    {
        public string UserLoginID { get; set; }
        public string SecurityQuestion { get; set; }
        /// <summary>
        /// Carries both questions' text but neither answer.
        /// </summary>
        public string SecurityQuestion2 { get; set; }
    }

    public class CheckEmailResponse
    {
        public string Status { get; set; }
    }

    /// <summary>
    /// Question key to question text.
    /// </summary>
    public class GetSecurityQuestionListResponse : Dictionary<string, string>
    {
    }

    /// <summary>
    /// Registration sends both question and answer pairs together with the password, but no email,
    /// phone or district field.
    /// </summary>
    public class MobileParentRegistration
    {
        public string UserLoginID { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string SecurityQuestion { get; set; }
        public string SecurityAnswer { get; set; }
        public string SecurityQuestion2 { get; set; }
        public string SecurityAnswer2 { get; set; }
        public bool UserPrefEmailNews { get; set; }
    }

    public class AddParentResponse
    {
        public string Status { get; set; }
    }

    /// <summary>
    /// Unlike GetProfileResponse, this shape holds both security answers alongside the
    /// HasSecurityAnswerOne and HasSecurityAnswerTwo flags.
    /// </summary>
    public class MobileParentProfileResponse
    {
        public string UserLoginID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string MobilePhone { get; set; }
        public string SecurityQuestion { get; set; }
        public string SecurityAnswer { get; set; }
        public string SecurityQuestion2 { get; set; }
        public string SecurityAnswer2 { get; set; }
        public bool HasSecurityAnswerOne { get; set; }
        public bool HasSecurityAnswerTwo { get; set; }
        public bool UserPrefConfirmPayment { get; set; }
        public bool UserPrefEmailNews { get; set; }
        public bool MobileOptIn { get; set; }
        public string DistrictName { get; set; }
        public string DistrictSID { get; set; }
        /// <summary>
        /// Region is a string-to-string map, so it can be empty or null independently of
        /// DistrictName and DistrictSID.
        /// </summary>
        public Dictionary<string, string> Region { get; set; }
        /// <summary>
        /// Like the other DateTime fields, this reads as DateTime.MinValue when not supplied.
        /// </summary>
        public DateTime ContactInfoLastUpdated { get; set; }
    }

    /// <summary>
    /// The profile as read back, without the security answers.
    /// </summary>
    public class GetProfileResponse
    {
        public string Status { get; set; }
        public string UserLoginID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string MobilePhone { get; set; }
        public string SecurityQuestion { get; set; }
        public string SecurityQuestion2 { get; set; }
        public bool HasSecurityAnswerOne { get; set; }
        public bool HasSecurityAnswerTwo { get; set; }
        public bool UserPrefConfirmPayment { get; set; }
        public bool UserPrefEmailNews { get; set; }
        public bool MobileOptIn { get; set; }
        public string DistrictName { get; set; }
        public string DistrictSID { get; set; }
        public Dictionary<string, string> Region { get; set; }
        public DateTime ContactInfoLastUpdated { get; set; }
    }

    /// <summary>
    /// Has no district, region or timestamp fields, so those cannot be changed through this
    /// request. UserLoginID travels with the other editable fields.
    /// </summary>
    public class UpdateParentProfileRequest
    {
        public string UserLoginID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string MobilePhone { get; set; }
        public string SecurityQuestion { get; set; }
        public string SecurityAnswer { get; set; }
        public string SecurityQuestion2 { get; set; }
        public string SecurityAnswer2 { get; set; }
        public bool UserPrefConfirmPayment { get; set; }
        public bool UserPrefEmailNews { get; set; }
        public bool MobileOptIn { get; set; }
    }

    public class UpdateParentProfileResponse
    {
        public string Status { get; set; }
    }

    /// <summary>
    /// Holds only the RequestId, with no result or status field, unlike MfaResponse.
    /// </summary>
    public class PhoneVerificationCodeResponse
    {
        public string RequestId { get; set; }
    }
}
