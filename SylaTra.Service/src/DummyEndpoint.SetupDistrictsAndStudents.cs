/*
 * Fills the shared DummyClientData store with fixed sample districts, schools, students, autopay
 * subscriptions and autopay settings. Each setup method returns early when its collection is
 * already non-null, so repeated calls keep the first data set. SetupSchools reads Districts by
 * index to pair districts with schools, and SetupStudents reads Schools and DistrictsToSchools.
 * Districts must therefore be set up before schools, and schools before students. Students reach
 * schools through enrollments built from the schools, and autopay settings refer to students only
 * by matching ID strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SylaTra.Service.Interfaces;
using SylaTra.Service.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SylaTra.Service
{
    //This is a dummy endpoint class for generating dummy data and is meant to be temporary
    public partial class DummyEndpoint : IEndpoint
    {
        /// <summary>
        /// Builds two districts whose list positions matter: SetupSchools reads Districts[0] and
        /// Districts[1] by index, so removing or reordering entries breaks the school mapping. Only
        /// the first district sets the per-card-type flags, bank account flag, student ID request
        /// flag and feature flags; the second leaves them at their defaults and turns meal controls
        /// off.
        /// </summary>
        void SetupDistricts()
        {
            // Once Districts is non-null this method does nothing, so the data is built once and
            // kept; to rebuild it, the list has to be set back to null first.
            if (DummyClientData.Districts != null)
            {
                return;
            }
            // Flag values are strings, not booleans, so any reader has to compare against the text
            // "true". Only the first district receives this dictionary.
            Dictionary<string, string> flipperFlags = new Dictionary<string, string>
            {
                { "FF-Greenlight", "true" }
            };
            // The two districts get their payment models from GetPaymentModel with different
            // arguments, (25, 0.01, 100) and (10, 1, 150).
            DummyClientData.Districts = new List<MobileDistrict>
            {
                new MobileDistrict
                    {DistrictName = "Demo Mode District",
                    DistrictSID = "1234567",
                    ClientID =  "d_m_d",
                    IsCreditCardEnabled = true,
                    EnableMealControls = true,
                    MealControls = new MobileClientMealControls()
                         {MealControlDailyMax = 0,
                         MealControlDailyMin = 0,
                         MealControlWeeklyMax = 500.00m,
                         MealControlWeeklyMin = 0,
                         MealControlParentAccess = "edit",
                         MealOptionsEnabled = true
                     },
                     AddStudentPolicy = "default",
                     IsSMSEnabled = true,
                     PaymentModel = GetPaymentModel(25, 0.01m, 100m),
                     ShowStores = true,
                     ShowMealAccounts = true,
                     CanRequestStudentBalanceTransfer = true,
                     IsBankAccountEnabled = true,
                     IsAmericanExpressEnabled = true,
                     IsVisaEnabled = true,
                     IsMastercardEnabled = true,
                     IsDiscoverCardEnabled = true,
                     CanRequestStudentId = true,
                     FeatureFlags = flipperFlags
                },
                new MobileDistrict
                           {DistrictName = "M District",
                           DistrictSID = "1234568",
                       ClientID =  "m_d",
                       IsCreditCardEnabled = true,
                       EnableMealControls = false,
                       MealControls = new MobileClientMealControls()
                            {MealControlDailyMax = 0,
                            MealControlDailyMin = 0,
                            MealControlWeeklyMax = 500.00m,
                            MealControlWeeklyMin = 0,
                            MealControlParentAccess = "none"
                        },
                        AddStudentPolicy = "default",
                        IsSMSEnabled = true,
                        PaymentModel = GetPaymentModel(10, 1, 150),
                        ShowStores = true,
                        ShowMealAccounts = true,
                        CanRequestStudentBalanceTransfer = true
                   }
            };
        }

        /// <summary>
        /// Creates six schools and links them to districts. It needs Districts to hold at least two
        /// entries, because Districts[0] and Districts[1] are read by index; if SetupDistricts has
        /// not run, the indexing fails.
        /// </summary>
        void SetupSchools()
        {
            // The early return also skips rebuilding DistrictsToSchools, so the mapping stays as
            // it was when the schools were first created.
            if (DummyClientData.Schools != null)
            {
                return;
            }
            // School order is relied on twice: the district mapping below uses Schools[0] to
            // Schools[5], and SetupStudents turns each school into an enrollment at the same
            // index.
            DummyClientData.Schools = new List<MobileSchool>()
            {
                new MobileSchool()
                {
                    // Only the first school sets SchoolMenuLink; the others leave it unset.
                    SchoolSID = "12345",
                    SchoolName = "Demo School 1",
                    SchoolMenuLink = "https://test.www.schoolmeals.example/",                 
                },
                new MobileSchool()
                {
                    SchoolSID = "23456",
                    SchoolName = "Demo School 2",
                },
                new MobileSchool()
                {
                    SchoolSID = "12346",
                    SchoolName = "Middleton School",
                },
                new MobileSchool()
                {
                    SchoolSID = "12347",
                    SchoolName = "Maryland School",
                },
                new MobileSchool()
                {
                    SchoolSID = "12348",
                    SchoolName = "Michigan School",
                },
                new MobileSchool()
                {
                    SchoolSID = "12349",
                    SchoolName = "Stormtrooper School of Aiming",
                }
            };
            // A list of pairs is used instead of a dictionary because one district maps to several
            // schools, and a dictionary keyed by district SID would reject the repeated key. The
            // key is the district SID and the value is the school SID. District "1234567" gets
            // schools 0 and 1, and district "1234568" gets schools 2 to 5.
            DummyClientData.DistrictsToSchools = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(DummyClientData.Districts[0].DistrictSID, DummyClientData.Schools[0].SchoolSID),
                new KeyValuePair<string, string>(DummyClientData.Districts[0].DistrictSID, DummyClientData.Schools[1].SchoolSID),

                new KeyValuePair<string, string>(DummyClientData.Districts[1].DistrictSID, DummyClientData.Schools[2].SchoolSID),
                new KeyValuePair<string, string>(DummyClientData.Districts[1].DistrictSID, DummyClientData.Schools[3].SchoolSID),
                new KeyValuePair<string, string>(DummyClientData.Districts[1].DistrictSID, DummyClientData.Schools[4].SchoolSID),
                new KeyValuePair<string, string>(DummyClientData.Districts[1].DistrictSID, DummyClientData.Schools[5].SchoolSID)
            };
        }

        /// <summary>
        /// Adds six students, each enrolled in one school, with ClientKey set to the SID of the
        /// district that owns that school. It reads Schools and DistrictsToSchools, so SetupSchools
        /// must run first.
        /// </summary>
        void SetupStudents()
        {
            // Same run-once guard as the other setup methods: an existing Students list is kept
            // untouched.
            if (DummyClientData.Students != null)
            {
                return;
            }
            DummyClientData.Students = new List<MobileStudent>();
            // Enrollments are built in school order, so dummyEnrollments[i] corresponds to
            // Schools[i]; for example, dummyEnrollments[3] carries SchoolID "12347".
            List<MobileEnrollment> dummyEnrollments = new List<MobileEnrollment>();
            foreach (MobileSchool s in DummyClientData.Schools)
            {
                // ObjectHelpers.Cast turns the school into an enrollment; Active and SchoolID are
                // then set on the result.
                MobileEnrollment enrollment = ObjectHelpers.Cast<MobileEnrollment>(s);
                enrollment.Active = true;
                enrollment.SchoolID = s.SchoolSID;
                // Each enrollment object is added once here and later placed by reference into
                // students' lists. S1 and S2 share dummyEnrollments[0], and S4, S5 and S6 share
                // dummyEnrollments[3], so changing one student's enrollment also changes it for
                // the others.
                dummyEnrollments.Add(enrollment);
            }
            // ClientKey is found by looking for the pair whose value is school 0's SID "12345",
            // which gives district "1234567". If no pair matches, FirstOrDefault returns a default
            // pair whose Key is null. If DistrictsToSchools is null, the ?. operator makes the
            // whole expression null. Balance 5.40 is below LowBalanceThreshold 10. Only this
            // student sets BalanceLastUpdated.
            MobileStudent S1 = new MobileStudent
            {
                FirstName = "Timmy",
                LastName = "Williams",
                Balance = System.Convert.ToDecimal("5.40"),
                StudentSID = "10000",
                StudentID = "10000",
                HouseholdId = GenerateRandomString(8),
                CanBeFunded = true,
                PendingAmount = 0,
                BalanceLastUpdated = DateTime.Now,
                Enrollments = new List<MobileEnrollment> { dummyEnrollments[0] },
                LowBalanceThreshold = 10,
                SendLowBalanceNotification = true,
                DailySpendingLimitAmount = 0m,
                WeeklySpendingLimitAmount = 0m,
                InvoiceCount = 3,
                InvoiceBalance = 42.45m,
                LimitMealOptions = "mealsoralc",
                ClientKey = DummyClientData.DistrictsToSchools?.FirstOrDefault(s => s.Value == DummyClientData.Schools[0]?.SchoolSID).Key,
                Status = "active",
                MealPaymentsAcceptedPaymentMethods = new MobileAcceptedPaymentMethods
                {
                    IsAmexAccepted = true,
                    IsVisaAccepted = true,
                    IsECheckAccepted = true,
                    IsDiscoverAccepted = true,
                    IsMasterCardAccepted = true
                },
                IsGreenLightEnabled = false,
                GreenLightBalance = 0,
                AutopayEnabled = true
            };
            DummyClientData.Students.Add(S1);
            // Enrolled at the same school as S1, so ClientKey also resolves to "1234567". Unlike
            // S1, this student has a pending amount of 15 and daily and weekly spending limits of
            // 20 and 100, and sets no invoice count or balance.
            MobileStudent S2 = new MobileStudent
            {
                FirstName = "Shelly",
                LastName = "Williams",
                Balance = System.Convert.ToDecimal("10.40"),
                StudentSID = "10001",
                StudentID = "10001",
                HouseholdId = GenerateRandomString(8),
                CanBeFunded = true,
                PendingAmount = 15,
                Enrollments = new List<MobileEnrollment> { dummyEnrollments[0] },
                LowBalanceThreshold = 10,
                SendLowBalanceNotification = true,
                DailySpendingLimitAmount = 20m,
                WeeklySpendingLimitAmount = 100m,
                LimitMealOptions = "mealsoralc",
                ClientKey = DummyClientData.DistrictsToSchools?.FirstOrDefault(s => s.Value == DummyClientData.Schools[0]?.SchoolSID).Key,
                Status = "active",
                MealPaymentsAcceptedPaymentMethods = new MobileAcceptedPaymentMethods
                {
                    IsAmexAccepted = false,
                    IsVisaAccepted = true,
                    IsECheckAccepted = true,
                    IsDiscoverAccepted = false,
                    IsMasterCardAccepted = true
                },
                IsGreenLightEnabled = false,
                GreenLightBalance = 20,
                AutopayEnabled = true
            };
            DummyClientData.Students.Add(S2);
            // Enrolled at Schools[2] ("12346"), whose pair points to district "1234568".
            // CanBeFunded is false and LowBalanceThreshold is not set, so it keeps its default.
            MobileStudent S3 = new MobileStudent
            {
                FirstName = "Matthew",
                LastName = "Williams",
                Balance = System.Convert.ToDecimal("0.40"),
                StudentSID = "10002",
                StudentID = "10002",
                HouseholdId = GenerateRandomString(8),
                CanBeFunded = false,
                PendingAmount = System.Convert.ToDecimal("5.00"),
                Enrollments = new List<MobileEnrollment> { dummyEnrollments[2] },
                SendLowBalanceNotification = false,
                DailySpendingLimitAmount = 0,
                WeeklySpendingLimitAmount = 0,
                LimitMealOptions = "mealsonly",
                ClientKey = DummyClientData.DistrictsToSchools?.FirstOrDefault(s => s.Value == DummyClientData.Schools[2]?.SchoolSID).Key,
                Status = "active",
                InvoiceCount = 1,
                InvoiceBalance = 15.00m,
                MealPaymentsAcceptedPaymentMethods = new MobileAcceptedPaymentMethods
                {
                    IsAmexAccepted = false,
                    IsVisaAccepted = true,
                    IsECheckAccepted = true,
                    IsDiscoverAccepted = true,
                    IsMasterCardAccepted = false
                },
                IsGreenLightEnabled = false,
                GreenLightBalance = 0m,
                AutopayEnabled = false
            };
            DummyClientData.Students.Add(S3);
            // Carries a negative balance of -10.5. Its school Schools[3] ("12347") also maps to
            // district "1234568".
            MobileStudent S4 = new MobileStudent
            {
                FirstName = "John",
                LastName = "Williams",
                Balance = -10.5m,
                StudentSID = "10003",
                StudentID = "10003",
                HouseholdId = GenerateRandomString(8),
                CanBeFunded = true,
                PendingAmount = System.Convert.ToDecimal("5.00"),
                Enrollments = new List<MobileEnrollment> { dummyEnrollments[3] },
                SendLowBalanceNotification = false,
                DailySpendingLimitAmount = 0,
                WeeklySpendingLimitAmount = 0,
                LimitMealOptions = "mealsonly",
                ClientKey = DummyClientData.DistrictsToSchools?.FirstOrDefault(s => s.Value == DummyClientData.Schools[3]?.SchoolSID).Key,
                Status = "active",
                MealPaymentsAcceptedPaymentMethods = new MobileAcceptedPaymentMethods
                {
                    IsAmexAccepted = false,
                    IsVisaAccepted = true,
                    IsECheckAccepted = false,
                    IsDiscoverAccepted = true,
                    IsMasterCardAccepted = true
                },
                IsGreenLightEnabled = false,
                GreenLightBalance = 0m,
                AutopayEnabled = true
            };
            DummyClientData.Students.Add(S4);
            // SID "10005" is added before SID "10004" (S6), so list order does not follow SID
            // order; code that needs a particular student should look it up by SID, not by
            // position.
            MobileStudent S5 = new MobileStudent
            {
                FirstName = "Erik",
                LastName = "Williams",
                Balance = System.Convert.ToDecimal("10.40"),
                StudentSID = "10005",
                StudentID = "10005",
                HouseholdId = GenerateRandomString(8),
                CanBeFunded = true,
                PendingAmount = 15,
                Enrollments = new List<MobileEnrollment> { dummyEnrollments[3] },
                LowBalanceThreshold = 10,
                SendLowBalanceNotification = true,
                DailySpendingLimitAmount = 20m,
                WeeklySpendingLimitAmount = 100m,
                LimitMealOptions = "mealsoralc",
                ClientKey = DummyClientData.DistrictsToSchools?.FirstOrDefault(s => s.Value == DummyClientData.Schools[3]?.SchoolSID).Key,
                Status = "active",
                MealPaymentsAcceptedPaymentMethods = new MobileAcceptedPaymentMethods
                {
                    IsAmexAccepted = false,
                    IsVisaAccepted = true,
                    IsECheckAccepted = true,
                    IsDiscoverAccepted = false,
                    IsMasterCardAccepted = true
                },
                IsGreenLightEnabled = false,
                GreenLightBalance = 20,
                AutopayEnabled = true
            };
            DummyClientData.Students.Add(S5);
            // Same school and district as S4 and S5. Autopay is off and no low balance
            // notification is set.
            MobileStudent S6 = new MobileStudent
            {
                FirstName = "James",
                LastName = "Robert",
                Balance = System.Convert.ToDecimal("1.55"),
                StudentSID = "10004",
                StudentID = "10004",
                HouseholdId = GenerateRandomString(8),
                CanBeFunded = true,
                PendingAmount = System.Convert.ToDecimal("5.00"),
                Enrollments = new List<MobileEnrollment> { dummyEnrollments[3] },
                SendLowBalanceNotification = false,
                DailySpendingLimitAmount = 0,
                WeeklySpendingLimitAmount = 0,
                LimitMealOptions = "mealsonly",
                ClientKey = DummyClientData.DistrictsToSchools?.FirstOrDefault(s => s.Value == DummyClientData.Schools[3]?.SchoolSID).Key,
                Status = "active",
                MealPaymentsAcceptedPaymentMethods = new MobileAcceptedPaymentMethods
                {
                    IsAmexAccepted = false,
                    IsVisaAccepted = true,
                    IsECheckAccepted = false,
                    IsDiscoverAccepted = true,
                    IsMasterCardAccepted = true
                },
                IsGreenLightEnabled = false,
                GreenLightBalance = 0m,
                AutopayEnabled = false
            };
            DummyClientData.Students.Add(S6);
        }

        /// <summary>
        /// Creates two autopay subscriptions with no link to the other collections: student names
        /// are plain text, and dates are preformatted "MM/dd/yyyy" strings rather than DateTime
        /// values.
        /// </summary>
        void SetupAutoPaySubscription()
        {
            if (DummyClientData.AutopaySubscriptions != null) return;

            DummyClientData.AutopaySubscriptions = new List<MobileAutopaySubscription>
            {
                new MobileAutopaySubscription()
                {
                    // The keys "ZZ10000002" and "ZZ10000003" reappear as BillingAcctKey values in
                    // SetupAutoPay; that text match is the only connection between subscriptions
                    // and settings.
                    StudentName = "Jason Mathews",
                    Status = "enabled",
                    BillTo = "Visa *1111",
                    Terms = "Test AutoPay Terms",
                    SubscriptionName = "Subscription 1",
                    AutopaySubscriptionKey = "ZZ10000002",
                    MerchantName = "Merchant 1",
                    StartDate = "01/01/2020",
                    EndDate = "01/01/2025"
                },
                new MobileAutopaySubscription()
                {
                    StudentName = "John Williams",
                    Status = "enabled",
                    BillTo = "Visa *6896",
                    Terms = "Test Terms",
                    SubscriptionName = "Subscription 2",
                    AutopaySubscriptionKey = "ZZ10000003",
                    MerchantName = "Merchant 2",
                    StartDate = "01/01/2020",
                    EndDate = "01/01/2025"
                }
            };
        }
        /// <summary>
        /// Builds three autopay settings that point to students through StudentID and StudentSID
        /// strings equal to those created in SetupStudents; nothing here checks that those students
        /// exist. The list is filled locally and assigned at the end, so AutoPaySettings goes from
        /// null to the full list in one step.
        /// </summary>
        void SetupAutoPay()
        {
            if (DummyClientData.AutoPaySettings != null) return;

            List<MobileAutoPaySettings> APSettings = new List<MobileAutoPaySettings>();
            // Low-balance schedule with a threshold of 5. ScheduleLastDate is one month after the
            // current local time. In a custom format string, "/" is replaced by the current
            // culture's date separator, so the output may not contain slashes on every machine.
            APSettings.Add(new MobileAutoPaySettings()
            {
                Status = "enabled",
                ScheduleType = "lowBalance",
                ScheduleLowBalanceAmt = 5m,
                ScheduleLastDate = DateTime.Now.AddMonths(1).ToString("MM/dd/yyyy"),
                BillingAcctKey = "ZZ10000002",
                MobileAutoPayStudentSettingsList = new List<MobileAutoPayStudentSettingsList>
                {
                    new MobileAutoPayStudentSettingsList
                    {
                        // Covers students "10000" and "10001" with amounts 20 and 0; the zero
                        // amount keeps the second student in the setting with nothing to pay.
                        StudentID = "10000",
                        StudentSID = "10000",
                        PaymentAmount = 20m
                    },
                    new MobileAutoPayStudentSettingsList
                    {
                        StudentID = "10001",
                        StudentSID = "10001",
                        PaymentAmount = 0m
                    }
                }
        });

            // Recurring schedule every two weeks. It sets no BillingAcctKey and no schedule dates,
            // so those fields keep their defaults.
            APSettings.Add(new MobileAutoPaySettings()
            {
                Status = "enabled",
                ScheduleType = "recurring",
                ScheduleLowBalanceAmt = 0m,
                Frequency = "every2weeks",
                MobileAutoPayStudentSettingsList = new List<MobileAutoPayStudentSettingsList>
                {
                    new MobileAutoPayStudentSettingsList
                    {
                        // Refers to student "10002", who has CanBeFunded false in SetupStudents.
                        StudentID = "10002",
                        StudentSID = "10002",
                        PaymentAmount = 30m
                    }
                }
            });
            // Start and last dates are 8 and 7 days before the current local time, so this
            // low-balance schedule's window has already ended when the data is built. For example,
            // when built on the 20th of a month, the start is the 12th and the last date is the
            // 13th.
            APSettings.Add(new MobileAutoPaySettings()
            {
                Status = "enabled",
                ScheduleType = "lowBalance",
                ScheduleLowBalanceAmt = 5m,
                ScheduleStartDate = DateTime.Now.AddDays(-8).ToString("MM/dd/yyyy"),
                ScheduleLastDate = DateTime.Now.AddDays(-7).ToString("MM/dd/yyyy"),
                BillingAcctKey = "ZZ10000003",
                MobileAutoPayStudentSettingsList = new List<MobileAutoPayStudentSettingsList>
                {
                    new MobileAutoPayStudentSettingsList
                    {
                        // Student "10003" is the one with the negative balance of -10.5, and
                        // BillingAcctKey matches the second subscription's key.
                        StudentID = "10003",
                        StudentSID = "10003",
                        PaymentAmount = 20m
                    }

                }              
            });

            // Published only after all three entries exist, which keeps the null check at the top
            // of the method working as the run-once guard.
            DummyClientData.AutoPaySettings = APSettings;
        }
    }
}
