/*
 * Declares the contract a client uses to reach the remote service, covering sign-in and MFA,
 * password reset, districts, schools and students, payment methods, baskets, invoices, payment
 * plans, messages, Greenlight cards, autopay, family pass and phone verification. Every member
 * except GetAttachmentAsync is synchronous. Every member except ValidatePassword takes a
 * CancellationToken. Most members take a token string that the caller supplies on each call, since
 * an interface holds no state of its own; the sign-in, registration, region, version and
 * password-reset calls take none. Many members return a tuple whose second element is an
 * ErrorResponseMessage or a StatusResponseV2/V3/V4, so a caller reads both parts rather than only
 * the result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using SylaTra.Service.Models;

namespace SylaTra.Service.Interfaces
{
	/// <summary>
	/// Parameter order is not uniform across members: some put token first and others last. Since
	/// most parameters are strings, named arguments keep a swapped key or token from compiling
	/// unnoticed.
	/// </summary>
	public interface IEndpoint
	{
		/// <summary>
		/// Returns the same LoginResponse type as VerifyMfaCode and TokenAuth, so one result
		/// handler can serve all three sign-in paths.
		/// </summary>
		LoginResponse Login(string Username, string Password, bool persistSession, string appVersion, string deviceDescription, CancellationToken cancellationToken);
		/// <summary>
		/// VerifyMfaCode later needs a requestId and the entered code as separate strings, plus a
		/// rememberMe flag.
		/// </summary>
		MfaResponse SendMfaCode(string token, string type, string deviceDescription, CancellationToken cancellationToken);
		/// <summary>
		/// Unlike Login, the cancellation token here is optional. It defaults to
		/// CancellationToken.None, which never signals, so a call that omits it cannot be
		/// cancelled.
		/// </summary>
		LoginResponse VerifyMfaCode(string token, string requestId, string mfaCode, bool rememberMe, CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// Takes only the username and no session token, so it can be called before sign-in.
		/// </summary>
		GetIdentityProviderResponse GetIdentityProvider(string username, CancellationToken cancellationToken);

		/// <summary>
		/// Returns void, so the caller gets no status back from this call.
		/// </summary>
		void Logout(string token, CancellationToken cancellationToken);

		/// <summary>
		/// Shares its parameters with GetFeatureFlagValue and differs only in return type: bool
		/// here, string there.
		/// </summary>
		bool GetFeatureFlag(string key, string token, string clientKey, bool invalidateCache = false, CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// invalidateCache and the cancellation token are both optional and come last. A caller
		/// passing a cancellation token positionally must therefore also pass the flag.
		/// </summary>
		string GetFeatureFlagValue(string key, string token, string clientKey, bool invalidateCache = false, CancellationToken cancellationToken = default(CancellationToken));

		/// <summary>
		/// Takes an existing token instead of credentials and returns the same LoginResponse as
		/// Login.
		/// </summary>
		LoginResponse TokenAuth(string token, string appVersion, string deviceDescription, CancellationToken cancellationToken);

		/// <summary>
		/// The two GetStudentsForParent overloads differ only by the bool, which is named
		/// invalidate here rather than invalidateCache as elsewhere.
		/// </summary>
		List<MobileStudent> GetStudentsForParent(String token, CancellationToken cancellationToken);
		List<MobileStudent> GetStudentsForParent(String token, bool invalidate, CancellationToken cancellationToken);

		/// <summary>
		/// ResetPassword takes username and deviceId as well, alongside a passwordResetKey and the
		/// new password.
		/// </summary>
		MobileSecurityQuestionValidation CreatePasswordResetKey(String username, String deviceId, CancellationToken cancellationToken);
		(StatusResponseV2 status, StatusResponseV2 passwordValidation) ValidatePassword(String username, String password);
		/// <summary>
		/// The key comes first, the new password second and the username third. A swap among these
		/// strings still compiles.
		/// </summary>
		StatusResponse ResetPassword(String passwordResetKey, String newPassword, String username, String deviceId, CancellationToken cancellationToken);

		/// <summary>
		/// clientKey comes before studentKey and the token is last; all three are strings.
		/// </summary>
		List<MobileStudentTransaction> GetMealHistoryForParent(String clientKey, String studentKey, String token, CancellationToken cancellationToken);

        /// <summary>
        /// Marked Obsolete with no message or error flag, so callers still compile and get only a
        /// warning.
        /// </summary>
        [Obsolete]
		MobilePaymentModel GetPaymentModelByParent(string Token, CancellationToken cancellationToken);

		/// <summary>
		/// Overloaded with the later member that takes a validACHOnly bool. This one narrows by an
		/// enumerable of cart item keys.
		/// </summary>
		IEnumerable<MobilePaymentMethod> GetPaymentMethods(String token, String clientKey, IEnumerable<String> cartItemKeys, CancellationToken cancellationToken);

		/// <summary>
		/// Returns a plain Boolean with no error element.
		/// </summary>
		Boolean GetHasDeclinedPaymentMethods(String token, CancellationToken cancellationToken);

		(PaymentResponse Result, ErrorResponseMessage Error) FundStudents(IEnumerable<FundingItem> items, string paymentMethodKey, string token, string cardVerificationCode, CancellationToken cancellationToken);

		(MobileFundingSummary Result, ErrorResponseMessage Error) GetFundingSummary(IEnumerable<FundingItem> items, string paymentMethodKey, string token, CancellationToken cancellationToken);

		/// <summary>
		/// Returns a string rather than a status object. UnregisterForPushNotifications takes only
		/// the registrationId and token, without the device id or type.
		/// </summary>
		string RegisterForPushNotifications(string registrationId, string deviceId, string deviceType, string token, CancellationToken cancellationToken);

		string UnregisterForPushNotifications(string registrationId, string token, CancellationToken cancellationToken);

		/// <summary>
		/// Void, so there is no result to check.
		/// </summary>
		void UpdateNotificationSettingsAndMealControls(string clientKey, MobileNotificationSettingsAndMealControls values, string token, CancellationToken cancellationToken);

		/// <summary>
		/// Returns a MobilePaymentMethod. UpdatePaymentMethod returns only a bool, and
		/// DeletePaymentMethod returns a tuple carrying a StatusResponseV3.
		/// </summary>
		MobilePaymentMethod AddPaymentMethod(MobilePaymentMethod paymentMethod, string token, CancellationToken cancellationToken);

		bool UpdatePaymentMethod(MobilePaymentMethod paymentMethod, string token, CancellationToken cancellationToken);

		(bool Suceeded, StatusResponseV3 DeleteError) DeletePaymentMethod(String paymentMethodKey, string token, CancellationToken cancellationToken);

		/// <summary>
		/// Takes no token and returns a dictionary with string keys and values.
		/// </summary>
		Dictionary<String, String> GetRegions(CancellationToken cancellationToken);

		/// <summary>
		/// This call, GetSecurityQuestionList and AddParent take no token, so they work before any
		/// sign-in.
		/// </summary>
		CheckEmailResponse CheckEmailAvailability(string emailAddress, CancellationToken cancellationToken);

		GetSecurityQuestionListResponse GetSecurityQuestionList(CancellationToken cancellationToken);

		/// <summary>
		/// The whole registration travels as a single model object.
		/// </summary>
		AddParentResponse AddParent(MobileParentRegistration mobileParentRegistration, CancellationToken cancellationToken);

		/// <summary>
		/// The second GetAssociatedDistricts overload adds an invalidateCache flag and is otherwise
		/// identical.
		/// </summary>
		GetAssociatedDistrictsResponse GetAssociatedDistricts(string token, CancellationToken cancellationToken);
		GetAssociatedDistrictsResponse GetAssociatedDistricts(string token, bool invalidateCache, CancellationToken cancellationToken);

		/// <summary>
		/// The invalidateCache overloads of GetDistricts and GetDistrict are declared two members
		/// further down, not beside these.
		/// </summary>
		GetDistrictsResponse GetDistricts(string region, string searchText, string token, CancellationToken cancellationToken);

		GetDistrictResponse GetDistrict(string clientKey, string token, CancellationToken cancellationToken);

		GetDistrictsResponse GetDistricts(string region, string searchText, string token, bool invalidateCache, CancellationToken cancellationToken);

		GetDistrictResponse GetDistrict(string clientKey, string token, bool invalidateCache, CancellationToken cancellationToken);

		/// <summary>
		/// Schools are searched within one clientKey using searchText. The next overload adds
		/// invalidateCache.
		/// </summary>
		GetSchoolsResponse GetSchools(string clientKey, string searchText, string token, CancellationToken cancellationToken);
		GetSchoolsResponse GetSchools(string clientKey, string searchText, string token, bool invalidateCache, CancellationToken cancellationToken);

		GetHouseholdStudentsResponse GetHouseholdStudents(string token, CancellationToken cancellationToken);

		AddStudentResponse AddStudent(MobileStudentRegistration registration, string token, CancellationToken cancellationToken);

		/// <summary>
		/// Here the cancellation token is required and invalidateCache follows it as an optional
		/// bool, the reverse of GetFeatureFlag's order.
		/// </summary>
		IEnumerable<MobileMessage> GetMessages(String token, CancellationToken cancellationToken, Boolean invalidateCache=false);

		/// <summary>
		/// Takes nine parameters, all strings including dateOfBirth, so the compiler cannot catch
		/// arguments passed out of order.
		/// </summary>
		StudentIdResponse RequestStudentID(string clientKey, string schoolKey, string firstName, string lastName, string dateOfBirth, string emailAddress, string comments, string token, CancellationToken cancellationToken);

		(GetProfileResponse Profile, StatusResponseV4 Status) GetParentProfile(string token, CancellationToken cancellationToken);

		(UpdateParentProfileResponse Result, ErrorResponseMessage Error) UpdateParentProfile(UpdateParentProfileRequest request, string token, CancellationToken cancellationToken);

		/// <summary>
		/// Identifies the student by studentSID, not the studentKey used by other members.
		/// </summary>
		RemoveStudentResponse RemoveStudent(string clientKey, string studentSID, string token, CancellationToken cancellationToken);

		/// <summary>
		/// Takes a method and a contact string and no token, so it is usable before sign-in.
		/// </summary>
		StatusResponse RequestForPasswordResetPIN(string method, string contact, string deviceId, CancellationToken cancellationToken);

		/// <summary>
		/// Takes only the PIN and deviceId, with no username or token.
		/// </summary>
		ValidatePasswordResetPINResponse ValidatePasswordResetPIN(string resetPIN, string deviceId, CancellationToken cancellationToken);

		/// <summary>
		/// Returns a CountResponse from its own call, separate from GetInvoices, which returns the
		/// invoices themselves.
		/// </summary>
		CountResponse GetInvoiceCount(string token, CancellationToken cancellationToken);

		IEnumerable<MobileInvoice> GetInvoices(string token, CancellationToken cancellationToken);

		MobileInvoice GetInvoice(string invoiceKey, string token, CancellationToken cancellationToken);

		(IEnumerable<MobilePaymentPlan>, ErrorResponseMessage ErrorResponse) GetActivePaymentPlans(string token, bool invalidateCache, CancellationToken cancellationToken);

		/// <summary>
		/// Returns a List of plans, whereas GetActivePaymentPlans returns a tuple with an
		/// ErrorResponseMessage.
		/// </summary>
		List<MobilePaymentPlan> UpdatePaymentPlan(string token, string clientKey, string invoiceKey, string paymentMethodKey, CancellationToken cancellationToken);

		/// <summary>
		/// Void; clientKey and invoiceKey together select the plan.
		/// </summary>
		void DeletePaymentPlan(string token, string clientKey, string invoiceKey, CancellationToken cancellationToken);

		/// <summary>
		/// Takes the same invoice items and payment method key as InvoicesPayment, minus the card
		/// verification code. It returns the MobileFundingSummary type that GetFundingSummary also
		/// uses.
		/// </summary>
		MobileFundingSummary GetInvoicesPaymentSummary(IEnumerable<MobileInvoicePaymentItem> invoicePayments, string paymentMethodKey, string token, CancellationToken cancellationToken);

		(PaymentResponse Result, ErrorResponseMessage Error) InvoicesPayment(IEnumerable<MobileInvoicePaymentItem> invoicePayments, string paymentMethodKey, string token, string cardVerificationCode, CancellationToken cancellationToken);
		/// <summary>
		/// GetPaymentHistoryByStudent takes the same token and adds a studentKey after it.
		/// </summary>
		List<MobilePaymentSummary> GetPaymentHistory(string token, CancellationToken cancellationToken);
		List<MobilePaymentSummary> GetPaymentHistoryByStudent(string token, String studentKey, CancellationToken cancellationToken);

		(StudentBalanceTransferResponse Results, StatusResponseV2 Status) RequestStudentBalanceTransfer(string token, String clientKey, String sourceStudentKey, string destinationStudentKey, Decimal amount, CancellationToken cancellationToken);
		/// <summary>
		/// GetProducts, GetProduct and GetStockOptionsForStudent each have an overload adding
		/// invalidateCache.
		/// </summary>
		GetProductsResponse GetProducts(string token, string clientKey, string productType, CancellationToken cancellationToken);
		GetProductsResponse GetProducts(string token, string clientKey, string productType, bool invalidateCache, CancellationToken cancellationToken);
		GetProductResponse GetProduct(string token, string clientKey, string productKey, CancellationToken cancellationToken);

		/// <summary>
		/// This is the only Task-returning member; every other member blocks the calling thread
		/// until it returns. Its cancellation token is optional.
		/// </summary>
		Task<GetAttachmentResponse> GetAttachmentAsync(string token, string clientKey, string productId, string webformid, CancellationToken cancellationToken = default(CancellationToken));

		GetProductResponse GetProduct(string token, string clientKey, string productKey, bool invalidateCache, CancellationToken cancellationToken);
		/// <summary>
		/// Takes a basketKey alongside productKey.
		/// </summary>
		List<MobileProductHouseholdStudent> GetProductHouseholdStudentData(string token, string clientKey, String productKey, String basketKey, CancellationToken cancellationToken);

		GetProductGroupsResponse GetProductGroups(string token, string clientKey, CancellationToken cancellationToken);

		/// <summary>
		/// The cancellation token is optional, and the next overload inserts invalidateCache before
		/// it.
		/// </summary>
		GetStudentProductStockOptionsResponse GetStockOptionsForStudent(string token, string clientKey, string studentKey, string productKey, CancellationToken cancellationToken = default(CancellationToken));
		GetStudentProductStockOptionsResponse GetStockOptionsForStudent(string token, string clientKey, string studentKey, string productKey, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken));
		/// <summary>
		/// Keyed by product alone, without a studentKey.
		/// </summary>
		GetStudentProductStockOptionsResponse GetStockOptionsForProduct(string token, string clientKey, string productKey, CancellationToken cancellationToken = default(CancellationToken));

		/// <summary>
		/// Takes only the token, while the other basket members all require a basketKey.
		/// </summary>
		GetBasketKeyResponse GetBasketKey(string token, CancellationToken cancellationToken);

		/// <summary>
		/// Takes a promoCode string, as GetBasketPreview and ProcessBasket also do.
		/// </summary>
		GetBasketResponse GetBasket(string token, string basketKey, String promoCode, CancellationToken cancellationToken);

		(AddStoreBasketItemsResponse Result, StatusResponseV2 Status) AddStoreBasketItem(string token, string basketKey, StoreBasketItemAdd basketItem, CancellationToken cancellationToken);

		(AddStoreBasketItemsResponse Result, StatusResponseV2 Status) AddMealPaymentBasketItem(String token, String basketKey, List<MealPaymentBasketItemAdd> basketItem, CancellationToken cancellationToken);
		(AddInvoiceBasketItemsResponse Result, StatusResponseV2 Status) AddInvoiceBasketItems(String token, String basketKey, List<MobileInvoiceBasketItemAdd> basketItems, CancellationToken cancellationToken);

		/// <summary>
		/// Takes a list of BasketItemUpdate entries for one basket.
		/// </summary>
		UpdateBasketItemsResponse UpdateBasketItems(string token, string basketKey, List<BasketItemUpdate> basketItems, CancellationToken cancellationToken);

		/// <summary>
		/// Needs both the basket and item keys, while DeleteBasket needs only the basket key.
		/// </summary>
		StatusResponse DeleteBasketItem(string token, string basketKey, string basketItemKey, CancellationToken cancellationToken);

		StatusResponse DeleteBasket(string token, string basketKey, CancellationToken cancellationToken);

		/// <summary>
		/// AddPromoCode and DeletePromoCode return this same GetBasketPreviewResponse type,
		/// AddPromoCode inside a tuple.
		/// </summary>
		GetBasketPreviewResponse GetBasketPreview(string token, string basketKey, string paymentMethodKey, string promoCode, CancellationToken cancellationToken);

		(GetBasketPreviewResponse result, PromoCodeFailedResponse promoCodeFailedResponse) AddPromoCode(string token, string basketKey, string promoCode, CancellationToken cancellationToken);

		GetBasketPreviewResponse DeletePromoCode(string token, string basketKey, CancellationToken cancellationToken);

		(ProcessBasketResponse Results, StatusResponseV2 Status) ProcessBasket(String token, String basketKey, String paymentMethodKey, String cardVerificationCode, String promoCode, CancellationToken cancellationToken);

		GetBasketPaymentTypesResponse GetBasketPaymentTypes(String token, String basketKey, CancellationToken cancellationToken);
		/// <summary>
		/// Takes no token, so it can be called before sign-in.
		/// </summary>
		GetLatestVersionResponse GetVersions(CancellationToken cancellationToken);

		/// <summary>
		/// The status is passed as a plain string.
		/// </summary>
		void UpdateTosStatus(String token, String status, CancellationToken cancellationToken);

		GetLinksResponse GetLinks(String token, CancellationToken cancellationToken);

		GetLinkByIdResponse GetLinkById(String token, string linkId, CancellationToken cancellationToken);

		GetInvoicePaymentsResponse GetInvoicePayments(String token, String invoiceKey, CancellationToken cancellationToken);

		GetDepartmentsResponse GetDepartments(String token, String clientKey, CancellationToken cancellationToken);

		GetQuickLinkResponse GetQuickLinks(String token, CancellationToken cancellationToken);

		/// <summary>
		/// Here invalidateCache is optional after a required cancellation token, as in GetMessages.
		/// </summary>
		GetGreenlightCardResponse GetGreenlightCards(String token, CancellationToken cancellationToken, bool invalidateCache = false);

		(GreenlightLinkingResponse Result, ErrorResponseMessage Error) LinkGreenlightCardToStudent(string householdId, string childId, string clientKey, string token, CancellationToken cancellationToken = default(CancellationToken));
		(GreenlightLinkingResponse Result, ErrorResponseMessage Error) UnLinkGreenlightCardForStudent(string householdId, string token, CancellationToken cancellationToken = default(CancellationToken));
		(GreenlightLinkingResponse Result, ErrorResponseMessage Error) RejectGreenlightCardForStudent(string childId, string token, CancellationToken cancellationToken = default(CancellationToken));

		/// <summary>
		/// The Greenlight members identify a student by childId, not studentKey.
		/// </summary>
		MobileGreenlightStudentBalances GetGreenlightStudentAccountBalance(string childId, string token, CancellationToken cancellationToken = default(CancellationToken));

		/// <summary>
		/// Covers the whole household, so it takes only the token.
		/// </summary>
		MobileGreenlightHouseholdBalances GetGreenlightStudentAccountBalances(string token, CancellationToken cancellationToken = default(CancellationToken));

		IEnumerable<MobileGreenlightStudentTransaction> GetGreenlightStudentTransactions(string childId, string token, CancellationToken cancellationToken = default(CancellationToken));

		(StudentBalanceTransferResponse Response, StatusResponseV2 Status) RefundStudentBalance(string token, string clientKey, string studentKey, decimal amount, CancellationToken cancellationToken);

		/// <summary>
		/// Overloads the earlier GetPaymentMethods, and the compiler picks by the third argument.
		/// For example, passing null picks the cart-keys overload, because null cannot convert to
		/// bool.
		/// </summary>
		IEnumerable<MobilePaymentMethod> GetPaymentMethods(String token, String clientKey, bool validACHOnly, CancellationToken cancellationToken);
		/// <summary>
		/// GetParentOption takes name before token, while UpdateParentOption takes token before
		/// name.
		/// </summary>
		bool GetParentOption(string name, string token, CancellationToken cancellationToken);
		void UpdateParentOption(string token, string name, bool val, CancellationToken cancellationToken);
		(MobileRegisterGreenLightAccountResponse Response, StatusResponseV3 Status) RegisterGreenLightAccount(MobileGreenLightAccountInfo value, string token, CancellationToken cancellationToken = default);
		(MobileRegisterGreenLightAccountResponse Response, StatusResponseV3 Status) GetGreenLightRegistrationStatus(string token, CancellationToken cancellationToken = default);

		(IEnumerable<MobileAutopaySubscription> Response, StatusResponseV3 Status) GetAutopaySubscriptions(
			string clientKey,
			string token,
			CancellationToken cancellationToken = new CancellationToken()
		);

		(MobileAutopaySubscription Response, StatusResponseV3 Status) GetAutopaySubscriptionByKey(
			string autopaySubscriptionKey,
			string clientKey,
			string token,
			CancellationToken cancellationToken = new CancellationToken()
		);

		(StatusResponse Response, ErrorResponseMessage Error) UpdateAutopaySubscriptionPaymentMethod(
			string autopaySubscriptionKey,
			string paymentMethodKey,
			string cardVerificationCode,
			string clientKey,
			string token,
			CancellationToken cancellationToken = new CancellationToken()
		);

		(StatusResponse Response, ErrorResponseMessage Error) DeleteAutopaySubscription(
			string autopaySubscriptionKey,
			string clientKey,
			string token,
			CancellationToken cancellationToken = new CancellationToken()
		);

		(MobileAutoPaySettings Response, StatusResponseV3 Status) GetAutopaySettings(
			string clientKey,
			string token,
			CancellationToken cancellationToken = new CancellationToken()
		);

		(StatusResponse Response, ErrorResponseMessage Error) UpdateAutoPaySettings(string clientKey, MobileAutoPaySettings values, string token, System.Threading.CancellationToken cancellationToken);

		(StatusResponse Response, StatusResponseV2 Status) DeleteAccount(String token, CancellationToken cancellationToken = default);

		(MobileFamilyPassRegistration Response, StatusResponseV2 Status) GetFamilyPassRegistration(String token, CancellationToken cancellationToken = default);
		(MobileFamilyPassRegistration Response, StatusResponseV2 Status) CreateFamilyPassRegistration(String token, string paymentMethodKey, string ccvCode = null, CancellationToken cancellationToken = default);
		(MobileFamilyPassRegistration Response, StatusResponseV2 Status) UpdateFamilyPassRegistration(String token, String paymentMethodKey, string cardVerificationCode, CancellationToken cancellationToken = default);
		(MobileFamilyPassRegistration Response, StatusResponseV2 Status) CancelFamilyPassRegistration(String token, CancellationToken cancellationToken = default);

		(PhoneVerificationCodeResponse Response, StatusResponseV4 Status) GetPhoneVerificationCode(String token, String phone, String deviceDescription, CancellationToken cancellationToken = default);
		(PhoneVerificationCodeResponse Response, StatusResponseV4 Status) ConfirmPhoneVerificationCode(String token, string code, String phone, String requestId, CancellationToken cancellationToken = default);
	}
}
