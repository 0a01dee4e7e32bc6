/*
 * Answers the IEndpoint calls from in-memory data held in DummyClientData and DummyUserManager
 * rather than from a remote service. The constructor fills that data through its Setup calls.
 * Login and token calls then resolve users through DummyUserManager. Some calls change the same
 * shared lists: funding, payment methods, notification settings, password resets and parent
 * registration. Later calls see those changes until the data is rebuilt. Some methods run their
 * work inside SimulateEndpoint, while others return fixed objects directly and ignore most of
 * their arguments.
 */
using SylaTra.Service.Enums;
using SylaTra.Service.Interfaces;
using SylaTra.Service.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

namespace SylaTra.Service
{
    public partial class DummyEndpoint : IEndpoint
    {
        private readonly Random _random = new Random();
        /// <summary>
        /// Eight-character key made once in the constructor and kept unchanged for the life of the
        /// instance.
        /// </summary>
        private readonly string _basketKey;
        /// <summary>
        /// When this holds an ID other than "0", the next student query by the "nostudent" login
        /// rebuilds the student list and narrows it to that student, then sets this back to "0".
        /// </summary>
        public string studentID;
        /// <summary>
        /// Once true, later student queries by the "nostudent" login no longer reset its list to
        /// empty; Logout sets it back to false.
        /// </summary>
        public bool isStudentAdded;

        /// <summary>
        /// Each Setup call fills shared data in DummyClientData or DummyUserManager before any
        /// endpoint method reads it, so a new instance runs all of them again.
        /// </summary>
        public DummyEndpoint()
        {
            SetupDistricts();
            SetupSchools();
            SetupStudents();
            SetupPaymentMethods();
            SetupInvoices();
            SetupPaymentPlans();
            SetupAutoPaySubscription();
            SetupStockOptions();
            SetupProductGroups();
            SetupProducts();
            SetupWebForms(true);
            SetupWebFormAttachments();
            SetupDepartments();
            SetupQuickLinks();
            SetupGreenlightCards();
            SetupGreenlightStudentTransactions();
            SetupGreenLightAccount();
            SetupAutoPay();
            SetupFamilyPassRegistrations();
            // Any value below 1 is set to 0, so -3 becomes 0 and 0 stays 0; values of 1 or more
            // are left as they are.
            if (DummyClientData.NumCallsUntilTimeout < 1)
            {
                DummyClientData.NumCallsUntilTimeout = 0;
            }

            _basketKey = GenerateRandomString(8);
        }

        /// <summary>
        /// Checks the credentials through DummyUserManager; persistSession, appVersion and
        /// deviceDescription are not read.
        /// </summary>
        public LoginResponse Login(string Username, string Password, bool persistSession, string appVersion, string deviceDescription, CancellationToken cancellationToken)
        {
            return SimulateEndpoint(() =>
            {
                // Every login is paired with the first district in the setup data, whatever the
                // user.
                return DummyUserManager.Instance.AuthenticateUser(Username, Password, DummyClientData.Districts[0]);
            });
        }

        /// <summary>
        /// Reports success with a fixed request ID; no code is sent and none of the arguments are
        /// read.
        /// </summary>
        public MfaResponse SendMfaCode(string token, string type, string deviceDescription, CancellationToken cancellationToken)
        {
            return new MfaResponse { Result = "success", RequestId = "success" };
        }

        /// <summary>
        /// The request ID, code and rememberMe flag are not read: the user is found by token alone,
        /// so any code passes for a token the manager knows.
        /// </summary>
        public LoginResponse VerifyMfaCode(string token, string requestId, string mfaCode, bool rememberMe, CancellationToken cancellationToken = default)
        {
            return DummyUserManager.Instance.GetUserByToken(token);
        }

        /// <summary>
        /// Clears every authenticated user in the manager, not just the holder of this token, and
        /// resets isStudentAdded so the "nostudent" login starts empty again.
        /// </summary>
        public void Logout(string token, CancellationToken cancellationToken)
        {
            isStudentAdded = false;
            DummyUserManager.Instance.ClearAuthenticatedUsers();
        }

        /// <summary>
        /// Live chat and MFA flags come back false and every other key, named or not, comes back
        /// true; token, clientKey and invalidateCache are not read.
        /// </summary>
        public bool GetFeatureFlag(string key, string token, string clientKey, bool invalidateCache = false, CancellationToken cancellationToken = default)
        {
            return SimulateEndpoint(() =>
            {
                switch (key)
                {
                    case "SF-LIVECHAT-ENABLED":
                    case "MFAEnabled":
                        return false;
                    default:
                        return true;
                    case "FF-FamilyPass":
                        return true;
                }
            });
        }

        /// <summary>
        /// Each listed key maps to a fixed string: two ad image links, an app link, "enabled" or
        /// "release". The SSO invoicing key returns an empty string, and any unlisted key returns
        /// "unverified".
        /// </summary>
        public string GetFeatureFlagValue(string key, string token, string clientKey, bool invalidateCache = false, CancellationToken cancellationToken = default)
        {
            return SimulateEndpoint(() =>
            {
                switch (key)
                {
                    case "FF-Greenlight":
                        return "enabled";
                    case "FF-FamilyPass":
                        return "release";
                    case "GreenlightAdImageLarge":
                        return "https://no-cache.hubspot.com/cta/default/434266/a49b800d-5095-4224-b214-76b1db496bc3.png";
                    case "GreenlightAdImageSmall":
                        return "https://no-cache.hubspot.com/cta/default/434266/7b97bb40-d92c-4937-b033-887deb87b7de.png";
                    case "GreenlightAppURL":
                        return "https://greenlight.onelink.me/RgU5/50975e5f";
                    case "FF-SSO-URI-SELROZOInvoicing":
                        return string.Empty;
                    case "FF-MSBP-DisplayStore":
                        return "release";
                    default:
                        return "unverified";
                }
            });
        }

        public LoginResponse TokenAuth(string token, string appVersion, string deviceDescription, CancellationToken cancellationToken)
        {
            return DummyUserManager.Instance.GetUserByToken(token);
        }

        /// <summary>
        /// The token is validated before the profile is read. The login ID then selects changes to
        /// the shared student list, and those changes persist for later calls from any login.
        /// </summary>
        public List<MobileStudent> GetStudentsForParent(string token, CancellationToken cancellationToken)
        {
            return SimulateEndpoint(() =>
            {
                validateToken(token);
                var user = DummyUserManager.Instance.GetParentProfile(token);

                // Autopay is switched off on every shared student, not only this parent's, and
                // stays off until the student list is rebuilt.
                if (user.UserLoginID.Equals("noautopay"))
                {
                    DummyClientData.Students.ForEach(x => x.AutopayEnabled = false);
                }

                if (user.UserLoginID.Equals("nostudent"))
                {
                    if (studentID != "0")
                    {
                        // The list is rebuilt from setup data and then cut to the students whose
                        // StudentID equals the stored ID. Storing "0" afterwards makes the next
                        // call skip this rebuild.
                        DummyClientData.Students = null;
                        SetupStudents();
                        DummyClientData.Students = DummyClientData.Students.Where(x => x.StudentID == studentID).ToList();
                        studentID = "0";
                    }
                    else if (!isStudentAdded)
                    {
                        // With no stored ID and no student added, this login sees an empty list.
                        DummyClientData.Students = new List<MobileStudent>();
                    }
                }

                // A login such as "fp1" sees only the first student; an empty list stays empty.
                if (user.UserLoginID.StartsWith("fp"))
                {
                    return DummyClientData.Students.Take(1).ToList();
                }

                // The shared list itself is returned, so callers hold the same objects that later
                // calls read and change.
                return DummyClientData.Students;
            });
            
        }

        /// <summary>
        /// Always reports success; no PIN is sent and the arguments are not read.
        /// </summary>
        public StatusResponse RequestForPasswordResetPIN(string method, string contact, string deviceId, CancellationToken cancellationToken)
        {
            return new StatusResponse { Status = "success" };
        }

        /// <summary>
        /// The PIN "000000" yields null. Any other PIN yields a fixed login and two question keys,
        /// and both keys appear in GetSecurityQuestionList.
        /// </summary>
        public ValidatePasswordResetPINResponse ValidatePasswordResetPIN(string resetPIN, string deviceId, CancellationToken cancellationToken)
        {
            if (resetPIN.Equals("000000"))
            {
                return null;
            }
            return new ValidatePasswordResetPINResponse
            {
                UserLoginID = "demo.parent@mail.example",
                SecurityQuestion = "highschoolcity",
                SecurityQuestion2 = "last4digitsofsocialsecurity"
            };
        }

        /// <summary>
        /// Always validates and hands out the reset key "Hah", the only key ResetPassword accepts.
        /// </summary>
        public MobileSecurityQuestionValidation CreatePasswordResetKey(string username, string deviceId, CancellationToken cancellationToken)
        {
            return new MobileSecurityQuestionValidation { Validated = ValidationResultType.Successful, PasswordResetKey = "Hah" };
        }

        /// <summary>
        /// Rules are checked in order and the first failure wins, giving (null, error); a pass
        /// gives (success, null). Lengths 8 to 128 are allowed. "short" fails with
        /// LENGTH_TOO_SHORT. "BlackListed" fails as BLACKLISTED because the comparison is
        /// lower-case. Username "bob" with "mybobpassword" fails with CONTAINS_USERNAME, a
        /// case-sensitive match.
        /// </summary>
        public (StatusResponseV2 status, StatusResponseV2 passwordValidation) ValidatePassword(string username, string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return (null, new StatusResponseV2 { Result = "failed", Errors = { "MISSING" } });
            }

            if (password.Length < 8)
            {
                return (null, new StatusResponseV2 { Result = "failed", Errors = { "LENGTH_TOO_SHORT" } });
            }

            if (password.Length > 128)
            {
                return (null, new StatusResponseV2 { Result = "failed", Errors = { "LENGTH_TOO_LONG" } });
            }

            if (password.ToLower() == "blacklisted")
            {
                return (null, new StatusResponseV2 { Result = "failed", Errors = { "BLACKLISTED" } });
            }

            if (password.Contains(username))
            {
                return (null, new StatusResponseV2 { Result = "failed", Errors = { "CONTAINS_USERNAME" } });
            }

            return (new StatusResponseV2 { Result = "success" }, null);
        }

        /// <summary>
        /// The key must equal the one from CreatePasswordResetKey, and "blacklisted" in any case is
        /// refused. An unknown username still gets success, but no password is stored for it.
        /// </summary>
        public StatusResponse ResetPassword(string passwordResetKey, string newPassword, string username, string deviceId, CancellationToken cancellationToken)
        {
            if (passwordResetKey == "Hah")
            {
                if (newPassword.ToLower() == "blacklisted")
                {
                    return new StatusResponse { Status = "failed" };
                }
                // A known user signs in with the new password from now on.
                if (DummyUserManager.Instance.Users.ContainsKey(username.ToLower()))
                    DummyUserManager.Instance.Users[username.ToLower()] = newPassword;
                return new StatusResponse { Status = "success" };
            }

            return new StatusResponse { Status = "failed" };
        }

        /// <summary>
        /// Builds ten fixed transactions and keeps those whose StudentSID equals studentKey:
        /// "10000" gets eight, "10002" gets two, and any other key gets none. clientKey and token
        /// are not read.
        /// </summary>
        public List<MobileStudentTransaction> GetMealHistoryForParent(string clientKey, string studentKey, string token, CancellationToken cancellationToken)
        {
            var transactions = new List<MobileStudentTransaction>();

            MobileStudentTransaction transaction = new MobileStudentTransaction();
            // Convert.ToDateTime parses with the current culture, so which day and month
            // "03/07/13" yields depends on it; "O" then writes the round-trip ISO form.
            transaction.TransactionDate = Convert.ToDateTime("03/07/13 12:05").ToString("O");
            transaction.MealSession = "Deposit";
            transaction.TotalTransactionAmount = Convert.ToDecimal("10");
            transaction.StudentSID = "10000";
            transactions.Add(transaction);

            transaction = new MobileStudentTransaction();
            transaction.TransactionDate = Convert.ToDateTime("03/06/13 12:15").ToString("O");
            transaction.ItemDescription = "Salad, Milk, Fruit Cup";
            transaction.MealSession = "Lunch";
            transaction.TotalTransactionAmount = Convert.ToDecimal("-2.25");
            transaction.StudentSID = "10000";
            transactions.Add(transaction);

            transaction = new MobileStudentTransaction();
            transaction.TransactionDate = Convert.ToDateTime("03/06/13 08:50").ToString("O");
            transaction.MealSession = "Deposit";
            transaction.TotalTransactionAmount = Convert.ToDecimal("15.00");
            transaction.StudentSID = "10000";
            transactions.Add(transaction);

            transaction = new MobileStudentTransaction();
            transaction.TransactionDate = Convert.ToDateTime("03/06/13 08:50").ToString("O");
            transaction.ItemDescription = "Cereal, Milk";
            transaction.MealSession = "Breakfast";
            transaction.TotalTransactionAmount = Convert.ToDecimal("-1.00");
            transaction.StudentSID = "10000";
            transactions.Add(transaction);

            transaction = new MobileStudentTransaction();
            transaction.TransactionDate = Convert.ToDateTime("03/06/13 08:50").ToString("O");
            transaction.MealSession = "Deposit";
            transaction.TotalTransactionAmount = Convert.ToDecimal("25.00");
            transaction.StudentSID = "10000";
            transactions.Add(transaction);

            transaction = new MobileStudentTransaction();
            transaction.TransactionDate = Convert.ToDateTime("03/06/13 08:50").ToString("O");
            transaction.MealSession = "Deposit";
            transaction.TotalTransactionAmount = Convert.ToDecimal("20.00");
            transaction.StudentSID = "10000";
            transactions.Add(transaction);

            transaction = new MobileStudentTransaction();
            transaction.TransactionDate = Convert.ToDateTime("03/06/13 08:50").ToString("O");
            transaction.ItemDescription = "Cereal, Milk";
            transaction.MealSession = "Breakfast";
            transaction.TotalTransactionAmount = Convert.ToDecimal("-1.00");
            transaction.StudentSID = "10000";
            transactions.Add(transaction);

            transaction = new MobileStudentTransaction();
            transaction.TransactionDate = Convert.ToDateTime("03/06/13 08:50").ToString("O");
            transaction.MealSession = "Deposit";
            transaction.TotalTransactionAmount = Convert.ToDecimal("10.00");
            transaction.StudentSID = "10000";
            transactions.Add(transaction);

            transaction = new MobileStudentTransaction();
            transaction.TransactionDate = Convert.ToDateTime("03/06/13 12:15").ToString("O");
            transaction.ItemDescription = "Hamburger, Soft Drink, Cookie skjdf lskd kd kd k fjf ksj dkf skf alsl dkf alsd jks dfk skdfj sl ls k dk fjd kfjs lkdf j";
            transaction.MealSession = "Lunch";
            transaction.TotalTransactionAmount = Convert.ToDecimal("-2.25");
            transaction.StudentSID = "10002";
            transactions.Add(transaction);

            transaction = new MobileStudentTransaction();
            transaction.TransactionDate = Convert.ToDateTime("03/07/13 12:05").ToString("O");
            transaction.ItemDescription = "2 Cookie, Orange Juice";
            transaction.MealSession = "Lunch";
            transaction.TotalTransactionAmount = Convert.ToDecimal("-2.25");
            transaction.StudentSID = "10002";
            transactions.Add(transaction);

            return transactions.Where(m => m.StudentSID == studentKey).ToList();
        }

        /// <summary>
        /// Preset amounts are 25, 50, 75, 100 and 125, with custom amounts from 1 to 100; token is
        /// not read.
        /// </summary>
        public MobilePaymentModel GetPaymentModelByParent(string token, CancellationToken cancellationToken)
        {
            List<decimal> amts = new List<decimal>();
            for (int i = 0; i < 5; i++)
            {
                amts.Add( Convert.ToDecimal(((i + 1) * 25).ToString()));
            }

            return new MobilePaymentModel
            {
                Amounts = amts,
                AllowCustomAmount = true,
                MinAmount = Convert.ToDecimal("1"),
                MaxAmount = Convert.ToDecimal("100")
            };
        }

        /// <summary>
        /// Five presets are multiples of increments: the default 25 gives 25 to 125, and 10 gives
        /// 10, 20, 30, 40, 50. Custom amounts run from min to max.
        /// </summary>
        private MobilePaymentModel GetPaymentModel(int increments = 25, decimal min = 0.01m, decimal max = 100.00m)
        {
            List<decimal> amts = new List<decimal>();
            for (int i = 0; i < 5; i++)
            {
                amts.Add(Convert.ToDecimal(((i + 1) * increments).ToString()));
            }

            return new MobilePaymentModel
            {
                Amounts = amts,
                AllowCustomAmount = true,
                MinAmount = min,
                MaxAmount = max
            };
        }

        /// <summary>
        /// Charges 2.00 per distinct ClientKey. For example, client A with items 10 and 15 and
        /// client B with 20 give a fee of 4.00 and a total of 10 + 15 + 2 + 20 + 2 = 49.00. Empty
        /// input gives zeros, and paymentMethodKey is not read.
        /// </summary>
        public (MobileFundingSummary, ErrorResponseMessage) GetFundingSummary(IEnumerable<FundingItem> items, string paymentMethodKey, string token, CancellationToken cancellationToken)
        {
            decimal total = 0.0M;
            decimal serviceFee = 0.0M;
            foreach (var g in items.GroupBy(i => i.Student.ClientKey))
            {
                serviceFee += 2.00M;
                total += g.Sum(i => i.Amount) + 2.00M;
            }
            return (new MobileFundingSummary
            {
                ServiceFee = serviceFee,
                Total = total
            }, null);
        }

        /// <summary>
        /// Items are grouped by ClientKey, and each group gets one response item whose order ID is
        /// a seven-digit number. The district name is found by matching DistrictSID to the group's
        /// client key.
        /// </summary>
        public (PaymentResponse, ErrorResponseMessage) FundStudents(IEnumerable<FundingItem> items, string paymentMethodSID, string token, string cardVerificationCode, CancellationToken cancellationToken)
        {
            var groups = items.GroupBy(i => i.Student.ClientKey);
            PaymentResponse response = new PaymentResponse();
            foreach (var item in groups)
            {
                string businessAs = DummyClientData.Districts.FirstOrDefault(s => s.DistrictSID == item.Key).DistrictName;
                Random random = new Random();

                // Only the group's first item is checked. An amount of exactly 99.99 declines the
                // whole group with zero fee and total, and no payment or balance is recorded.
                if (item.FirstOrDefault().Amount == 99.99M)
                {
                    response.Items.Add(new MobilePaymentResponseItem
                    {
                        OrderID = random.Next(1000000, 9999999).ToString(),
                        ClientKey = item.Key,
                        StudentKeys = item.Select(s => s.Student.StudentSID),
                        DoingBusinessAs = businessAs,
                        Result = "transactiondeclined",
                        ProgramFee = 0.00M,
                        Total = 0.00M
                    });
                }
                else
                {
                    // A successful group charges the same 2.00 fee as GetFundingSummary, so both
                    // report matching totals for the same items.
                    response.Items.Add(new MobilePaymentResponseItem
                    {
                        OrderID = random.Next(1000000, 9999999).ToString(),
                        ClientKey = item.Key,
                        StudentKeys = item.Select(s => s.Student.StudentSID),
                        DoingBusinessAs = businessAs,
                        Result = "success",
                        ProgramFee = 2.00M,
                        Total = item.Sum(i => i.Amount) + 2.00M
                    });
                    // Reads Last() and so must follow the Add above. It passes the new order ID,
                    // client key, fee and each student's amount to KeepPayment.
                    KeepPayment(response.Items.Last().OrderID, item.Key, 2.00M, item.Select(i => (i.Student.StudentSID, i.Amount)));
                    foreach (var funded in item)
                    {
                        // Sets each funded student's LastFundedAmount on the shared list; a
                        // student who appears twice in a group ends with the later amount.
                        DummyClientData.Students.FirstOrDefault(s => s.StudentSID == funded.Student.StudentSID).LastFundedAmount = funded.Amount;
                    }
                }

            }

            // The error part is always null, even when groups were declined.
            return (response, null);
        }

        /// <summary>
        /// Returns a fixed registration string; the inputs are not read.
        /// </summary>
        public string RegisterForPushNotifications(string registrationId, string deviceId, string deviceType, string token, CancellationToken cancellationToken)
        {
            return "12345567";
        }

        /// <summary>
        /// Returns the same fixed string as registration; the inputs are not read.
        /// </summary>
        public string UnregisterForPushNotifications(string registrationId, string token, CancellationToken cancellationToken)
        {
            return "12345567";
        }

        /// <summary>
        /// The student is matched by StudentKey against StudentSID. An unknown key changes nothing
        /// and raises no error, and clientKey is not read.
        /// </summary>
        public void UpdateNotificationSettingsAndMealControls(string clientKey, MobileNotificationSettingsAndMealControls values, string token, CancellationToken cancellationToken)
        {
            var student = DummyClientData.Students.FirstOrDefault(s => s.StudentSID == values.StudentKey);

            if (student != null)
            {
                student.LowBalanceThreshold = values.LowBalanceThreshold;
                student.SendLowBalanceNotification = values.EmailLowBalance;
                student.DailySpendingLimitAmount = values.DailySpendingLimitAmt;
                student.WeeklySpendingLimitAmount = values.WeeklySpendingLimitAmt;
                student.LimitMealOptions = values.LimitMealOptions;
            }
        }

        /// <summary>
        /// Returns the whole shared list whatever the client or cart keys; it is the same list that
        /// AddPaymentMethod and DeletePaymentMethod change.
        /// </summary>
        public IEnumerable<MobilePaymentMethod> GetPaymentMethods(string token, string clientKey, IEnumerable<string> cartItemKeys, CancellationToken cancellationToken)
        {
            return DummyClientData.PaymentMethods;
        }

        /// <summary>
        /// Draws six-digit keys from 100000 to 999998 (Random.Next excludes its upper bound) until
        /// one is unused. The caller's own object is then stored and returned.
        /// </summary>
        public MobilePaymentMethod AddPaymentMethod(MobilePaymentMethod paymentMethod, string token, CancellationToken cancellationToken)
        {
            Random random = new Random();
            string key = string.Empty;
            do
            {
                key = random.Next(100000, 999999).ToString();
            } while (DummyClientData.PaymentMethods.Any(p => p.PaymentMethodKey == key));

            paymentMethod.PaymentMethodKey = key;

            // Keeps only the last four characters, so "123456789" becomes "6789"; four or fewer
            // are kept as they are.
            if (paymentMethod.AccountNumber.Length > 4)
            {
                paymentMethod.AccountNumber = paymentMethod.AccountNumber.Substring(paymentMethod.AccountNumber.Length - 4, 4);
            }

            DummyClientData.PaymentMethods.Add(paymentMethod);

            return paymentMethod;
        }

        /// <summary>
        /// Only the name, address and expiry are copied onto the stored method; any other field is
        /// left as it was. Returns false when no method has the key.
        /// </summary>
        public bool UpdatePaymentMethod(MobilePaymentMethod paymentMethod, string token, CancellationToken cancellationToken)
        {
            var method = DummyClientData.PaymentMethods.Find(b => b.PaymentMethodKey == paymentMethod.PaymentMethodKey);

            if (method == null)
            {
                return false;
            }

            method.NameOnAccount = paymentMethod.NameOnAccount;
            method.StreetLine1 = paymentMethod.StreetLine1;
            method.StreetLine2 = paymentMethod.StreetLine2;
            method.City = paymentMethod.City;
            method.Region = paymentMethod.Region;
            method.Zip = paymentMethod.Zip;
            method.CardExpirationDate = paymentMethod.CardExpirationDate;

            return true;
        }

        /// <summary>
        /// Removes every method with the key and reports success even when none matched.
        /// </summary>
        public (bool Suceeded, StatusResponseV3 DeleteError) DeletePaymentMethod(string paymentMethodKey, string token, CancellationToken cancellationToken)
        {
            DummyClientData.PaymentMethods.RemoveAll(b => b.PaymentMethodKey == paymentMethodKey);
            return (true, null);
        }
        /// <summary>
        /// Nine fixed regions keyed as "code.country", mixing Canadian and US entries.
        /// </summary>
        public Dictionary<string, string> GetRegions(CancellationToken cancellationToken)
        {
            return new Dictionary<string, string>
            {
                { "AB.CA", "Alberta" },
                { "AL.US", "Alabama" },
                { "ON.CA", "Ontario" },
                { "AZ.US", "Arizona" },
                { "AK.US", "Alaska" },
                { "AR.US", "Arkansas" },
                { "CA.US", "California" },
                { "CO.US", "Colorado" },
                { "CT.US", "Connecticut" }
            };
        }

        /// <summary>
        /// Only this one address counts as taken; parents added through AddParent are not checked
        /// here.
        /// </summary>
        public CheckEmailResponse CheckEmailAvailability(string emailAddress, CancellationToken cancellationToken)
        {
            if (emailAddress == "demo.parent@mail.example")
            {
                return new CheckEmailResponse { Status = "assigned" };
            }
            return new CheckEmailResponse { Status = "available"};
        }

        /// <summary>
        /// The keys are the values stored in a profile's SecurityQuestion fields, such as the two
        /// that ValidatePasswordResetPIN returns.
        /// </summary>
        public GetSecurityQuestionListResponse GetSecurityQuestionList(CancellationToken cancellationToken)
        {
            return new GetSecurityQuestionListResponse
            {
                { "highschoolcity","In what city did you attend high school?" },
                { "last4digitsofsocialsecurity","What are the last 4 digits of your social security number?" },
                { "dreamvacationcountry","What is the country of your ultimate dream vacation?" },
                { "oldestnephew","What is the first name of your oldest nephew?" },
                { "oldestniece","What is the first name of your oldest niece?" },
                { "favoriteteacher","What is the last name of your favorite grade school teacher?" },
                { "firstcarmake","What is the make of your first car?" },
                { "youngestchildmiddlename","What is the middle name of your youngest child?" },
                { "favoriterestaurant","What is the name of your favorite restaurant?" },
                { "firstpetname","What is the name of your first pet?" },
                { "cityofbirth","What is your city of birth?" },
                { "fathersmiddlename","What is your father's middle name?" },
                { "favoritecolor","What is your favorite color?" },
                { "favoritefood","What is your favorite food?" },
                { "favoritepasttime","What is your favorite pasttime?" },
                { "grandmothersmaidenname","What is your maternal grandmother's maiden name?" },
                { "mothersmaidenname","What is your mother's maiden name?" },
                { "mothersmiddlename","What is your mother's middle name?" },
                { "siblingmiddlename","What is your oldest sibling's middle name?" },
                { "petsname","What is your pet's name?" },
                { "firstcarcolor","What was the color of your first car?" },
                { "childhoodnickname","What was your childhood nickname?" },
                { "graduatehighschool","What year did you graduate from high school?" }
            };
        }

        public AddParentResponse AddParent(MobileParentRegistration mobileParentRegistration, CancellationToken cancellationToken)
        {
            // The login is kept lower-cased, as sign-in looks it up.
            string login = mobileParentRegistration.UserLoginID.ToLower();
            // The status stays "registered" unless the login is already taken.
            AddParentResponse response = new AddParentResponse
            {
                Status = "registered"
            };

            if (DummyUserManager.Instance.ParentProfiles.ContainsKey(login) || DummyUserManager.Instance.Users.ContainsKey(login))
            {
                response.Status = "assigned";
                return response;
            }

            // The profile keeps UserLoginID and EmailAddress in the case the caller sent, while
            // its dictionary key is lower-cased.
            if (!DummyUserManager.Instance.ParentProfiles.ContainsKey(login))
            {
                // Both dictionaries are keyed by the login, which doubles as the email address.
                DummyUserManager.Instance.ParentProfiles.Add(login, new MobileParentProfileResponse
                {
                    FirstName = mobileParentRegistration.FirstName,
                    LastName = mobileParentRegistration.LastName,
                    UserLoginID = mobileParentRegistration.UserLoginID,
                    SecurityQuestion = mobileParentRegistration.SecurityQuestion,
                    SecurityAnswer = mobileParentRegistration.SecurityAnswer,
                    SecurityQuestion2 = mobileParentRegistration.SecurityQuestion2,
                    SecurityAnswer2 = mobileParentRegistration.SecurityAnswer2,
                    HasSecurityAnswerOne = !string.IsNullOrEmpty(mobileParentRegistration.SecurityAnswer),
                    HasSecurityAnswerTwo = !string.IsNullOrEmpty(mobileParentRegistration.SecurityAnswer2),
                    EmailAddress = mobileParentRegistration.UserLoginID,
                    UserPrefEmailNews = mobileParentRegistration.UserPrefEmailNews
                });
            }

            if (!DummyUserManager.Instance.Users.ContainsKey(login))
            {
                // The password is stored as given, under the lower-cased login, so ResetPassword
                // can later replace it.
                DummyUserManager.Instance.Users.Add(login, mobileParentRegistration.Password);
            }

            return response;
        }
    }
}
