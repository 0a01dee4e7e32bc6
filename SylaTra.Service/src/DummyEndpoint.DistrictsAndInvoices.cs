/*
 * Serves canned district, school, student, message, profile, invoice, payment and payment-plan
 * data for the endpoint interface from the shared DummyClientData lists and the DummyUserManager
 * singleton. Several methods change that shared data in place: GetAssociatedDistricts attaches
 * schools to districts, RemoveStudent and DeletePaymentPlan delete entries, UpdatePaymentPlan and
 * UpdateParentProfile rewrite records, and GetParentProfile can clear the GreenLight data. Later
 * calls therefore see the effects of earlier ones. The token selects a parent profile through
 * DummyUserManager. A few literal login IDs, phone numbers and student IDs switch methods onto
 * alternate outcomes. The payment summary and the payment itself both group items by district and
 * add a per-group fee.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SylaTra.Service.Enums;
using SylaTra.Service.Interfaces;
using SylaTra.Service.Models;

namespace SylaTra.Service
{
    public partial class DummyEndpoint : IEndpoint
    {
        /// <summary>
        /// Mutates each shared district before adding it to the response. Every district gets the
        /// first three schools by ascending SchoolName and is assigned
        /// DummyClientData.FeatureFlags, so the schools stay on the districts after the call.
        /// </summary>
        public GetAssociatedDistrictsResponse GetAssociatedDistricts(string token, CancellationToken cancellationToken)
        {
            var response = new GetAssociatedDistrictsResponse();
            DummyClientData.Districts.ForEach(x =>
            {
                // Take(3) yields fewer schools when fewer exist. ToList gives each district its
                // own list instance.
                x.Schools = DummyClientData.Schools
                    .OrderBy(b => b.SchoolName).Take(3).ToList();
                x.FeatureFlags = DummyClientData.FeatureFlags;
            });
            response.AddRange(DummyClientData.Districts);
            return response;
        }

        /// <summary>
        /// Returns district SID-to-name pairs only when region and searchText are both non-empty
        /// and region is one of the two literal codes; any other region gives an empty response.
        /// Matching is a case-insensitive prefix test under the current culture, so "sun" matches
        /// "Sunnyvale" but not "Big Sun".
        /// </summary>
        public GetDistrictsResponse GetDistricts(string region, string searchText, string token,
            CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(region) || string.IsNullOrEmpty(searchText))
                return new GetDistrictsResponse();

            var response = new GetDistrictsResponse();
            if (region == "AZ.US" || region == "CA.US")
            {
                var districts = DummyClientData.Districts.Where(d =>
                    d.DistrictName.StartsWith(searchText, StringComparison.CurrentCultureIgnoreCase));
                foreach (var district in districts)
                {
                    response.Districts.Add(district.DistrictSID, district.DistrictName);
                }

                return response;
            }

            return response;
        }

        /// <summary>
        /// District is null when no SID matches exactly, since == is case-sensitive. The response
        /// object is returned either way.
        /// </summary>
        public GetDistrictResponse GetDistrict(string districtSID, string token, CancellationToken cancellationToken)
        {
            return new GetDistrictResponse()
            {
                District = DummyClientData.Districts.FirstOrDefault(d => d.DistrictSID == districtSID)
            };
        }

        /// <summary>
        /// Has two paths. With a district SID and no searchText it returns every school mapped to
        /// that district. With both it keeps only schools whose name starts with searchText,
        /// ignoring case. With an empty districtSID it returns an empty response.
        /// </summary>
        public GetSchoolsResponse GetSchools(string districtSID, string searchText, string token,
            CancellationToken cancellationToken)
        {
            if (!string.IsNullOrEmpty(districtSID) && string.IsNullOrEmpty(searchText))
            {
                // DistrictsToSchools is filtered by key, so several entries can map one district
                // to several school SIDs held in Value. The query is deferred and is re-enumerated
                // by each Contains call on the next line.
                var matchingSchoolSIDs = DummyClientData.DistrictsToSchools.Where(d => d.Key == districtSID)
                    ?.Select(s => s.Value);

                if (matchingSchoolSIDs == null)
                    return new GetSchoolsResponse();

                var schoolList = DummyClientData.Schools.Where(s => matchingSchoolSIDs.Contains(s.SchoolSID));
                var response = new GetSchoolsResponse();

                if (schoolList != null)
                {
                    // Schools is set to a fresh list here, so a district with no mapped schools
                    // yields an empty list.
                    response.Schools = new List<MobileSchool>();
                    response.Schools.AddRange(schoolList);
                }

                return response;
            }
            else
            {
                // Reached when districtSID is empty or searchText is non-empty; only the case with
                // both values set continues.
                if (string.IsNullOrEmpty(districtSID) || string.IsNullOrEmpty(searchText))
                    return new GetSchoolsResponse();

                var matchingSchoolSIDs = DummyClientData.DistrictsToSchools.Where(d => d.Key == districtSID)
                    ?.Select(s => s.Value);

                if (matchingSchoolSIDs == null)
                    return new GetSchoolsResponse();

                var schoolList = DummyClientData.Schools.Where(s => matchingSchoolSIDs.Contains(s.SchoolSID));
                var response = new GetSchoolsResponse();

                if (schoolList != null)
                {
                    response.Schools = new List<MobileSchool>();
                    // For example, searchText "lin" keeps "Lincoln Elementary" but drops "Abraham
                    // Lincoln High".
                    response.Schools.AddRange(schoolList.Where(s =>
                        s.SchoolName.StartsWith(searchText, StringComparison.CurrentCultureIgnoreCase)));
                }

                return response;
            }
        }

        /// <summary>
        /// Reports success when the registration's StudentID is already in DummyClientData.Students
        /// or the parent's login ID is "nostudent"; it never adds to Students. For "nostudent" it
        /// stores the registered ID in studentID and sets isStudentAdded on this instance. An
        /// existing student with ID "10004" is still answered with "Student not found".
        /// </summary>
        public AddStudentResponse AddStudent(MobileStudentRegistration registration, string token,
            CancellationToken cancellationToken)
        {
            // The profile is dereferenced without a check, so the token must map to a parent
            // profile.
            var response = DummyUserManager.Instance.GetParentProfile(token);
            var student = DummyClientData.Students.Where(x => x.StudentID == registration.StudentID).ToList();
            if (student.Count > 0 || response.UserLoginID.Equals("nostudent"))
            {
                if (response.UserLoginID.Equals("nostudent"))
                {
                    studentID = registration.StudentID;
                    isStudentAdded = true;
                }

                // This check runs after the "nostudent" state is recorded, so that state is set
                // even when 10004 is then refused.
                if (student?.FirstOrDefault()?.StudentID == "10004")
                {
                    return new AddStudentResponse {Status = "Student not found"};
                }

                return new AddStudentResponse {Status = "Student added to parent account."};
            }

            return new AddStudentResponse
            {
                Status = "Student not found"
            };
        }

        /// <summary>
        /// Builds the same six messages on every call and ignores token and invalidateCache.
        /// Timestamps are relative to now, from 2h old for the system message down to 1h15 old.
        /// Each district message carries the first district's SID, so Districts must not be empty.
        /// Only the first two messages are not dismissable.
        /// </summary>
        public IEnumerable<MobileMessage> GetMessages(string token, CancellationToken cancellationToken,
            bool invalidateCache = false)
        {
            var response = new List<MobileMessage>();

            response.Add(new MobileMessage
            {
                MessageType = "System", Content = "Automation: System Announcement Test",
                Title = "System Message",
                MessageKey = "abc123", IsDismissable = false, MessageLastUpdated = DateTime.UtcNow.AddHours(-2)
            });

            response.Add(new MobileMessage
            {
                MessageType = "District",
                Content = "NOTE: School year is ending soon! Enjoy your summer!", Title = "District Message",
                MessageKey = "abc1456", IsDismissable = false, MessageLastUpdated = DateTime.UtcNow.AddHours(-2).AddMinutes(-23),
                ClientKey = DummyClientData.Districts[0].DistrictSID
            });

            response.Add(new MobileMessage
            {
                MessageType = "District",
                Content = "We hope you enjoy your easter holiday!", Title = "District Message",
                MessageKey = "abc7y563", IsDismissable = true, MessageLastUpdated = DateTime.UtcNow.AddHours(-1).AddMinutes(-15),
                ClientKey = DummyClientData.Districts[0].DistrictSID
            });

            response.Add(new MobileMessage
            {
                MessageType = "District",
                Content = "Message1", Title = "District Message",
                MessageKey = "abc7y564", IsDismissable = true, MessageLastUpdated = DateTime.UtcNow.AddHours(-1).AddMinutes(-15),
                ClientKey = DummyClientData.Districts[0].DistrictSID
            });

            response.Add(new MobileMessage
            {
                MessageType = "District",
                Content = "Message2", Title = "District Message",
                MessageKey = "abc7y565", IsDismissable = true, MessageLastUpdated = DateTime.UtcNow.AddHours(-1).AddMinutes(-15),
                ClientKey = DummyClientData.Districts[0].DistrictSID
            });

            response.Add(new MobileMessage
            {
                MessageType = "District",
                Content = "Message3", Title = "District Message",
                MessageKey = "abc7y566", IsDismissable = true, MessageLastUpdated = DateTime.UtcNow.AddHours(-1).AddMinutes(-15),
                ClientKey = DummyClientData.Districts[0].DistrictSID
            });
            return response;
        }

        /// <summary>
        /// Accepts every request and returns the same status without reading its inputs or changing
        /// any data.
        /// </summary>
        public StudentIdResponse RequestStudentID(string clientKey, string schoolKey, string firstName,
            string lastName, string dateOfBirth, string emailAddress, string comments, string token,
            CancellationToken cancellationToken)
        {
            return new StudentIdResponse()
            {
                Status = "ID request sent"
            };
        }

        /// <summary>
        /// Returns (null, null) when the token has no profile; the second item is null in every
        /// case. For "nonregistered" and "nostudent" it sets the shared GreenLight account and
        /// cards to null, which affects every later caller. ContactInfoLastUpdated is the current
        /// time, not the stored value.
        /// </summary>
        public (GetProfileResponse, StatusResponseV4) GetParentProfile(string token, CancellationToken cancellationToken)
        {
            var profile = DummyUserManager.Instance.GetParentProfile(token);
            if (profile != null)
            {
                if (profile.UserLoginID.Equals("nonregistered") || profile.UserLoginID.Equals("nostudent"))
                {
                    DummyClientData.MobileGreenLightAccount = null;
                    DummyClientData.GreenlightCards = null;
                }

                return (new GetProfileResponse
                {
                    FirstName = profile.FirstName,
                    LastName = profile.LastName,
                    UserLoginID = profile.UserLoginID,
                    SecurityQuestion = profile.SecurityQuestion,
                    SecurityQuestion2 = profile.SecurityQuestion2,
                    EmailAddress = profile.EmailAddress,
                    MobilePhone = profile.MobilePhone,
                    UserPrefConfirmPayment = profile.UserPrefConfirmPayment,
                    UserPrefEmailNews = profile.UserPrefEmailNews,
                    MobileOptIn = profile.MobileOptIn,
                    HasSecurityAnswerOne = profile.HasSecurityAnswerOne,
                    HasSecurityAnswerTwo = profile.HasSecurityAnswerTwo,
                    Status = "OK",
                    ContactInfoLastUpdated = DateTime.Now.ToLocalTime(),
                    DistrictName = profile.DistrictName,
                    DistrictSID = profile.DistrictSID,
                    Region = profile.Region
                }, null);
            }

            return (null, null);
        }

        /// <summary>
        /// Two phone values short-circuit before any change. "9876543210" returns an unavailable
        /// status with an empty error object, and "6666666666" returns (null, null). Otherwise each
        /// field is merged through UpdateValue and the profile is written back to ParentProfiles.
        /// </summary>
        public (UpdateParentProfileResponse, ErrorResponseMessage) UpdateParentProfile(
            UpdateParentProfileRequest request, string token, CancellationToken cancellationToken)
        {
            var error = new ErrorResponseMessage();
            if (request.MobilePhone != null && request.MobilePhone.Equals("9876543210"))
            {
                var response = new UpdateParentProfileResponse
                {
                    Status = "mobile number is not available"
                };

                return (response, error);
            }

            if (request.MobilePhone != null && request.MobilePhone.Equals("6666666666"))
            {
                return (null, null);
            }

            // The user's Value is used as the ParentProfiles key below, so the token must resolve
            // through GetUser as well as GetParentProfile.
            var authToken = DummyUserManager.Instance.GetUser(token);
            var profile = DummyUserManager.Instance.GetParentProfile(token);
            profile.MobilePhone = UpdateValue(profile.MobilePhone, request.MobilePhone);
            // Set to the current time on every successful update, even if no field changed.
            profile.ContactInfoLastUpdated = DateTime.Now;
            profile.UserLoginID = UpdateValue(profile.UserLoginID, request.UserLoginID);
            profile.FirstName = UpdateValue(profile.FirstName, request.FirstName);
            profile.LastName = UpdateValue(profile.LastName, request.LastName);
            profile.EmailAddress = UpdateValue(profile.EmailAddress, request.EmailAddress);
            profile.UserPrefConfirmPayment = UpdateValue(profile.UserPrefConfirmPayment, request.UserPrefConfirmPayment);
            profile.UserPrefEmailNews = UpdateValue(profile.UserPrefEmailNews, request.UserPrefEmailNews);
            profile.SecurityQuestion = UpdateValue(profile.SecurityQuestion, request.SecurityQuestion);
            profile.SecurityQuestion2 = UpdateValue(profile.SecurityQuestion2, request.SecurityQuestion2);
            profile.SecurityAnswer = UpdateValue(profile.SecurityAnswer, request.SecurityAnswer);
            profile.SecurityAnswer2 = UpdateValue(profile.SecurityAnswer2, request.SecurityAnswer2);
            profile.MobileOptIn = UpdateValue(profile.MobileOptIn, request.MobileOptIn);
            // Both flags are derived after the merge, so they always match the stored answers. An
            // empty or null answer gives false.
            profile.HasSecurityAnswerOne = !string.IsNullOrEmpty(profile.SecurityAnswer);
            profile.HasSecurityAnswerTwo = !string.IsNullOrEmpty(profile.SecurityAnswer2);
            DummyUserManager.Instance.ParentProfiles[authToken.Value] = profile;
            return (new UpdateParentProfileResponse()
            {
                Status = "updated"
            }, null);
        }

        /// <summary>
        /// Finds the student by SID, ignoring case. IDs "10004" and "10005" are refused with
        /// ResultCode PendingBalanceTransferRequests and are left in the list. Any other match is
        /// removed from the shared Students list. An unknown SID gets "Student not in household".
        /// </summary>
        public RemoveStudentResponse RemoveStudent(string clientKey, string studentSID, string token,
            CancellationToken cancellationToken)
        {
            var student = DummyClientData.Students.FirstOrDefault(s =>
                string.Compare(s.StudentSID, studentSID, StringComparison.CurrentCultureIgnoreCase) == 0);

            if (student != null)
            {
                if (student.StudentID == "10004"
                    || student.StudentID == "10005")
                {
                    return new RemoveStudentResponse { ResultCode = "PendingBalanceTransferRequests" };
                }

                // Remove returns false only if the entry is no longer in the list; that case falls
                // through to the not-in-household status.
                if (DummyClientData.Students.Remove(student))
                {
                    return new RemoveStudentResponse {Status = "student removed"};
                }
            }

            return new RemoveStudentResponse {Status = "Student not in household"};
        }

        /// <summary>
        /// Counts the shared Invoices list as it stands at call time.
        /// </summary>
        public CountResponse GetInvoiceCount(string token, CancellationToken cancellationToken)
        {
            return new CountResponse
            {
                Count = DummyClientData.Invoices.Count
            };
        }

        /// <summary>
        /// Returns the shared list itself rather than a snapshot.
        /// </summary>
        public IEnumerable<MobileInvoice> GetInvoices(string token, CancellationToken cancellationToken)
        {
            return DummyClientData.Invoices;
        }

        /// <summary>
        /// Returns null when no invoice key matches exactly.
        /// </summary>
        public MobileInvoice GetInvoice(string invoiceKey, string token, CancellationToken cancellationToken)
        {
            return DummyClientData.Invoices.FirstOrDefault(x => x.InvoiceKey == invoiceKey);
        }

        /// <summary>
        /// Previews fees. A null paymentMethodKey means no service fee and no supplemental fee. For
        /// the "demoannualfee" user with a method whose type is not "echeck", the 1.00 supplement
        /// is added to each group's total but reported once. For example, two districts paying 10
        /// and 20 by card give ServiceFee 4.00, SupplementalFee 1.00 and Total 36. Empty items give
        /// all zeros.
        /// </summary>
        public MobileFundingSummary GetInvoicesPaymentSummary(IEnumerable<MobileInvoicePaymentItem> items,
            string paymentMethodKey, string token, CancellationToken cancellationToken)
        {
            decimal total = 0;
            decimal serviceFee = 0;

            var user = DummyUserManager.Instance.GetParentProfile(token);

            decimal supplementalFee = 0;

            // A non-null key must match a payment method, because the FirstOrDefault result is
            // dereferenced.
            string paymentMethodType = paymentMethodKey != null
                ? DummyClientData.PaymentMethods.Where(x => x.PaymentMethodKey == paymentMethodKey)
                    .FirstOrDefault().PaymentMethodType
                : "";

            if (user.UserLoginID.Equals("demoannualfee") && !string.IsNullOrEmpty(paymentMethodType) &&
                paymentMethodType != "echeck")
            {
                supplementalFee = 1.00M;
            }

            // Fees are per district: payments are grouped by ClientKey and one group gets one
            // service fee, as InvoicesPayment charges it; serviceFee is their sum. Two districts
            // with payments 10 and 20 on a card give serviceFee 4.00 and total 10+2 + 20+2 = 34,
            // plus any supplemental fee per group.
            foreach (var item in items.GroupBy(i => i.ClientKey))
            {
                var groupFee = paymentMethodKey == null ? 0 : 2.00M;
                serviceFee += groupFee;
                total += item.Sum(i =>
                {
                    // TryParse uses the current culture and leaves amount at 0 on failure, so an
                    // unparseable payment adds nothing.
                    Decimal.TryParse(i.Payment, out var amount);
                    return amount;
                }) + groupFee + supplementalFee;
            }

            return new MobileFundingSummary
            {
                ServiceFee = serviceFee,
                SupplementalFee = supplementalFee,
                Total = total
            };
        }

        /// <summary>
        /// Adds one success item per district group, with a random order ID, a fixed 2.0 program
        /// fee and the paid invoice keys. Each group is then recorded through KeepPayment. Unlike
        /// the summary, the 2.0 fee applies even when paymentMethodKey is null.
        /// cardVerificationCode is not read.
        /// </summary>
        public (PaymentResponse, ErrorResponseMessage) InvoicesPayment(IEnumerable<MobileInvoicePaymentItem> items,
            string paymentMethodKey,
            string token, string cardVerificationCode, CancellationToken cancellationToken)
        {
            var user = DummyUserManager.Instance.GetParentProfile(token);

            // As in the summary, "demoannualfee" is charged 1.00 for a known method other than echeck.
            string paymentMethodType = DummyClientData.PaymentMethods.FirstOrDefault(x => x.PaymentMethodKey == paymentMethodKey)?.PaymentMethodType;
            decimal supplementalFee = user.UserLoginID.Equals("demoannualfee") && !string.IsNullOrEmpty(paymentMethodType) && paymentMethodType != "echeck" ? 1.00M : 0;

            var districtGroups = items.GroupBy(i => i.ClientKey);

            var response = new PaymentResponse();

            foreach (var item in districtGroups)
            {
                // The result is dereferenced, so every ClientKey must be the SID of a known
                // district.
                var districtName = DummyClientData.Districts.FirstOrDefault(s => s.DistrictSID == item.Key)
                    .DistrictName;
                // Next's upper bound is exclusive, so order IDs range from 1000000 to 9999998 and
                // always have seven digits.
                Random rnd = new Random();
                response.Items.Add(new MobilePaymentResponseItem
                {
                    OrderID = rnd.Next(1000000, 9999999).ToString(),
                    ClientKey = item.Key,
                    InvoiceKeys = item.Select(s => s.InvoiceKey),
                    DoingBusinessAs = districtName,
                    Result = "success",
                    ProgramFee = 2.0M,
                    SupplementalFee = supplementalFee,
                    Total = item.Sum(i =>
                    {
                        decimal.TryParse(i.Payment, out decimal amount); //amount only includes the actual payment
                        return amount;
                    }) + 2.0M + supplementalFee
                });
                // Last() is the item added just above, so KeepPayment gets this group's order ID
                // and its total fee, 2.0 plus any supplement. The per-invoice pairs are passed as
                // a deferred sequence and are computed only when enumerated.
                KeepPayment(response.Items.Last().OrderID, item.Key, 2.0M + supplementalFee, item.Select(i =>
                {
                    // An invoice names its students by their full names.
                    var names = DummyClientData.Invoices.FirstOrDefault(v => v.InvoiceKey == i.InvoiceKey)?.Items.Select(x => x.StudentName);
                    decimal.TryParse(i.Payment, out decimal amount);
                    // The SID is null when the invoice is missing or no student's name appears on
                    // it. When several students match, the first one wins. An unparseable payment
                    // gives amount 0.
                    return (DummyClientData.Students.FirstOrDefault(s => names?.Contains(s.FirstName + " " + s.LastName) == true)?.StudentSID, amount);
                }));
            }

            return (response, null);
        }

        /// <summary>
        /// Returns one fixed payment of 10, dated two days ago, for any invoice key. The collection
        /// initializer calls Add on the existing Items collection, so the response must create
        /// Items itself.
        /// </summary>
        public GetInvoicePaymentsResponse GetInvoicePayments(string token, string invoiceKey,
            CancellationToken cancellation)
        {
            return new GetInvoicePaymentsResponse
            {
                Items =
                {
                    new MobileInvoicePayment
                    {
                        Amount = 10,
                        Notes = "Test Note",
                        PaymentDate = System.DateTime.Now.AddDays(-2),
                        PaymentType = "Online"
                    }
                }
            };
        }

        /// <summary>
        /// Returns the shared plan list itself with no error and ignores invalidateCache.
        /// </summary>
        public (IEnumerable<MobilePaymentPlan>, ErrorResponseMessage) GetActivePaymentPlans(string token,
            bool invalidateCache, CancellationToken cancellationToken)
        {
            return (DummyClientData.PaymentPlans, null);
        }

        /// <summary>
        /// Rewrites the short description of the plan matching both keys as type, " *", account
        /// number; type "card" with account "1234" gives "card *1234". An unknown method or plan
        /// changes nothing. The full shared list is returned either way.
        /// </summary>
        public List<MobilePaymentPlan> UpdatePaymentPlan(string token, string clientKey,
            string invoiceKey, string paymentMethodKey,
            CancellationToken cancellationToken)
        {
            var newMethod = DummyClientData.PaymentMethods.FirstOrDefault(x => x.PaymentMethodKey == paymentMethodKey);
            var plan = DummyClientData.PaymentPlans.FirstOrDefault(x => x.ClientKey == clientKey && x.OrderKey == invoiceKey);
            if (newMethod != null && plan != null)
            {
                plan.PaymentMethodShortDesc = newMethod.PaymentMethodType + " *" + newMethod.AccountNumber;
            }
            return DummyClientData.PaymentPlans;
        }

        public void DeletePaymentPlan(string token, string clientKey,
            string invoiceKey, CancellationToken cancellationToken)
        {
            // Removes every plan matching both keys; no match leaves the list unchanged.
            DummyClientData.PaymentPlans.RemoveAll(x => x.ClientKey == clientKey && x.OrderKey == invoiceKey);
        }

        /// <summary>
        /// Reports success with a fixed message for any input. No balance changes and the amount is
        /// not checked.
        /// </summary>
        public (StudentBalanceTransferResponse, StatusResponseV2) RequestStudentBalanceTransfer(string token,
            string clientKey,
            string sourceStudentKey, string destinationStudentKey, decimal amount, CancellationToken cancellationToken)
        {
            return (new StudentBalanceTransferResponse
            {
                DistrictMessage = "Your request will be processed in 1-2 weeks.",
                Result = StudentBalanceTransferResult.success
            }, null);
        }
    }
}
