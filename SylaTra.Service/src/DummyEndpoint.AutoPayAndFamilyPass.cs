/*
 * Autopay, family-pass, account-deletion and phone-verification calls are answered from in-memory
 * data rather than a server. The autopay methods pick the first or last entry of
 * DummyClientData.AutoPaySettings by comparing the client key with the first district's
 * DistrictSID, so a read and a write with the same key touch the same object. Family-pass lookups
 * choose a shared registration by the caller's login name and change its status in place, so one
 * login's call can change what another login already got back. Each tuple-returning method leaves
 * its second item null.
 */
using System;
using System.Linq;
using System.Threading;
using SylaTra.Service.Interfaces;
using SylaTra.Service.Models;

namespace SylaTra.Service
{
	public partial class DummyEndpoint : IEndpoint
	{
		public (StatusResponse, ErrorResponseMessage) DeleteAutopaySubscription(string autopaySubscriptionKey, string clientKey, string token, CancellationToken cancellationToken = default)
		{
			// Only the first invoice matching both keys is changed. If none match, nothing changes
			// and success is still returned.
			MobileInvoice invoice = DummyClientData.Invoices.Where(x => x.ClientKey == clientKey && x.AutopaySubscriptionKey == autopaySubscriptionKey).FirstOrDefault();
			if (invoice != null)
			{
				// With both keys cleared, a repeat call with the same subscription key matches
				// nothing.
				invoice.AutopaySubscriptionKey = null;
				invoice.DeveloperSubscriptionKey = null;
			}

			return (new StatusResponse { Status = "success" }, null);
		}

		public (MobileAutoPaySettings, StatusResponseV3) GetAutopaySettings(string clientKey, string token, CancellationToken cancellationToken = default)
		{
			var response = DummyUserManager.Instance.GetParentProfile(token);

			// The "noautopay" login zeroes PaymentAmount on the student settings of every entry,
			// not just the one returned. The zeroes stay on the shared objects for later callers.
			if (response.UserLoginID.Equals("noautopay"))
			{
				DummyClientData.AutoPaySettings.SelectMany(p => p.MobileAutoPayStudentSettingsList).ToList()
					.ForEach(x => x.PaymentAmount = 0);
			}

			// Any other key, unknown ones included, gets the last entry. With a single entry, both
			// branches return the same object.
			if (clientKey == DummyClientData.Districts[0].DistrictSID)
			{
				return (DummyClientData.AutoPaySettings.FirstOrDefault(), default);
			}
			else
			{
				return (DummyClientData.AutoPaySettings.LastOrDefault(), default);
			}
		}

		public (StatusResponse, ErrorResponseMessage) UpdateAutoPaySettings(string clientKey, MobileAutoPaySettings values, string token, CancellationToken cancellationToken)
		{
			var setting = DummyClientData.AutoPaySettings.FirstOrDefault();

			// The same choice as in GetAutopaySettings, so the next read with this key sees the
			// update.
			if (clientKey != DummyClientData.Districts[0].DistrictSID)
			{
				setting = DummyClientData.AutoPaySettings.LastOrDefault();
			}

			// Only these seven fields are copied from values. Any other field on the stored
			// setting keeps its old value.
			setting.ScheduleType = values.ScheduleType;
			setting.ScheduleLowBalanceAmt = values.ScheduleLowBalanceAmt;
			setting.Frequency = values.Frequency;
			setting.ScheduleStartDate = values.ScheduleStartDate;
			setting.ScheduleLastDate = values.ScheduleLastDate;
			setting.BillingAcctKey = values.BillingAcctKey;
			setting.MobileAutoPayStudentSettingsList = values.MobileAutoPayStudentSettingsList;

			return (new StatusResponse { Status = "Success" }, null);
		}

		public (StatusResponse, StatusResponseV2) DeleteAccount(string token, CancellationToken cancellationToken)
		{
			// The signed-in parent's login goes, so it signs in no more.
			DummyUserManager.Instance.Users.Remove(DummyUserManager.Instance.GetUser(token).Value);
			return (new StatusResponse { Status = "Success" }, null);
		}

		public (MobileFamilyPassRegistration, StatusResponseV2) GetFamilyPassRegistration(string token, CancellationToken cancellationToken = default)
		{
			// With no user or no parent for the token, control falls to the bare registration at
			// the end.
			var user = DummyUserManager.Instance.GetUserByToken(token);
			if (user?.Parent != null)
			{
				// Each dictionary key serves two login names, which differ only in the status
				// written onto the shared object.
				switch (user.Parent.LoginName)
				{
					case "fprenewalpendingactive":
						var fpRenewalPendingActive = DummyClientData.FamilyPassRegistrations["renewalpending"];
						fpRenewalPendingActive.FamilyPass.FamilyPassStatus = "active";
						return (fpRenewalPendingActive, default);
					case "fprenewalpendingexpired":
						var fpRenewalPendingExpired = DummyClientData.FamilyPassRegistrations["renewalpending"];
						fpRenewalPendingExpired.FamilyPass.FamilyPassStatus = "expired";
						return (fpRenewalPendingExpired, default);
					case "fppaymentfailedactive":
						var fpFailedActive = DummyClientData.FamilyPassRegistrations["failed"];
						fpFailedActive.FamilyPass.FamilyPassStatus = "active";
						return (fpFailedActive, default);
					case "fppaymentfailedexpired":
						var fpFailedExpired = DummyClientData.FamilyPassRegistrations["failed"];
						fpFailedExpired.FamilyPass.FamilyPassStatus = "expired";
						return (fpFailedExpired, default);
					case "fpcanceled":
						var fpCancelApproved = DummyClientData.FamilyPassRegistrations["canceled"];
						fpCancelApproved.FamilyPass.FamilyPassStatus = "canceled";
						// Nothing in this method sets the cancel flag back to false, so it stays
						// true on the "canceled" object.
						fpCancelApproved.FamilyPass.FamilyPassCancelRequested = true;
						return (fpCancelApproved, default);
					// "fpexpired" sets this same object to "expired", so "fpactive" sets it back.
					case "fpactive":
						var fpActive = DummyClientData.FamilyPassRegistrations["active"];
						fpActive.FamilyPass.FamilyPassStatus = "active";
						return (fpActive, default);
					case "fpexpired":
						var fpExpired = DummyClientData.FamilyPassRegistrations["active"];
						fpExpired.FamilyPass.FamilyPassStatus = "expired";
						return (fpExpired, default);
					default:
						break;
				}
			}

			// This registration has the feature flag and no FamilyPass, which tells the caller
			// there is nothing registered.
			return (new MobileFamilyPassRegistration
			{
				FamilyPassFeatureFlag = true,
			}, default);
		}

		public (MobileFamilyPassRegistration, StatusResponseV2) CreateFamilyPassRegistration(string token, string paymentMethodKey, string cvvCode = null,
			CancellationToken cancellationToken = default)
		{
			// Nothing is stored and the token and cvvCode are unused. The renewal falls 30 days
			// after today, for 75.0. Dates are formatted with the current culture.
			var fpRegistration = new MobileFamilyPassRegistration
			{
				FamilyPassFeatureFlag = true,
				FamilyPass = new MobileFamilyPass
				{
					FamilyPassKey = "ac46daac-d810-413d-87c8-5ec4560abe6d",
					PaymentMethodKey = paymentMethodKey,
					FamilyPassStatus = "active",
					FamilyPassCancelRequested = false,
					FamilyPassStartDate = DateTime.Today.ToString("MMMM dd, yyyy"),
					FamilyPassNextRenewalDate = DateTime.Today.AddDays(30).ToString("MMMM dd, yyyy"),
					FamilyPassNextRenewalAmount = 75.0M,
					FamilyPassCreatedDate = DateTime.Today.ToString("MMMM dd, yyyy"),
				}
			};

			return (fpRegistration, default);
		}

		public (MobileFamilyPassRegistration, StatusResponseV2) UpdateFamilyPassRegistration(string token, string paymentMethodKey, string cardVerificationCode,
			CancellationToken cancellationToken)
		{
			// Unlike CreateFamilyPassRegistration, this adds a payment status of "success" and a
			// modified date. The result is not stored either.
			var fpRegistration = new MobileFamilyPassRegistration
			{
				FamilyPassFeatureFlag = true,
				FamilyPass = new MobileFamilyPass
				{
					FamilyPassKey = "ac46daac-d810-413d-87c8-5ec4560abe6d",
					PaymentMethodKey = paymentMethodKey,
					FamilyPassStatus = "active",
					FamilyPassPaymentStatus = "success",
					FamilyPassCancelRequested = false,
					FamilyPassStartDate = DateTime.Today.ToString("MMMM dd, yyyy"),
					FamilyPassNextRenewalDate = DateTime.Today.AddDays(30).ToString("MMMM dd, yyyy"),
					FamilyPassNextRenewalAmount = 75.0M,
					FamilyPassCreatedDate = DateTime.Today.ToString("MMMM dd, yyyy"),
					FamilyPassModifiedDate = DateTime.Today.ToString("MMMM dd, yyyy"),
				}
			};

			return (fpRegistration, default);
		}

		public (MobileFamilyPassRegistration, StatusResponseV2) CancelFamilyPassRegistration(string token, CancellationToken cancellationToken = default)
		{
			var user = DummyUserManager.Instance.GetUserByToken(token);

			// These two logins get the shared registrations unchanged, carrying whatever status
			// the last GetFamilyPassRegistration call wrote onto them.
			switch (user.Parent.LoginName)
			{
				case "fppaymentrewewal":
					return (DummyClientData.FamilyPassRegistrations["renewalpending"], default);
				case "fppaymentfailed":
					return (DummyClientData.FamilyPassRegistrations["failed"], default);
				default:
					// The pass stays "active" with the cancel request set to today, and the
					// renewal date is still 30 days out.
					var fpRegistration = new MobileFamilyPassRegistration
					{
						FamilyPassFeatureFlag = true,
						FamilyPass = new MobileFamilyPass
						{
							FamilyPassKey = "ac46daac-d810-413d-87c8-5ec4560abe6d",
							FamilyPassStatus = "active",
							FamilyPassCancelRequested = true,
							FamilyPassCancelRequestedDate = DateTime.Today.ToString("MMMM dd, yyyy"),
							FamilyPassStartDate = DateTime.Today.ToString("MMMM dd, yyyy"),
							FamilyPassNextRenewalDate = DateTime.Today.AddDays(30).ToString("MMMM dd, yyyy"),
							FamilyPassNextRenewalAmount = 75.0M,
							FamilyPassCreatedDate = DateTime.Today.ToString("MMMM dd, yyyy"),
						}
					};
					return (fpRegistration, default);
			}
		}

		#region SMS
		(PhoneVerificationCodeResponse, StatusResponseV4) IEndpoint.GetPhoneVerificationCode(string token, string phone, string deviceDescription, CancellationToken cancellationToken)
		{
			// The phone is unused. RequestId is GenerateRandomString(8), then " | ", then the
			// device description.
			return (new PhoneVerificationCodeResponse
			{
				RequestId = GenerateRandomString(8) + " | " + deviceDescription
			}, null);
		}

		(PhoneVerificationCodeResponse, StatusResponseV4) IEndpoint.ConfirmPhoneVerificationCode(string token, string code, string phone, string requestId, CancellationToken cancellationToken)
		{
			// Both items are null, so the caller gets neither a response nor a status.
			return (null, null);
		}
		#endregion

		/// <summary>
		/// Returns current when to is null or equal to it, and otherwise returns to.
		/// UpdateValue("a", null) gives "a" and UpdateValue("a", "b") gives "b". For a value type,
		/// to is never null, so UpdateValue(5, 0) gives 0.
		/// </summary>
		internal static T UpdateValue<T>(T current, T to)
		{
			if (to == null)
			{
				return current;
			}

			if (current != null && current.Equals(to))
			{
				return current;
			}

			return to;
		}
	}
}
