/*
 * Adapts the raw IEndpoint service calls to the IEndpointClient members the app uses. Each public
 * member makes one endpoint call, passes its arguments through (sometimes converting app models or
 * enums to service text), and converts the answer with the mapping helpers. A null answer usually
 * becomes an empty list, a default value or a failure enum. A result/error pair goes through
 * Check, which throws JsonServiceException when the result is missing. GetBasket, ProcessBasket
 * and InvoicesPayment make further calls to fetch the students, districts or invoices needed to
 * complete their results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CALNOREN.JsonService.Client;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Models;
using SylaTra.Service.Interfaces;
using SylaTra.Service.Models;
using ServiceEnums = SylaTra.Service.Enums;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// IEndpointClient over the service's IEndpoint: each member calls its IEndpoint counterpart
    /// and turns the DTOs into app models. A call the service answers with an error instead of a
    /// result either returns the member's failure result or throws JsonServiceException.
    /// </summary>
    public partial class EndpointClient : IEndpointClient
    {
        /// <summary>
        /// The only field; no answer is kept between calls, so every member goes to the endpoint
        /// afresh.
        /// </summary>
        private readonly IEndpoint _endpoint;

        public EndpointClient(IEndpoint endpoint)
        {
            _endpoint = endpoint;
        }

        #region Authentication

        public LoginModel Login(string username, string password, bool persistSession, string appVersion, string deviceDescription, CancellationToken cancellationToken = default(CancellationToken))
        {
            // MapLogin translates the logon result and copies the parent; a null answer gives
            // LoginResult.Failed instead of an exception.
            return MapLogin(_endpoint.Login(username, password, persistSession, appVersion, deviceDescription, cancellationToken));
        }

        public MFAModel SendMfaCode(string token, string type, string deviceDescription, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Null when the service gives no answer, since Map returns default for a null source.
            return Map<MFAModel>(_endpoint.SendMfaCode(token, type, deviceDescription, cancellationToken));
        }

        public LoginModel VerifyMfaCode(string token, string requestId, string mfaCode, bool rememberMe, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The same translation as Login, so an InvalidOTP logon result surfaces as
            // LoginResult.InvalidOTP for the caller to handle.
            return MapLogin(_endpoint.VerifyMfaCode(token, requestId, mfaCode, rememberMe, cancellationToken));
        }

        /// <summary>
        /// The service's answer names no providers, so the list is empty.
        /// </summary>
        public IEnumerable<IdentityProvider> GetIdentityProvider(string username, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The call still runs, so its exceptions reach the caller, but its answer is not read.
            _endpoint.GetIdentityProvider(username, cancellationToken);
            return new List<IdentityProvider>();
        }

        public void Logout(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Any answer is discarded; only exceptions from the endpoint reach the caller.
            _endpoint.Logout(token, cancellationToken);
        }

        public LoginModel TokenAuth(string token, string appVersion, string deviceDescription, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Signs in again with an existing token; the answer goes through the same mapping as
            // Login, including the Failed result for a null answer.
            return MapLogin(_endpoint.TokenAuth(token, appVersion, deviceDescription, cancellationToken));
        }

        #endregion

        public IEnumerable<Student> GetStudents(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null answer gives an empty list, and each student goes through MapStudent, which
            // also maps enrollments and spending limits.
            return _endpoint.GetStudentsForParent(token, cancellationToken)?.Select(MapStudent).ToList() ?? new List<Student>();
        }

        public IEnumerable<Student> GetStudents(string token, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The same as the overload above, except that invalidateCache is passed to the
            // endpoint unchanged.
            return _endpoint.GetStudentsForParent(token, invalidateCache, cancellationToken)?.Select(MapStudent).ToList() ?? new List<Student>();
        }

        public SecurityQuestionValidationResult CreatePasswordResetKey(string username, string deviceId, CancellationToken cancellationToken = default(CancellationToken))
        {
            var response = _endpoint.CreatePasswordResetKey(username, deviceId, cancellationToken);
            return new SecurityQuestionValidationResult
            {
                Validated = response?.Validated == ServiceEnums.ValidationResultType.Successful,
                PasswordResetKey = response?.PasswordResetKey
            };
        }

        /// <summary>
        /// Valid alone when the password passes; otherwise one entry per rule it breaks.
        /// </summary>
        public IList<BlacklistPasswordResult> ValidatePassword(string username, string password)
        {
            var (status, passwordValidation) = _endpoint.ValidatePassword(username, password);
            if (status != null)
            {
                return new List<BlacklistPasswordResult> { BlacklistPasswordResult.Valid };
            }

            return (passwordValidation?.Errors ?? new List<string>()).Select(e =>
            {
                // Each error code maps to one entry, and unrecognized codes become Unknown:
                // ["LENGTH_TOO_SHORT", "BLACKLISTED"] gives TooShort then Blacklisted. A
                // validation answer with no errors gives an empty list.
                switch (e)
                {
                    case "MISSING": return BlacklistPasswordResult.Missing;
                    case "LENGTH_TOO_SHORT": return BlacklistPasswordResult.TooShort;
                    case "LENGTH_TOO_LONG": return BlacklistPasswordResult.TooLong;
                    case "BLACKLISTED": return BlacklistPasswordResult.Blacklisted;
                    case "CONTAINS_USERNAME": return BlacklistPasswordResult.ContainsUsername;
                    default: return BlacklistPasswordResult.Unknown;
                }
            }).ToList();
        }

        public ResetPasswordResult ResetPassword(string passwordResetKey, string newPassword, string username, string deviceId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The status text is parsed into the enum ignoring case; a null answer or unknown text
            // gives Unknown.
            return Parse(_endpoint.ResetPassword(passwordResetKey, newPassword, username, deviceId, cancellationToken)?.Status, ResetPasswordResult.Unknown);
        }

        public IEnumerable<MealHistoryModel> GetMealHistory(string clientKey, string studentKey, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null answer gives an empty history. A TransactionDate that ToDate cannot read
            // becomes DateTime.MinValue instead of failing the whole list.
            return (_endpoint.GetMealHistoryForParent(clientKey, studentKey, token, cancellationToken) ?? new List<MobileStudentTransaction>()).Select(t => new MealHistoryModel
            {
                Amount = t.TotalTransactionAmount,
                Date = ToDate(t.TransactionDate) ?? default(DateTime),
                Meal = t.ItemDescription,
                Session = t.MealSession,
                StudentSID = t.StudentSID
            }).ToList();
        }

        public PaymentModel GetPaymentModel(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
#pragma warning disable CS0612 // the service marks it obsolete; it is still the counterpart of this member
            return Map<PaymentModel>(_endpoint.GetPaymentModelByParent(token, cancellationToken));
#pragma warning restore CS0612
        }

        public FundingConfirmation FundStudents(IEnumerable<FundingModel> fundingItems, string paymentMethodKey, string token, string cardVerificationCode, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The funding items are converted before the call, each student becoming a
            // MobileStudent through Map; fundingItems must not be null.
            var (result, error) = _endpoint.FundStudents(MapFundingItems(fundingItems), paymentMethodKey, token, cardVerificationCode, cancellationToken);
            // The confirmation's students come from the caller's funding items, and the invoice
            // lookup always returns null, so Invoices stays empty for meal payments.
            return MapFundingConfirmation(Check(result, error), FundConfirmationItemType.MealPayment, fundingItems.Select(f => f.Student), key => null);
        }

        public ProgramFee GetProgramFee(IEnumerable<FundingModel> fundingItems, string paymentMethodKey, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (result, error) = _endpoint.GetFundingSummary(MapFundingItems(fundingItems), paymentMethodKey, token, cancellationToken);
            // Check throws when the service sends an error instead of a summary; otherwise the
            // summary is copied into a ProgramFee by name.
            return Map<ProgramFee>(Check(result, error));
        }

        private static List<FundingItem> MapFundingItems(IEnumerable<FundingModel> fundingItems)
        {
            // A funding item with a null Student produces a null MobileStudent in the request.
            return fundingItems.Select(f => new FundingItem { Student = Map<MobileStudent>(f.Student), Amount = f.FundAmount }).ToList();
        }

        public string RegisterForPushNotifications(string registrationId, string deviceId, string deviceType, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The service's text is returned unchanged, with no check of its content.
            return _endpoint.RegisterForPushNotifications(registrationId, deviceId, deviceType, token, cancellationToken);
        }

        public string UnregisterForPushNotifications(string registrationId, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            return _endpoint.UnregisterForPushNotifications(registrationId, token, cancellationToken);
        }

        public void UpdateNotificationSettingsAndMealControls(string clientKey, StudentSettings settings, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The settings are copied by name into the service DTO, so properties that exist on
            // only one side are not sent.
            _endpoint.UpdateNotificationSettingsAndMealControls(clientKey, Map<MobileNotificationSettingsAndMealControls>(settings), token, cancellationToken);
        }

        #region Payment methods

        public IEnumerable<PaymentMethod> GetPaymentMethods(string token, string clientKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Delegates to the validACHOnly overload with false.
            return GetPaymentMethods(token, clientKey, false, cancellationToken);
        }

        public IEnumerable<PaymentMethod> GetPaymentMethods(string token, string clientKey, IEnumerable<string> cartItemKeys, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null key list is sent as an empty list, and each method's HasExpired is derived
            // from its expiry text.
            return _endpoint.GetPaymentMethods(token, clientKey, cartItemKeys ?? new List<string>(), cancellationToken)?.Select(MapPaymentMethod).ToList() ?? new List<PaymentMethod>();
        }

        public IEnumerable<PaymentMethod> GetPaymentMethods(string token, string clientKey, bool validACHOnly, CancellationToken cancellationToken = default(CancellationToken))
        {
            return _endpoint.GetPaymentMethods(token, clientKey, validACHOnly, cancellationToken)?.Select(MapPaymentMethod).ToList() ?? new List<PaymentMethod>();
        }

        public PaymentMethod AddPaymentMethod(PaymentMethod paymentMethod, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The method is converted to the service's form, with its type lower-cased, and Check
            // without an error object throws the generic message when nothing comes back.
            return MapPaymentMethod(Check(_endpoint.AddPaymentMethod(MapPaymentMethod(paymentMethod), token, cancellationToken), null));
        }

        public bool UpdatePaymentMethod(PaymentMethod paymentMethod, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The service's boolean answer is returned as is; no exception marks a refused update.
            return _endpoint.UpdatePaymentMethod(MapPaymentMethod(paymentMethod), token, cancellationToken);
        }

        public DeletePaymentModel DeletePaymentMethod(string paymentMethodKey, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (succeeded, error) = _endpoint.DeletePaymentMethod(paymentMethodKey, token, cancellationToken);
            // Message is null on success; a failed delete carries the service's error message.
            return new DeletePaymentModel { Succeeded = succeeded, Message = error?.Message };
        }

        public bool GetHasDeclinedPaymentMethods(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Passed straight through; the answer needs no conversion.
            return _endpoint.GetHasDeclinedPaymentMethods(token, cancellationToken);
        }

        #endregion

        #region Sign up and districts

        public IEnumerable<Region> GetRegions(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Each key/value pair becomes one region, the key as RegionKey and the value as
            // Description; a null answer gives no regions.
            return (_endpoint.GetRegions(cancellationToken) ?? new Dictionary<string, string>()).Select(r => new Region { RegionKey = r.Key, Description = r.Value }).ToList();
        }

        public bool CheckEmailAvailability(string emailAddress, CancellationToken cancellationToken = default(CancellationToken))
        {
            // True only for the status "available" in any case; null or any other text gives
            // false.
            return string.Equals(_endpoint.CheckEmailAvailability(emailAddress, cancellationToken)?.Status, "available", StringComparison.OrdinalIgnoreCase);
        }

        public Dictionary<string, string> GetSecurityQuestionList(CancellationToken cancellationToken = default(CancellationToken))
        {
            // The answer is copied into a new dictionary, so callers can change it freely; a null
            // answer gives an empty one.
            return new Dictionary<string, string>(_endpoint.GetSecurityQuestionList(cancellationToken) ?? new GetSecurityQuestionListResponse());
        }

        public AddParentResult AddParent(ParentRegistration parentRegistration, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The statuses are compared exactly, case included; null or any other text gives None.
            switch (_endpoint.AddParent(Map<MobileParentRegistration>(parentRegistration), cancellationToken)?.Status)
            {
                case "registered": return AddParentResult.Successful;
                case "assigned": return AddParentResult.AlreadyExists;
                default: return AddParentResult.None;
            }
        }

        public IEnumerable<District> GetAssociatedDistricts(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null entry in the answer stays a null entry, since MapDistrict returns null for
            // it.
            return _endpoint.GetAssociatedDistricts(token, cancellationToken)?.Select(MapDistrict).ToList() ?? new List<District>();
        }

        public IEnumerable<District> GetAssociatedDistricts(string token, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The same as the overload above, with invalidateCache passed to the endpoint
            // unchanged.
            return _endpoint.GetAssociatedDistricts(token, invalidateCache, cancellationToken)?.Select(MapDistrict).ToList() ?? new List<District>();
        }

        public Dictionary<string, string> GetDistricts(string region, string searchText, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only the answer's Districts map is returned; a null answer or map gives an empty
            // one.
            return _endpoint.GetDistricts(region, searchText, token, cancellationToken)?.Districts ?? new Dictionary<string, string>();
        }

        public Dictionary<string, string> GetDistricts(string region, string searchText, string token, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken))
        {
            return _endpoint.GetDistricts(region, searchText, token, invalidateCache, cancellationToken)?.Districts ?? new Dictionary<string, string>();
        }

        public District GetDistrict(string districtSID, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Null when the answer or its District is missing; otherwise MapDistrict fills the
            // keys, card flags, schools and meal controls.
            return MapDistrict(_endpoint.GetDistrict(districtSID, token, cancellationToken)?.District);
        }

        public District GetDistrict(string districtSID, string token, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken))
        {
            return MapDistrict(_endpoint.GetDistrict(districtSID, token, invalidateCache, cancellationToken)?.District);
        }

        public IEnumerable<School> GetSchools(string districtSID, string searchText, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // MapAll gives an empty list when either the answer or its Schools list is null.
            return MapAll<School>(_endpoint.GetSchools(districtSID, searchText, token, cancellationToken)?.Schools);
        }

        public IEnumerable<School> GetSchools(string districtSID, string searchText, string token, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken))
        {
            return MapAll<School>(_endpoint.GetSchools(districtSID, searchText, token, invalidateCache, cancellationToken)?.Schools);
        }

        #endregion

        #region Students and profile

        public IEnumerable<StudentRegistration> GetHouseholdStudents(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The registrations come from the answer's StudentSearch list; null gives an empty
            // list.
            return MapAll<StudentRegistration>(_endpoint.GetHouseholdStudents(token, cancellationToken)?.StudentSearch);
        }

        public AddStudentResult AddStudent(StudentRegistration registration, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var status = _endpoint.AddStudent(Map<MobileStudentRegistration>(registration), token, cancellationToken)?.Status;
            // Success requires this exact sentence, ignoring case; any other answer, null
            // included, is Error.
            return string.Equals(status, "Student added to parent account.", StringComparison.OrdinalIgnoreCase) ? AddStudentResult.Success : AddStudentResult.Error;
        }

        public StudentIdResponseType RequestStudentId(RequestStudentId request, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // District and School may be null, in which case their keys are sent as null.
            var status = _endpoint.RequestStudentID(request.District?.DistrictKey, request.School?.SchoolSID, request.FirstName, request.LastName, request.DateOfBirth, request.Email, request.Comments, token, cancellationToken)?.Status;
            return string.Equals(status, "ID request sent", StringComparison.OrdinalIgnoreCase) ? StudentIdResponseType.Success : StudentIdResponseType.Error;
        }

        public RemoveStudentResult RemoveStudent(string clientKey, string studentSID, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var response = _endpoint.RemoveStudent(clientKey, studentSID, token, cancellationToken);
            // The removed status is tested first. Otherwise ResultCode is parsed into the enum,
            // giving Unknown for null or unrecognized text.
            if (string.Equals(response?.Status, "student removed", StringComparison.OrdinalIgnoreCase))
            {
                return RemoveStudentResult.Removed;
            }

            return Parse(response?.ResultCode, RemoveStudentResult.Unknown);
        }

        /// <summary>
        /// Throws NotAuthenticatedException when the service has no profile for the token.
        /// </summary>
        public ParentProfile LoadMobileParentProfile(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (profile, status) = _endpoint.GetParentProfile(token, cancellationToken);
            // Neither a profile nor a status means no answer at all. A status alone goes on to
            // Check, which throws JsonServiceException with its text.
            if (profile == null && status == null)
            {
                throw new NotAuthenticatedException();
            }

            return Map<ParentProfile>(Check(profile, status));
        }

        public UpdateProfileResponseType SaveMobileParentProfile(ParentProfile profile, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The error half of the answer is ignored; only the status text picks the result.
            var (result, _) = _endpoint.UpdateParentProfile(Map<UpdateParentProfileRequest>(profile), token, cancellationToken);
            switch (result?.Status)
            {
                case "updated": return UpdateProfileResponseType.Updated;
                // An exact, case-sensitive match of the service's text; anything else, null
                // included, is Error.
                case "mobile number is not available": return UpdateProfileResponseType.DuplicatedMobileNumber;
                default: return UpdateProfileResponseType.Error;
            }
        }

        public RequestPasswordResetPINResult RequestPasswordResetPIN(ResetPasswordType type, string contactInfo, string deviceID, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The reset type is sent as its lower-cased name; status text that names no member
            // gives Failed.
            return Parse(_endpoint.RequestForPasswordResetPIN(type.ToString().ToLowerInvariant(), contactInfo, deviceID, cancellationToken)?.Status, RequestPasswordResetPINResult.Failed);
        }

        /// <summary>
        /// IsValid is false when the service does not accept the code.
        /// </summary>
        public ResetPasswordCodeValidationResult ValidatePasswordResetCode(string code, string deviceID, CancellationToken cancellationToken = default(CancellationToken))
        {
            var response = _endpoint.ValidatePasswordResetPIN(code, deviceID, cancellationToken);
            // Map gives null for a null response, so a fresh object is used then. IsValid is set
            // last, so it depends only on whether an answer came.
            var result = Map<ResetPasswordCodeValidationResult>(response) ?? new ResetPasswordCodeValidationResult();
            result.IsValid = response != null;
            return result;
        }

        public bool GetParentOption(string name, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Passed straight through; the option name is sent as given.
            return _endpoint.GetParentOption(name, token, cancellationToken);
        }

        public void UpdateParentOption(string token, string name, bool val, CancellationToken cancellationToken = default(CancellationToken))
        {
            _endpoint.UpdateParentOption(token, name, val, cancellationToken);
        }

        public void UpdateTosStatus(string token, TosStatus status, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The status is sent as its lower-cased enum name.
            _endpoint.UpdateTosStatus(token, status.ToString().ToLowerInvariant(), cancellationToken);
        }

        public string DeleteAccount(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (response, status) = _endpoint.DeleteAccount(token, cancellationToken);
            // Check throws on an error answer; otherwise the service's status text is returned.
            return Check(response, status).Status;
        }

        public IEnumerable<Message> GetMessages(string token, CancellationToken cancellationToken = default(CancellationToken), bool invalidateCache = false)
        {
            // Note the parameter order here: cancellationToken comes before invalidateCache, in
            // both this signature and the endpoint's.
            return MapAll<Message>(_endpoint.GetMessages(token, cancellationToken, invalidateCache));
        }

        #endregion

        #region Invoices and payment plans

        public int GetInvoiceCount(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null answer counts as zero invoices.
            return _endpoint.GetInvoiceCount(token, cancellationToken)?.Count ?? 0;
        }

        public IEnumerable<Invoice> GetOutstandingInvoices(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null entry in the answer stays null, since MapInvoice returns null for it.
            return _endpoint.GetInvoices(token, cancellationToken)?.Select(MapInvoice).ToList() ?? new List<Invoice>();
        }

        public Invoice GetInvoice(string invoiceKey, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Null when the service returns no invoice; otherwise the items and payment schedule
            // are mapped too.
            return MapInvoice(_endpoint.GetInvoice(invoiceKey, token, cancellationToken));
        }

        public IEnumerable<InvoicePayments> GetInvoicePayments(string token, string invoiceId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The payments come from the answer's Items list; null gives an empty list.
            return MapAll<InvoicePayments>(_endpoint.GetInvoicePayments(token, invoiceId, cancellationToken)?.Items);
        }

        public ProgramFee GetInvoicesFees(IEnumerable<InvoicePaymentModel> invoicePayments, string paymentMethodKey, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Amounts are formatted in the current culture by MapInvoicePayments, and Check throws
            // when no summary comes back.
            return Map<ProgramFee>(Check(_endpoint.GetInvoicesPaymentSummary(MapInvoicePayments(invoicePayments), paymentMethodKey, token, cancellationToken), null));
        }

        public FundingConfirmation InvoicesPayment(IEnumerable<InvoicePaymentModel> invoicePayments, string paymentMethodKey, string token, string cardVerificationCode, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (result, error) = _endpoint.InvoicesPayment(MapInvoicePayments(invoicePayments), paymentMethodKey, token, cardVerificationCode, cancellationToken);
            // No students are attached. Each invoice key in the confirmation triggers a further
            // GetInvoice call with the same token and cancellation token, and keys that return no
            // invoice are dropped.
            return MapFundingConfirmation(Check(result, error), FundConfirmationItemType.InvoicePayment, new List<Student>(), key => GetInvoice(key, token, cancellationToken));
        }

        public IEnumerable<PaymentPlan> GetActivePaymentPlans(string token, bool invalidateCache = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (plans, error) = _endpoint.GetActivePaymentPlans(token, invalidateCache, cancellationToken);
            // Unlike UpdatePaymentPlan, an error answer here throws through Check instead of
            // giving an empty list.
            return MapAll<PaymentPlan>(Check(plans, error));
        }

        public IEnumerable<PaymentPlan> UpdatePaymentPlan(string token, string clientKey, string invoiceKey, string paymentMethodKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null answer gives an empty list, and no error is raised.
            return MapAll<PaymentPlan>(_endpoint.UpdatePaymentPlan(token, clientKey, invoiceKey, paymentMethodKey, cancellationToken));
        }

        public void DeletePaymentPlan(string token, string clientKey, string invoiceKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            _endpoint.DeletePaymentPlan(token, clientKey, invoiceKey, cancellationToken);
        }

        public IEnumerable<PaymentSummary> GetPaymentHistory(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Each summary records its student's name under the student's key in FundingDetails.
            return _endpoint.GetPaymentHistory(token, cancellationToken)?.Select(MapPaymentSummary).ToList() ?? new List<PaymentSummary>();
        }

        public IEnumerable<PaymentSummary> GetPaymentHistoryByStudent(string token, string studentKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The same conversion as GetPaymentHistory, limited by the student key sent to the
            // service.
            return _endpoint.GetPaymentHistoryByStudent(token, studentKey, cancellationToken)?.Select(MapPaymentSummary).ToList() ?? new List<PaymentSummary>();
        }

        #endregion

        #region Feature flags and balances

        public bool GetFeatureFlag(string key, string token, string clientKey, bool invalidateCache = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Passed straight through, including invalidateCache.
            return _endpoint.GetFeatureFlag(key, token, clientKey, invalidateCache, cancellationToken);
        }

        public string GetFeatureFlagValue(string key, string token, string clientKey, bool invalidateCache = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            return _endpoint.GetFeatureFlagValue(key, token, clientKey, invalidateCache, cancellationToken);
        }

        public StudentBalanceTransferResponse RequestStudentBalanceTransfer(string token, string clientKey, string sourceStudentKey, string destinationStudentKey, decimal amount, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (results, status) = _endpoint.RequestStudentBalanceTransfer(token, clientKey, sourceStudentKey, destinationStudentKey, amount, cancellationToken);
            // Check throws with the status text when no results come back; the service's response
            // type is returned without conversion.
            return Check(results, status);
        }

        public StudentBalanceTransferResponse RefundStudentBalance(string token, string clientKey, string studentKey, decimal amount, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (response, status) = _endpoint.RefundStudentBalance(token, clientKey, studentKey, amount, cancellationToken);
            // Same shape as the transfer: Check throws on an error answer, and the response is
            // returned as is.
            return Check(response, status);
        }

        #endregion

        #region Store

        /// <summary>
        /// ProductType.Unknown asks for products of every type.
        /// </summary>
        public IEnumerable<ProductSummary> GetProducts(string token, string clientKey, ProductType productType = ProductType.Unknown, CancellationToken cancellationToken = default(CancellationToken))
        {
            // ProductTypeText turns the type into its lower-cased name, or into null for Unknown.
            return MapAll<ProductSummary>(_endpoint.GetProducts(token, clientKey, ProductTypeText(productType), cancellationToken)?.Products);
        }

        public IEnumerable<ProductSummary> GetProducts(string token, string clientKey, bool invalidateCache, ProductType productType = ProductType.Unknown, CancellationToken cancellationToken = default(CancellationToken))
        {
            return MapAll<ProductSummary>(_endpoint.GetProducts(token, clientKey, ProductTypeText(productType), invalidateCache, cancellationToken)?.Products);
        }

        private static string ProductTypeText(ProductType productType)
        {
            // A member named Food would be sent as "food"; Unknown is sent as null.
            return productType == ProductType.Unknown ? null : productType.ToString().ToLowerInvariant();
        }

        public Product GetProduct(string token, string clientKey, string productId, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Null when the answer or its Product is missing; stock options are mapped along with
            // the product.
            return MapProduct(_endpoint.GetProduct(token, clientKey, productId, cancellationToken)?.Product);
        }

        public Product GetProduct(string token, string clientKey, string productId, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken))
        {
            return MapProduct(_endpoint.GetProduct(token, clientKey, productId, invalidateCache, cancellationToken)?.Product);
        }

        public List<ProductHouseholdStudent> GetProductHouseholdStudentData(string token, string clientKey, string productKey, string basketKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null answer gives an empty list.
            return MapAll<ProductHouseholdStudent>(_endpoint.GetProductHouseholdStudentData(token, clientKey, productKey, basketKey, cancellationToken));
        }

        public async Task<Attachment> GetAttachmentAsync(string token, string clientKey, string productId, string webformid, CancellationToken cancellationToken = default(CancellationToken))
        {
            // This member awaits the endpoint instead of blocking, and a null answer gives a null
            // attachment.
            var response = await _endpoint.GetAttachmentAsync(token, clientKey, productId, webformid, cancellationToken);
            return Map<Attachment>(response?.Attachment);
        }

        public IEnumerable<ProductGroup> GetProductGroups(string token, string clientKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The groups come from the answer's ProductGroups list; null gives an empty list.
            return MapAll<ProductGroup>(_endpoint.GetProductGroups(token, clientKey, cancellationToken)?.ProductGroups);
        }

        public IEnumerable<StockOption> GetStockOptionsForStudent(string token, string clientKey, string studentKey, string productKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            return MapAll<StockOption>(_endpoint.GetStockOptionsForStudent(token, clientKey, studentKey, productKey, cancellationToken)?.StockOptions);
        }

        public IEnumerable<StockOption> GetStockOptionsForStudent(string token, string clientKey, string studentKey, string productKey, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken))
        {
            return MapAll<StockOption>(_endpoint.GetStockOptionsForStudent(token, clientKey, studentKey, productKey, invalidateCache, cancellationToken)?.StockOptions);
        }

        public IEnumerable<StockOption> GetStockOptionsForProduct(string token, string clientKey, string productKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The per-product variant, with no student key; a null answer gives an empty list.
            return MapAll<StockOption>(_endpoint.GetStockOptionsForProduct(token, clientKey, productKey, cancellationToken)?.StockOptions);
        }

        #endregion

        #region Basket

        public string GetBasketKey(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Null when the service gives no answer.
            return _endpoint.GetBasketKey(token, cancellationToken)?.BasketKey;
        }

        /// <summary>
        /// The lines come without a promo code applied; GetBasketPreview applies one.
        /// </summary>
        public Basket GetBasket(string token, string basketKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Check without an error object throws when the service returns no basket.
            var response = Check(_endpoint.GetBasket(token, basketKey, null, cancellationToken), null);
            // Store, invoice and meal lines are merged into one list, in that order, and all three
            // lists must be present in the answer.
            var lines = response.StoreItems.Cast<MobileBasketItem>().Concat(response.InvoiceItems).Concat(response.MealPayments).ToList();
            // Students are fetched with a second call only when some line names a student, since
            // otherwise no line could match one.
            var students = lines.Any(l => l.StudentKey != null) ? GetStudents(token, cancellationToken) : new List<Student>();
            return new Basket
            {
                BasketKey = response.BasketKey ?? basketKey,
                BasketItems = MapBasketItems(lines, students)
            };
        }

        public AddBasketModel AddBasketStoreItem(string token, string basketKey, StoreBasketItemAdd basketItem, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (result, status) = _endpoint.AddStoreBasketItem(token, basketKey, basketItem, cancellationToken);
            // MapAddBasket reports success only with no status and a "success" result.
            return MapAddBasket(result, status);
        }

        public AddBasketModel AddMealPaymentBasketItem(string token, string basketKey, List<MealPaymentBasketItemAdd> basketItem, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (result, status) = _endpoint.AddMealPaymentBasketItem(token, basketKey, basketItem, cancellationToken);
            return MapAddBasket(result, status);
        }

        public AddBasketModel AddInvoiceBasketItems(string token, string basketKey, IEnumerable<InvoicePaymentModel> basketItems, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Payment is formatted with the parameterless ToString, which for numbers follows the
            // current culture, as MapInvoicePayments does.
            var items = basketItems.Select(i => new SylaTra.Service.MobileInvoiceBasketItemAdd { ClientKey = i.ClientKey, InvoiceKey = i.InvoiceKey, Payment = i.Payment.ToString() }).ToList();
            var (result, status) = _endpoint.AddInvoiceBasketItems(token, basketKey, items, cancellationToken);
            return MapAddBasket(result, status);
        }

        public void UpdateBasketStoreItems(string token, string basketKey, List<BasketItemUpdate> basketItems, CancellationToken cancellationToken = default(CancellationToken))
        {
            // CheckStatus throws JsonServiceException unless the status is success, and a null
            // answer also throws.
            CheckStatus(_endpoint.UpdateBasketItems(token, basketKey, basketItems, cancellationToken)?.Status);
        }

        public void DeleteBasketItem(string token, string basketKey, string basketItemKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The same success check as for updates, so a refused delete surfaces as an exception.
            CheckStatus(_endpoint.DeleteBasketItem(token, basketKey, basketItemKey, cancellationToken)?.Status);
        }

        public void DeleteBasket(string token, string basketKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            CheckStatus(_endpoint.DeleteBasket(token, basketKey, cancellationToken)?.Status);
        }

        public BasketPreview GetBasketPreview(string token, string basketKey, string paymentMethodKey, string promoCode, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Check throws when no preview comes back; MapBasketPreview copies the fee and the
            // orders.
            return MapBasketPreview(Check(_endpoint.GetBasketPreview(token, basketKey, paymentMethodKey, promoCode, cancellationToken), null));
        }

        /// <summary>
        /// A code the service turns down comes back in PromoCodeError and FailedPromoCodes.
        /// </summary>
        public BasketPreview AddPromoCode(string token, string basketKey, string promoCode, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (result, promoCodeFailedResponse) = _endpoint.AddPromoCode(token, basketKey, promoCode, cancellationToken);
            var preview = MapBasketPreview(Check(result, null));
            // Either errors or failed codes mark the code as rejected; otherwise the preview is
            // returned as mapped.
            if (promoCodeFailedResponse?.Errors?.Any() == true || promoCodeFailedResponse?.FailedPromoCodes?.Any() == true)
            {
                preview.PromoCodeError = promoCodeFailedResponse;
                // Keeps the FailedPromoCodes value Map set when the service lists none.
                preview.FailedPromoCodes = promoCodeFailedResponse.FailedPromoCodes ?? preview.FailedPromoCodes;
            }

            return preview;
        }

        public BasketPreview DeletePromoCode(string token, string basketKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The same preview conversion as GetBasketPreview, after the code is removed.
            return MapBasketPreview(Check(_endpoint.DeletePromoCode(token, basketKey, cancellationToken), null));
        }

        /// <summary>
        /// A declined payment shows in each confirmation's Result; a request the service refuses
        /// throws.
        /// </summary>
        public CartConfirmationResult ProcessBasket(string token, string basketKey, string paymentMethodKey, string cardVerificationCode, string promoCode, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (results, status) = _endpoint.ProcessBasket(token, basketKey, paymentMethodKey, cardVerificationCode, promoCode, cancellationToken);
            // Results pass only when status is null, so any status makes Check throw with its
            // text, even if results also came back.
            Check(status == null ? results : null, status);

            // Two more calls fetch districts and students to attach to each confirmation; they run
            // only after the payment call has passed Check.
            var districts = GetAssociatedDistricts(token, cancellationToken);
            var students = GetStudents(token, cancellationToken);
            return new CartConfirmationResult
            {
                CartConfirmation = (results.Confirmations ?? new List<MobileCartConfirmation>()).Select(c =>
                {
                    var confirmation = Map<CartConfirmation>(c);
                    // A district is matched by its key against the confirmation's client key; no
                    // match leaves District null.
                    confirmation.District = districts.FirstOrDefault(d => d.DistrictKey == c.ClientKey);
                    confirmation.BasketItems = MapBasketItems(c.BasketItems ?? new List<MobileBasketItem>(), students);
                    // Students are gathered from the lines, so a student with several lines
                    // appears once; all lines draw on the one list fetched above.
                    confirmation.Students = confirmation.BasketItems.Select(b => b.Student).Where(s => s != null).Distinct().ToList();
                    // The invoice keys are the invoice lines' BasketItemId values, which
                    // MapBasketItems sets from each line's invoice key.
                    confirmation.InvoiceKeys = confirmation.BasketItems.OfType<InvoiceBasketItem>().Select(b => b.BasketItemId).ToList();
                    confirmation.OrderItems = MapAll<OrderItem>(c.OrderItems);
                    return confirmation;
                }).ToList()
            };
        }

        public IEnumerable<PaymentMethodType> GetBasketPaymentTypes(string token, string basketKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            return (_endpoint.GetBasketPaymentTypes(token, basketKey, cancellationToken)?.PaymentTypes ?? new List<string>())
                .Select(t => Parse(t, PaymentMethodType.Unknown)).Where(t => t != PaymentMethodType.Unknown).ToList();
        }

        #endregion

        #region App, links and contacts

        public IEnumerable<AppVersion> GetVersions(CancellationToken cancellationToken = default(CancellationToken))
        {
            return (_endpoint.GetVersions(cancellationToken)?.Versions ?? new List<MobileAppVersion>()).Select(v =>
            {
                var version = Map<AppVersion>(v);
                // The nested LatestVersion is mapped separately, because Map copies only values
                // whose type already fits.
                version.LatestVersion = Map<LatestVersion>(v.LatestVersion);
                return version;
            }).ToList();
        }

        /// <summary>
        /// The service's answer lists no links, so the list is empty.
        /// </summary>
        public List<Link> GetLinks(string token, CancellationToken cancellationToken)
        {
            // The call runs so that its exceptions reach the caller; its answer is not read.
            _endpoint.GetLinks(token, cancellationToken);
            return new List<Link>();
        }

        /// <summary>
        /// Null when the service gives no address for the link.
        /// </summary>
        public Link GetLinkById(string token, string linkId, CancellationToken cancellationToken)
        {
            var link = Map<Link>(_endpoint.GetLinkById(token, linkId, cancellationToken));
            // Empty text counts as no address as well.
            return string.IsNullOrEmpty(link?.Url) ? null : link;
        }

        public IEnumerable<Department> GetDepartments(string token, string clientKey, CancellationToken cancellationToken = default(CancellationToken))
        {
            return (_endpoint.GetDepartments(token, clientKey, cancellationToken)?.Departments ?? new List<MobileDepartment>()).Select(d =>
            {
                var department = Map<Department>(d);
                // ContactPhone goes to PhoneNumber by hand, because the names differ.
                department.PhoneNumber = d.ContactPhone;
                return department;
            }).ToList();
        }

        /// <summary>
        /// The service sends one list of titled groups; every card goes to QuickLinks under its
        /// group's title. It sends no school cards, so Schools is empty.
        /// </summary>
        public (IEnumerable<QuickLinkItems> QuickLinks, IEnumerable<QuickLinkSchoolCardItems> Schools) GetQuickLinks(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var groups = _endpoint.GetQuickLinks(token, cancellationToken)?.Items ?? new List<MobileQuickLinkGroups>();
            // A null answer gives no links, and a group with no card list adds nothing.
            var quickLinks = groups.SelectMany(g => (g.CardList ?? new List<MobileQuickLinkItems>()).Select(c =>
            {
                var item = Map<QuickLinkItems>(c);
                item.GroupTitle = g.Title;
                // Link is a nested object, so it needs its own Map call.
                item.Link = Map<QuickLinkItemLink>(c.Link);
                return item;
            })).ToList();
            return (quickLinks, new List<QuickLinkSchoolCardItems>());
        }

        #endregion

        #region Greenlight

        public IEnumerable<GreenlightCard> GetGreenlightCards(string token, CancellationToken cancellationToken = default(CancellationToken), bool invalidateCache = false)
        {
            // The cards are read from the answer's MobileGreenlightChild list; null gives an empty
            // list.
            return MapAll<GreenlightCard>(_endpoint.GetGreenlightCards(token, cancellationToken, invalidateCache)?.MobileGreenlightChild);
        }

        public GreenlightLinkStatus LinkGreenlightCardToStudent(string householdId, string childId, string clientKey, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Status is read from the answer's Result; a missing status or text that names no
            // member gives Failed.
            return Parse(_endpoint.LinkGreenlightCardToStudent(householdId, childId, clientKey, token, cancellationToken).Result?.Status, GreenlightLinkStatus.Failed);
        }

        public GreenlightLinkStatus UnLinkGreenlightCardForStudent(string householdId, string token, CancellationToken cancellationToken = default)
        {
            // The same status parsing as linking, with Failed for a missing or unknown status.
            return Parse(_endpoint.UnLinkGreenlightCardForStudent(householdId, token, cancellationToken).Result?.Status, GreenlightLinkStatus.Failed);
        }

        public GreenlightLinkStatus RejectGreenlightCardForStudent(string childId, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Parse(_endpoint.RejectGreenlightCardForStudent(childId, token, cancellationToken).Result?.Status, GreenlightLinkStatus.Failed);
        }

        public GreenlightStudentBalances GetGreenlightStudentAccountBalance(string childId, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Null when the service gives no balances.
            return Map<GreenlightStudentBalances>(_endpoint.GetGreenlightStudentAccountBalance(childId, token, cancellationToken));
        }

        public IEnumerable<GreenlightStudentTransaction> GetGreenlightStudentTransactions(string childId, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            return MapAll<GreenlightStudentTransaction>(_endpoint.GetGreenlightStudentTransactions(childId, token, cancellationToken));
        }

        /// <summary>
        /// Status Error when the service turns the registration down.
        /// </summary>
        public RegisterGreenLightAccount RegisterGreenLightAccount(GreenLightAccountInfo value, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (response, _) = _endpoint.RegisterGreenLightAccount(Map<MobileGreenLightAccountInfo>(value), token, cancellationToken);
            // The error half is ignored; only a missing response selects the fallback.
            return Map<RegisterGreenLightAccount>(response) ?? new RegisterGreenLightAccount { Status = GreenlightRegistrationStatus.Error };
        }

        /// <summary>
        /// Status RegistrationNotFound when the parent has no registration.
        /// </summary>
        public RegisterGreenLightAccount GetGreenLightRegistrationStatus(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (response, _) = _endpoint.GetGreenLightRegistrationStatus(token, cancellationToken);
            // As with registration, the error half is ignored and only a missing response selects
            // the fallback.
            return Map<RegisterGreenLightAccount>(response) ?? new RegisterGreenLightAccount { Status = GreenlightRegistrationStatus.RegistrationNotFound };
        }

        #endregion

        #region Autopay

        public IEnumerable<PaymentPlan> GetAutopaySubscriptions(string clientKey, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (response, status) = _endpoint.GetAutopaySubscriptions(clientKey, token, cancellationToken);
            // Check throws on an error answer; each plan receives the client key passed in here.
            return Check(response, status).Select(s => MapSubscription(s, clientKey)).ToList();
        }

        /// <summary>
        /// Null when no subscription has the key.
        /// </summary>
        public PaymentPlan GetAutopaySubscriptionByKey(string autopaySubscriptionKey, string clientKey, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (response, status) = _endpoint.GetAutopaySubscriptionByKey(autopaySubscriptionKey, clientKey, token, cancellationToken);
            if (status != null)
            {
                // Check with a null result always throws, carrying the status text. With no
                // status, a null response gives a null plan.
                Check<MobileAutopaySubscription>(null, status);
            }

            return MapSubscription(response, clientKey);
        }

        public void UpdateAutopaySubscriptionPaymentMethod(string autopaySubscriptionKey, string paymentMethodKey, string cardVerificationCode, string clientKey, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (response, error) = _endpoint.UpdateAutopaySubscriptionPaymentMethod(autopaySubscriptionKey, paymentMethodKey, cardVerificationCode, clientKey, token, cancellationToken);
            // Two checks apply: Check throws when no response came, and CheckStatus throws unless
            // its status is success.
            CheckStatus(Check(response, error).Status);
        }

        public void DeleteAutopaySubscription(string autopaySubscriptionKey, string clientKey, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (response, error) = _endpoint.DeleteAutopaySubscription(autopaySubscriptionKey, clientKey, token, cancellationToken);
            CheckStatus(Check(response, error).Status);
        }

        public AutoPaySettings GetAutopaySettings(string clientKey, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (response, status) = _endpoint.GetAutopaySettings(clientKey, token, cancellationToken);
            var settings = Map<AutoPaySettings>(Check(response, status));
            // Check has already ensured a response, so its student list can be read; a null list
            // gives no student settings.
            settings.ClientKey = clientKey;
            settings.StudentSettings = MapAll<AutoPayStudentSettings>(response.MobileAutoPayStudentSettingsList);
            return settings;
        }

        public string UpdateAutoPaySettings(string clientKey, AutoPaySettings settings, string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var values = Map<MobileAutoPaySettings>(settings);
            // The student settings are mapped separately, because Map does not convert lists
            // between different element types.
            values.MobileAutoPayStudentSettingsList = MapAll<MobileAutoPayStudentSettingsList>(settings.StudentSettings);
            var (response, error) = _endpoint.UpdateAutoPaySettings(clientKey, values, token, cancellationToken);
            // Check throws on an error answer; otherwise the service's status text is returned.
            return Check(response, error).Status;
        }

        #endregion

        #region Family Pass

        public FamilyPassRegistration GetFamilyPassRegistration(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (response, status) = _endpoint.GetFamilyPassRegistration(token, cancellationToken);
            // Every Family Pass member throws through Check on an error answer, then maps the
            // registration with its nested pass.
            return MapFamilyPass(Check(response, status));
        }

        public FamilyPassRegistration CreateFamilyPassRegistration(string token, string paymentMethodKey, string ccvCode = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (response, status) = _endpoint.CreateFamilyPassRegistration(token, paymentMethodKey, ccvCode, cancellationToken);
            // ccvCode may be null and is passed on unchanged.
            return MapFamilyPass(Check(response, status));
        }

        public FamilyPassRegistration UpdateFamilyPassRegistration(string token, string paymentMethodKey, string cardVerificationCode, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (response, status) = _endpoint.UpdateFamilyPassRegistration(token, paymentMethodKey, cardVerificationCode, cancellationToken);
            return MapFamilyPass(Check(response, status));
        }

        public FamilyPassRegistration CancelFamilyPassRegistration(string token, CancellationToken cancellationToken = default(CancellationToken))
        {
            var (response, status) = _endpoint.CancelFamilyPassRegistration(token, cancellationToken);
            return MapFamilyPass(Check(response, status));
        }

        private static FamilyPassRegistration MapFamilyPass(MobileFamilyPassRegistration dto)
        {
            var registration = Map<FamilyPassRegistration>(dto);
            // The nested pass needs its own Map call; dto is not null here, because every caller
            // runs Check first.
            registration.FamilyPass = Map<FamilyPass>(dto.FamilyPass);
            return registration;
        }

        #endregion
    }
}
