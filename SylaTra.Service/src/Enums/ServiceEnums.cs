/*
 * Declares numeric enums with explicit values, so each member keeps its number however the members
 * are ordered or added to. These are plain codes, with no logic or shared state.
 */
namespace SylaTra.Service.Enums
{
	public enum ApiEnvironment
	{
		Local = 0,
		Staging = 1,
		Test = 2,
		Production = 3,
		Lab = 4
	}

	public enum ErrorResultCode
	{
		Success = 0,
		Unknown = 1,
		NotAuthenticated = 2,
		NoStockOption = 3,
		BarcodeExists = 4,
		InvalidArgument = 5,
		InvalidOperation = 6,
		DuplicateArgument = 7,
		AccountLockedOut = 8,
		InvalidPaymentMethod = 9,
		InvalidHousehold = 10,
	}

	public enum MobileLogonResultType
	{
		SuccessfulLogon = 0,
		InvalidLoginName = 1,
		InvalidPassword = 2,
		AccountLockedOut = 3,
		PasswordExpired = 4,
		UnhandledException = 5,
		SessionExpired = 6,
		PasswordResetBySupport = 7,
		/// <summary>
		/// Undefined is -1, below the 0 to 9 used by the other members; its place in the list has
		/// no effect on its value.
		/// </summary>
		Undefined = -1,
		IncompleteMFA = 8,
		InvalidOTP = 9,
	}

	public enum StudentBalanceTransferResult
	{
		success = 0,
		studentisrequired = 1,
		studentcannotbefunded = 2,
		studentnotfoundinhousehold = 3,
		repeatedrequest = 4,
		pendingpaymentsexist = 5,
		studentnotfunded = 6,
		amountmustbegreaterthanzero = 7,
		transferamountmustnotexceedbalanceamount = 8,
		failed = 9,
		featureDisabled = 10,
		invalidRequest = 11,
	}

	public enum ValidationResultType
	{
		Successful = 0,
		Failed = 1,
	}
}
