/*
 * Declares the single contract the application calls for sign-in, password recovery, students,
 * districts and schools, payment methods, invoices, store baskets, autopay, Greenlight cards and
 * family-pass registration. Apart from GetAttachmentAsync, which returns a Task, every member has
 * a synchronous signature and hands back its model or nothing directly. Login, VerifyMfaCode and
 * TokenAuth each return a LoginModel. Most other members take a string token parameter, while a
 * few, such as GetRegions, AddParent and the password-reset calls, take none. Every member except
 * ValidatePassword accepts a CancellationToken, and all but GetLinks and GetLinkById default it.
 */
using System.Collections.Generic;
using System.Threading;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Models;
using SylaTra.Service.Models;

namespace SylaTra.Application.Common
{
    public interface IEndpointClient
    {
        #region Authentication

        /// <summary>
        /// Login, VerifyMfaCode and TokenAuth all return a LoginModel, so one handler can process
        /// the result of a password login, an MFA verification or a token sign-in.
        /// </summary>
        LoginModel Login(string username, string password, bool persistSession, string appVersion, string deviceDescription, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Unlike Login, both MFA calls take an existing token rather than credentials;
        /// VerifyMfaCode also needs a requestId and the entered code.
        /// </summary>
        MFAModel SendMfaCode(string token, string type, string deviceDescription, CancellationToken cancellationToken = default(CancellationToken));
        LoginModel VerifyMfaCode(string token, string requestId, string mfaCode, bool rememberMe, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Needs only a username and no token argument.
        /// </summary>
        IEnumerable<IdentityProvider> GetIdentityProvider(string username, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Logout returns nothing, so a failure can only surface as an exception, never through a
        /// return value.
        /// </summary>
        void Logout(string token, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Authenticates from a token alone, with no username or password.
        /// </summary>
        LoginModel TokenAuth(string token, string appVersion, string deviceDescription, CancellationToken cancellationToken = default(CancellationToken));
        #endregion

        /// <summary>
        /// The two GetStudents overloads differ only by the invalidateCache flag; districts,
        /// schools, products and stock options repeat this pairing.
        /// </summary>
        IEnumerable<Student> GetStudents(string token, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<Student> GetStudents(string token, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The four password-recovery members (CreatePasswordResetKey, ResetPassword,
        /// RequestPasswordResetPIN, ValidatePasswordResetCode) each take a device id and no token.
        /// </summary>
        SecurityQuestionValidationResult CreatePasswordResetKey(string username, string deviceId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// ValidatePassword is the only member without a CancellationToken, so callers cannot
        /// cancel it through this interface; it returns an IList, not an IEnumerable.
        /// </summary>
        IList<BlacklistPasswordResult> ValidatePassword(string username, string password);

        /// <summary>
        /// All four parameters are strings, with the reset key first and the username third, so
        /// swapped arguments still compile.
        /// </summary>
        ResetPasswordResult ResetPassword(string passwordResetKey, string newPassword, string username, string deviceId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Needs both clientKey and studentKey, whereas GetStudents takes the token alone.
        /// </summary>
        IEnumerable<MealHistoryModel> GetMealHistory(string clientKey, string studentKey, string token, CancellationToken cancellationToken = default(CancellationToken));

        PaymentModel GetPaymentModel(string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// FundStudents and GetProgramFee take the same funding items and payment method key; only
        /// FundStudents also takes the card verification code, and it returns a FundingConfirmation
        /// instead of a ProgramFee.
        /// </summary>
        FundingConfirmation FundStudents(IEnumerable<FundingModel> fundingItems, string paymentMethodKey, string token, string cardVerificationCode, CancellationToken cancellationToken = default(CancellationToken));

        ProgramFee GetProgramFee(IEnumerable<FundingModel> fundingItems, string paymentMethodKey, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Registering needs deviceId and deviceType, while UnregisterForPushNotifications takes
        /// only registrationId and token; both return a string.
        /// </summary>
        string RegisterForPushNotifications(string registrationId, string deviceId, string deviceType, string token, CancellationToken cancellationToken = default(CancellationToken));

        string UnregisterForPushNotifications(string registrationId, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Sends the settings together with a clientKey and returns nothing.
        /// </summary>
        void UpdateNotificationSettingsAndMealControls(string clientKey, StudentSettings settings, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// GetPaymentMethods has three overloads: plain, filtered by cartItemKeys, and with a
        /// validACHOnly flag. A literal null third argument binds to cartItemKeys, because bool and
        /// CancellationToken are value types.
        /// </summary>
        IEnumerable<PaymentMethod> GetPaymentMethods(string token, string clientKey, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<PaymentMethod> GetPaymentMethods(string token, string clientKey, IEnumerable<string> cartItemKeys, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// AddPaymentMethod returns a PaymentMethod, UpdatePaymentMethod a bool and
        /// DeletePaymentMethod a DeletePaymentModel, so each caller checks its outcome differently.
        /// </summary>
        PaymentMethod AddPaymentMethod(PaymentMethod paymentMethod, string token, CancellationToken cancellationToken = default(CancellationToken));

        bool UpdatePaymentMethod(PaymentMethod paymentMethod, string token, CancellationToken cancellationToken = default(CancellationToken));

        DeletePaymentModel DeletePaymentMethod(string paymentMethodKey, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// GetRegions, CheckEmailAvailability, GetSecurityQuestionList and AddParent take no token
        /// argument.
        /// </summary>
        IEnumerable<Region> GetRegions(CancellationToken cancellationToken = default(CancellationToken));

        bool CheckEmailAvailability(string emailAddress, CancellationToken cancellationToken = default(CancellationToken));

        Dictionary<string, string> GetSecurityQuestionList(CancellationToken cancellationToken = default(CancellationToken));

        AddParentResult AddParent(ParentRegistration parentRegistration, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// GetAssociatedDistricts returns District objects, whereas GetDistricts returns a
        /// string-to-string dictionary narrowed by region and searchText.
        /// </summary>
        IEnumerable<District> GetAssociatedDistricts(string token, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<District> GetAssociatedDistricts(string token, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken));

        Dictionary<string, string> GetDistricts(string region, string searchText, string token, CancellationToken cancellationToken = default(CancellationToken));

        Dictionary<string, string> GetDistricts(string region, string searchText, string token, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// districtSID identifies a district both here and in GetSchools.
        /// </summary>
        District GetDistrict(string districtSID, string token, CancellationToken cancellationToken = default(CancellationToken));

        District GetDistrict(string districtSID, string token, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<School> GetSchools(string districtSID, string searchText, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns StudentRegistration objects, the same type AddStudent accepts.
        /// </summary>
        IEnumerable<StudentRegistration> GetHouseholdStudents(string token, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<School> GetSchools(string districtSID, string searchText, string token, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken));

        AddStudentResult AddStudent(StudentRegistration registration, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// invalidateCache follows cancellationToken here, so passing it positionally also requires
        /// passing a token; a named argument avoids that.
        /// </summary>
        IEnumerable<Message> GetMessages(string token, CancellationToken cancellationToken = default(CancellationToken), bool invalidateCache = false);

        StudentIdResponseType RequestStudentId(RequestStudentId request, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Load and Save use the same ParentProfile type, so a loaded profile can be edited and
        /// passed back.
        /// </summary>
        ParentProfile LoadMobileParentProfile(string token, CancellationToken cancellationToken = default(CancellationToken));

        UpdateProfileResponseType SaveMobileParentProfile(ParentProfile profile, string token, CancellationToken cancellationToken = default(CancellationToken));

        RequestPasswordResetPINResult RequestPasswordResetPIN(ResetPasswordType type, string contactInfo, string deviceID, CancellationToken cancellationToken = default(CancellationToken));

        ResetPasswordCodeValidationResult ValidatePasswordResetCode(string code, string deviceID, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Identifies the student by clientKey plus studentSID, not by the studentKey used in
        /// GetMealHistory.
        /// </summary>
        RemoveStudentResult RemoveStudent(string clientKey, string studentSID, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns a plain int, giving the count without fetching the invoices themselves.
        /// </summary>
        int GetInvoiceCount(string token, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<Invoice> GetOutstandingInvoices(string token, CancellationToken cancellationToken = default(CancellationToken));

        Invoice GetInvoice(string invoiceKey, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Here invalidateCache comes before cancellationToken, the reverse of the order in
        /// GetMessages.
        /// </summary>
        IEnumerable<PaymentPlan> GetActivePaymentPlans(string token, bool invalidateCache = false, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Both plan changes identify the plan by clientKey and invoiceKey; UpdatePaymentPlan
        /// returns the plans as a sequence, while DeletePaymentPlan returns nothing.
        /// </summary>
        IEnumerable<PaymentPlan> UpdatePaymentPlan(string token, string clientKey, string invoiceKey, string paymentMethodKey, CancellationToken cancellationToken = default(CancellationToken));

        void DeletePaymentPlan(string token, string clientKey, string invoiceKey, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// GetPaymentHistoryByStudent adds a studentKey and returns the same PaymentSummary type.
        /// </summary>
        IEnumerable<PaymentSummary> GetPaymentHistory(string token, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<PaymentSummary> GetPaymentHistoryByStudent(string token, string studentKey, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Same pairing as GetProgramFee and FundStudents: only InvoicesPayment takes the card
        /// verification code and returns a FundingConfirmation.
        /// </summary>
        ProgramFee GetInvoicesFees(IEnumerable<InvoicePaymentModel> invoicePayments, string paymentMethodKey, string token, CancellationToken cancellationToken = default(CancellationToken));

        FundingConfirmation InvoicesPayment(IEnumerable<InvoicePaymentModel> invoicePayments, string paymentMethodKey, string token, string cardVerificationCode, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// GetFeatureFlag returns a bool and GetFeatureFlagValue a string for the same key, token
        /// and clientKey inputs.
        /// </summary>
        bool GetFeatureFlag(string key, string token, string clientKey, bool invalidateCache = false, CancellationToken cancellationToken = default(CancellationToken));

        string GetFeatureFlagValue(string key, string token, string clientKey, bool invalidateCache = false, CancellationToken cancellationToken = default(CancellationToken));

        bool GetHasDeclinedPaymentMethods(string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Both students belong to the single clientKey passed; the amount is a decimal, and
        /// RefundStudentBalance returns the same response type.
        /// </summary>
        StudentBalanceTransferResponse RequestStudentBalanceTransfer(string token, string clientKey,
            string sourceStudentKey, string destinationStudentKey, decimal amount,
            CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// A call with only token and clientKey binds to this overload; productType defaults to
        /// ProductType.Unknown in both overloads.
        /// </summary>
        IEnumerable<ProductSummary> GetProducts(string token, string clientKey, ProductType productType = ProductType.Unknown, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<ProductSummary> GetProducts(string token, string clientKey, bool invalidateCache, ProductType productType = ProductType.Unknown, CancellationToken cancellationToken = default(CancellationToken));

        Product GetProduct(string token, string clientKey, string productId, CancellationToken cancellationToken = default(CancellationToken));

        Product GetProduct(string token, string clientKey, string productId, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns a concrete List and needs both productKey and basketKey.
        /// </summary>
        List<ProductHouseholdStudent> GetProductHouseholdStudentData(string token, string clientKey, string productKey, string basketKey, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The only member returning a Task, so it is the only one callers await.
        /// </summary>
        System.Threading.Tasks.Task<Attachment> GetAttachmentAsync(string token, string clientKey, string productId, string webformid, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<ProductGroup> GetProductGroups(string token, string clientKey, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Stock options come per student, in two overloads, or per product without a studentKey.
        /// </summary>
        IEnumerable<StockOption> GetStockOptionsForStudent(string token, string clientKey, string studentKey, string productKey, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<StockOption> GetStockOptionsForStudent(string token, string clientKey, string studentKey, string productKey, bool invalidateCache, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<StockOption> GetStockOptionsForProduct(string token, string clientKey, string productKey, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Every basket member takes a basketKey except GetBasketKey, which takes only the token
        /// and returns a string, the type the others take as basketKey.
        /// </summary>
        Basket GetBasket(string token, string basketKey, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Each Add call returns an AddBasketModel; store items are added one at a time, meal
        /// payments as a List and invoices as a sequence.
        /// </summary>
        AddBasketModel AddBasketStoreItem(string token, string basketKey, StoreBasketItemAdd basketItem, CancellationToken cancellationToken = default(CancellationToken));

        AddBasketModel AddMealPaymentBasketItem(string token, string basketKey, List<MealPaymentBasketItemAdd> basketItem, CancellationToken cancellationToken = default(CancellationToken));

        AddBasketModel AddInvoiceBasketItems(string token, string basketKey, IEnumerable<InvoicePaymentModel> basketItems, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// UpdateBasketStoreItems and DeleteBasketItem return nothing, so a caller reads the basket
        /// again to see the result.
        /// </summary>
        void UpdateBasketStoreItems(string token, string basketKey, List<BasketItemUpdate> basketItems, CancellationToken cancellationToken = default(CancellationToken));

        void DeleteBasketItem(string token, string basketKey, string basketItemKey, CancellationToken cancellationToken = default(CancellationToken));

        void DeleteBasket(string token, string basketKey, CancellationToken cancellationToken = default(CancellationToken));

        string GetBasketKey(string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// GetBasketPreview and ProcessBasket both take paymentMethodKey and promoCode;
        /// ProcessBasket adds the card verification code and returns a CartConfirmationResult.
        /// </summary>
        BasketPreview GetBasketPreview(string token, string basketKey, string paymentMethodKey, string promoCode, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Adding or deleting a promo code returns a BasketPreview directly, without a separate
        /// GetBasketPreview call.
        /// </summary>
        BasketPreview AddPromoCode(string token, string basketKey, string promoCode, CancellationToken cancellationToken = default(CancellationToken));

        BasketPreview DeletePromoCode(string token, string basketKey, CancellationToken cancellationToken = default(CancellationToken));

        CartConfirmationResult ProcessBasket(string token, string basketKey, string paymentMethodKey, string cardVerificationCode, string promoCode, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<PaymentMethodType> GetBasketPaymentTypes(string token, string basketKey, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes no token argument.
        /// </summary>
        IEnumerable<AppVersion> GetVersions(CancellationToken cancellationToken = default(CancellationToken));

        void UpdateTosStatus(string token, TosStatus status, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// GetLinks and GetLinkById are the only members whose CancellationToken has no default, so
        /// every caller must pass one, even CancellationToken.None.
        /// </summary>
        List<Link> GetLinks(string token, CancellationToken cancellationToken);

        Link GetLinkById(string token, string linkId, CancellationToken cancellationToken);

        /// <summary>
        /// Looks payments up by invoiceId, while GetInvoice takes an invoiceKey.
        /// </summary>
        IEnumerable<InvoicePayments> GetInvoicePayments(string token, string invoiceId, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<Department> GetDepartments(string token, string clientKey, CancellationToken cancellationToken = default(CancellationToken));

        (IEnumerable<QuickLinkItems> QuickLinks, IEnumerable<QuickLinkSchoolCardItems> Schools) GetQuickLinks(string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// As in GetMessages, invalidateCache sits after cancellationToken, so setting it
        /// positionally also requires passing a token.
        /// </summary>
        IEnumerable<GreenlightCard> GetGreenlightCards(string token, CancellationToken cancellationToken = default(CancellationToken), bool invalidateCache = false);

        /// <summary>
        /// Linking needs householdId, childId and clientKey, UnLink only householdId, and Reject
        /// only childId; all three return a GreenlightLinkStatus.
        /// </summary>
        GreenlightLinkStatus LinkGreenlightCardToStudent(string householdId, string childId, string clientKey, string token, CancellationToken cancellationToken = default(CancellationToken));

        GreenlightLinkStatus UnLinkGreenlightCardForStudent(string householdId, string token, CancellationToken cancellationToken = default);

        GreenlightLinkStatus RejectGreenlightCardForStudent(string childId, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Balance and transaction lookups take childId, the same id LinkGreenlightCardToStudent
        /// takes.
        /// </summary>
        GreenlightStudentBalances GetGreenlightStudentAccountBalance(string childId, string token, CancellationToken cancellationToken = default(CancellationToken));

        IEnumerable<GreenlightStudentTransaction> GetGreenlightStudentTransactions(string childId, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes a single studentKey where RequestStudentBalanceTransfer takes a source and a
        /// destination.
        /// </summary>
        StudentBalanceTransferResponse RefundStudentBalance(string token, string clientKey,
            string studentKey, decimal amount,
            CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// GetPaymentMethods(token, clientKey, false) binds here, not to the two-argument overload.
        /// </summary>
        IEnumerable<PaymentMethod> GetPaymentMethods(string token, string clientKey, bool validACHOnly, CancellationToken cancellationToken = default(CancellationToken));

        // Manage account settings

        bool GetParentOption(string name, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// UpdateParentOption takes token before name, while GetParentOption takes name before
        /// token; both are strings, so a swap compiles.
        /// </summary>
        void UpdateParentOption(string token, string name, bool val, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Both GreenLight registration calls return RegisterGreenLightAccount, a type sharing this
        /// method's name.
        /// </summary>
        RegisterGreenLightAccount RegisterGreenLightAccount(GreenLightAccountInfo value, string token,
            CancellationToken cancellationToken = default(CancellationToken));

        RegisterGreenLightAccount GetGreenLightRegistrationStatus(string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// The autopay members put token last, after clientKey, unlike most members where token
        /// comes first.
        /// </summary>
        IEnumerable<PaymentPlan> GetAutopaySubscriptions(string clientKey, string token, CancellationToken cancellationToken = default(CancellationToken));

        PaymentPlan GetAutopaySubscriptionByKey(string autopaySubscriptionKey, string clientKey, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Five strings in this order: subscription key, payment method key, verification code,
        /// clientKey, token; swapped arguments still compile.
        /// </summary>
        void UpdateAutopaySubscriptionPaymentMethod(string autopaySubscriptionKey, string paymentMethodKey, string cardVerificationCode, string clientKey, string token, CancellationToken cancellationToken = default(CancellationToken));

        void DeleteAutopaySubscription(string autopaySubscriptionKey, string clientKey, string token, CancellationToken cancellationToken = default(CancellationToken));

        AutoPaySettings GetAutopaySettings(string clientKey, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns a string, while GetAutopaySettings returns AutoPaySettings; the two names spell
        /// Autopay with different casing.
        /// </summary>
        string UpdateAutoPaySettings(string clientKey, AutoPaySettings settings, string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes only a token and returns a string.
        /// </summary>
        string DeleteAccount(string token, CancellationToken cancellationToken = default(CancellationToken));

        // Family Pass endpoint

        FamilyPassRegistration GetFamilyPassRegistration(string token, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// ccvCode may be omitted and defaults to null, whereas UpdateFamilyPassRegistration
        /// requires its cardVerificationCode.
        /// </summary>
        FamilyPassRegistration CreateFamilyPassRegistration(string token, string paymentMethodKey, string ccvCode = null , CancellationToken cancellationToken = default(CancellationToken));

        FamilyPassRegistration UpdateFamilyPassRegistration(string token, string paymentMethodKey, string cardVerificationCode, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes only the token and, like create and update, returns a FamilyPassRegistration.
        /// </summary>
        FamilyPassRegistration CancelFamilyPassRegistration(string token, CancellationToken cancellationToken = default(CancellationToken));
    }
}
