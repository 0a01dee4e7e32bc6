using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CALNOREN.JsonService.Client;
using SylaTra.Service.Interfaces;
using SylaTra.Service.Models;

namespace SylaTra.Service
{
    /// <summary>
    /// The demo data setups the constructor calls that are not in the other parts, the random
    /// helpers, and the IEndpoint members the other parts do not implement.
    /// </summary>
    public partial class DummyEndpoint : IEndpoint
    {
        /// <summary>
        /// Built once. "ZZ10000044" is the card that ProcessBasket declines, and "nostudent"
        /// keeps only the first two methods.
        /// </summary>
        void SetupPaymentMethods()
        {
            if (DummyClientData.PaymentMethods != null) return;

            DummyClientData.PaymentMethods = new List<MobilePaymentMethod>
            {
                new MobilePaymentMethod { PaymentMethodKey = "ZZ10000041", PaymentMethodType = "visa", AccountNumber = "1111", NameOnAccount = "Demo Account", StreetLine1 = "100 Main Street", City = "Phoenix", Region = "AZ.US", Zip = "85001", CardExpirationDate = "12/2030" },
                new MobilePaymentMethod { PaymentMethodKey = "ZZ10000042", PaymentMethodType = "echeck", AccountNumber = "6789", NameOnAccount = "Demo Account", StreetLine1 = "100 Main Street", City = "Phoenix", Region = "AZ.US", Zip = "85001" },
                new MobilePaymentMethod { PaymentMethodKey = "ZZ10000043", PaymentMethodType = "mastercard", AccountNumber = "4444", NameOnAccount = "Demo Account", StreetLine1 = "100 Main Street", City = "Phoenix", Region = "AZ.US", Zip = "85001", CardExpirationDate = "06/2029" },
                new MobilePaymentMethod { PaymentMethodKey = "ZZ10000044", PaymentMethodType = "visa", AccountNumber = "0002", NameOnAccount = "Demo Account", StreetLine1 = "100 Main Street", City = "Phoenix", Region = "AZ.US", Zip = "85001", CardExpirationDate = "12/2030" }
            };
        }

        /// <summary>
        /// Must run after SetupDistricts. The first three invoices are Timmy's (42.45 in all, as
        /// his InvoiceBalance says) and the last is Matthew's in the second district. The first is
        /// paid by "Subscription 1", the third can be paid in two installments of 5.00 and the
        /// last can be put on autopay.
        /// </summary>
        void SetupInvoices()
        {
            if (DummyClientData.Invoices != null) return;

            DummyClientData.Invoices = new List<MobileInvoice>
            {
                new MobileInvoice
                {
                    InvoiceKey = "ZZ30000001",
                    InvoiceID = "INV-1001",
                    ClientKey = DummyClientData.Districts[0].DistrictSID,
                    AutopaySubscriptionKey = "ZZ10000002",
                    DeveloperSubscriptionKey = "DS10000002",
                    CanSelectPaymentOptions = true,
                    Items = new List<MobileInvoiceItem> { new MobileInvoiceItem { StudentName = "Timmy Williams", InvoiceItemTotalPayments = 20.00m } }
                },
                new MobileInvoice
                {
                    InvoiceKey = "ZZ30000002",
                    InvoiceID = "INV-1002",
                    ClientKey = DummyClientData.Districts[0].DistrictSID,
                    Items = new List<MobileInvoiceItem> { new MobileInvoiceItem { StudentName = "Timmy Williams", InvoiceItemTotalPayments = 12.45m } }
                },
                new MobileInvoice
                {
                    InvoiceKey = "ZZ30000003",
                    InvoiceID = "INV-1003",
                    ClientKey = DummyClientData.Districts[0].DistrictSID,
                    CanSetupAutoPay = true,
                    CanSelectPaymentOptions = true,
                    PaymentSchedule = new MobileScheduleDesc { ScheduleKey = "ZZ40000001" },
                    PaymentScheduleDetails = new MobilePaymentScheduleDetails { NextDueDate = DateTime.Today.AddMonths(1), NextDueAmount = 5.00m },
                    Items = new List<MobileInvoiceItem> { new MobileInvoiceItem { StudentName = "Timmy Williams", InvoiceItemTotalPayments = 10.00m } }
                },
                new MobileInvoice
                {
                    InvoiceKey = "ZZ30000004",
                    InvoiceID = "INV-2001",
                    ClientKey = DummyClientData.Districts[1].DistrictSID,
                    DeveloperSubscriptionKey = "DS10000004",
                    CanSelectPaymentOptions = true,
                    Items = new List<MobileInvoiceItem> { new MobileInvoiceItem { StudentName = "Matthew Williams", InvoiceItemTotalPayments = 15.00m } }
                }
            };
        }

        /// <summary>
        /// One installment plan, on invoice "ZZ30000002".
        /// </summary>
        void SetupPaymentPlans()
        {
            if (DummyClientData.PaymentPlans != null) return;

            DummyClientData.PaymentPlans = new List<MobilePaymentPlan>
            {
                new MobilePaymentPlan
                {
                    ClientKey = DummyClientData.Districts[0].DistrictSID,
                    OrderKey = "ZZ30000002",
                    InvoiceItemKey = "ZZ30000002-1",
                    PaymentPlanName = "INV-1002 Installments",
                    PaymentMethodShortDesc = "Visa *1111",
                    InstallmentFrequencyDescription = "Monthly",
                    InstallmentPaymentMaximum = 12.45m
                }
            };
        }

        /// <summary>
        /// The options of the standard demo products, including "UI Test All Web Forms".
        /// </summary>
        void SetupStockOptions()
        {
            if (DummyClientData.SummaryStockOptions != null) return;

            DummyClientData.SummaryStockOptions = new List<SummaryStockOption>
            {
                new SummaryStockOption { StockOptionId = "DemoStockOption1", StockOptionName = "Standard", StockOptionPrice = 10.00, Eligibility = "all" },
                new SummaryStockOption { StockOptionId = "DemoStockOption2", StockOptionName = "Premium", StockOptionPrice = 15.00, Eligibility = "all" },
                new SummaryStockOption { StockOptionId = "DemoStockOption3", StockOptionName = "Family", StockOptionPrice = 25.00, Eligibility = "all" }
            };
        }

        void SetupProductGroups()
        {
            if (DummyClientData.ProductGroups != null) return;

            DummyClientData.ProductGroups = new List<MobileProductGroup>();
        }

        /// <summary>
        /// Must run after SetupDistricts and SetupStockOptions. GetProduct and
        /// GetProductHouseholdStudentData need "Demo Product 8"; "UI Test All Web Forms" and
        /// "UI Test Product" switch GetProduct's web form and donation paths.
        /// </summary>
        void SetupProducts()
        {
            if (DummyClientData.Products != null) return;

            var clientKey = DummyClientData.Districts[0].DistrictSID;
            DummyClientData.Products = new List<MobileProductSummary>
            {
                new MobileProductSummary { ProductKey = "ZZ20000001", ProductName = "Demo Product 1", ProductType = "standard", ProductDesc = "Class T-shirt", ClientKey = clientKey, StockOptions = DummyClientData.SummaryStockOptions },
                new MobileProductSummary { ProductKey = "ZZ20000002", ProductName = "Demo Product 2", ProductType = "standard", ProductDesc = "Yearbook", ClientKey = clientKey, StockOptions = DummyClientData.SummaryStockOptions.Take(1).ToList() },
                new MobileProductSummary { ProductKey = "ZZ20000008", ProductName = "Demo Product 8", ProductType = "standard", ProductDesc = "Activity pass", ClientKey = clientKey, StockOptions = DummyClientData.SummaryStockOptions.Take(1).ToList() },
                new MobileProductSummary { ProductKey = "ZZ20000010", ProductName = "UI Test All Web Forms", ProductType = "standard", ProductDesc = "Field trip with permission forms", ClientKey = clientKey, StockOptions = DummyClientData.SummaryStockOptions },
                new MobileProductSummary { ProductKey = "ZZ20000011", ProductName = "UI Test Product", ProductType = "donation", ProductDesc = "Library fund", ClientKey = clientKey, StockOptions = new List<SummaryStockOption>() },
                new MobileProductSummary { ProductKey = "ZZ20000012", ProductName = "School Donation", ProductType = "donation", ProductDesc = "General school donation", ClientKey = clientKey, StockOptions = new List<SummaryStockOption>() },
                new MobileProductSummary { ProductKey = "ZZ20000021", ProductName = "M District Field Trip", ProductType = "standard", ProductDesc = "Museum field trip", ClientKey = DummyClientData.Districts[1].DistrictSID, StockOptions = DummyClientData.SummaryStockOptions.Take(1).ToList() }
            };
        }

        /// <summary>
        /// resetAll rebuilds the list; otherwise it is built only when missing.
        /// </summary>
        void SetupWebForms(bool resetAll)
        {
            if (!resetAll && DummyClientData.WebForms != null) return;

            DummyClientData.WebForms = new List<MobileWebForm>();
        }

        void SetupWebFormAttachments()
        {
            if (DummyClientData.MobileWebFormAttachments != null) return;

            DummyClientData.MobileWebFormAttachments = new List<MobileWebFormAttachment>();
        }

        /// <summary>
        /// The household starts registered; GetParentProfile clears it for "nonregistered" and
        /// "nostudent".
        /// </summary>
        void SetupGreenLightAccount()
        {
            if (DummyClientData.MobileGreenLightAccount != null) return;

            DummyClientData.MobileGreenLightAccount = new MobileRegisterGreenLightAccountResponse { Status = "complete" };
        }

        /// <summary>
        /// The four registrations GetFamilyPassRegistration hands out by login; it sets their
        /// FamilyPassStatus itself.
        /// </summary>
        void SetupFamilyPassRegistrations()
        {
            if (DummyClientData.FamilyPassRegistrations.Count > 0) return;

            MobileFamilyPassRegistration Registration(string paymentStatus, bool cancelRequested) => new MobileFamilyPassRegistration
            {
                FamilyPassFeatureFlag = true,
                FamilyPass = new MobileFamilyPass
                {
                    FamilyPassKey = "ac46daac-d810-413d-87c8-5ec4560abe6d",
                    PaymentMethodKey = "ZZ10000041",
                    FamilyPassStatus = "active",
                    FamilyPassPaymentStatus = paymentStatus,
                    FamilyPassCancelRequested = cancelRequested,
                    FamilyPassCancelRequestedDate = cancelRequested ? DateTime.Today.AddDays(-5).ToString("MMMM dd, yyyy") : null,
                    FamilyPassStartDate = DateTime.Today.AddDays(-335).ToString("MMMM dd, yyyy"),
                    FamilyPassNextRenewalDate = DateTime.Today.AddDays(30).ToString("MMMM dd, yyyy"),
                    FamilyPassNextRenewalAmount = 75.0M,
                    FamilyPassCreatedDate = DateTime.Today.AddDays(-335).ToString("MMMM dd, yyyy"),
                    FamilyPassModifiedDate = DateTime.Today.AddDays(-5).ToString("MMMM dd, yyyy"),
                }
            };

            DummyClientData.FamilyPassRegistrations["active"] = Registration("success", false);
            DummyClientData.FamilyPassRegistrations["renewalpending"] = Registration("renewalpending", false);
            DummyClientData.FamilyPassRegistrations["failed"] = Registration("failed", false);
            DummyClientData.FamilyPassRegistrations["canceled"] = Registration("success", true);
        }

        /// <summary>
        /// Upper-case letters and digits drawn from _random.
        /// </summary>
        string GenerateRandomString(int length)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            return new string(Enumerable.Range(0, length).Select(_ => chars[_random.Next(chars.Length)]).ToArray());
        }

        string GenerateRandomNumberString(int length)
        {
            return new string(Enumerable.Range(0, length).Select(_ => (char)('0' + _random.Next(10))).ToArray());
        }

        /// <summary>
        /// A shuffled copy holding a random number of the items, at least one when the list has
        /// any.
        /// </summary>
        List<T> GetRandomList<T>(List<T> list)
        {
            return list.OrderBy(_ => _random.Next()).Take(_random.Next(1, list.Count + 1)).ToList();
        }

        /// <summary>
        /// Throws NotAuthenticatedException for a token that no sign-in issued.
        /// </summary>
        void validateToken(string token)
        {
            if (DummyUserManager.Instance.GetUser(token).Key == null)
            {
                throw new NotAuthenticatedException();
            }
        }

        public GetIdentityProviderResponse GetIdentityProvider(string username, CancellationToken cancellationToken)
        {
            // Every demo login signs in with a password, so no outside provider is named.
            return new GetIdentityProviderResponse();
        }

        public bool GetHasDeclinedPaymentMethods(string token, CancellationToken cancellationToken)
        {
            // "ZZ10000044" is the card ProcessBasket declines.
            return DummyClientData.PaymentMethods.Any(p => p.PaymentMethodKey == "ZZ10000044");
        }

        /// <summary>
        /// The payments taken since the start, newest first; then one past meal deposit per
        /// student of the household, a week apart, newest first.
        /// </summary>
        public List<MobilePaymentSummary> GetPaymentHistory(string token, CancellationToken cancellationToken)
        {
            return DummyClientData.Payments.Concat(DummyClientData.Students.Select((s, i) => new MobilePaymentSummary
            {
                OrderID = (1000001 + i).ToString(),
                ClientKey = s.ClientKey,
                DoingBusinessAs = DummyClientData.Districts.FirstOrDefault(d => d.DistrictSID == s.ClientKey)?.DistrictName,
                PaymentDate = DateTime.Today.AddDays(-7 * (i + 1)),
                StudentKey = s.StudentSID,
                StudentName = s.FirstName,
                Total = 25.00M + 2.00M
            })).ToList();
        }

        /// <summary>
        /// Keeps a payment taken for the payment history, before those kept earlier: one entry per
        /// student paid for, with that student's part (lines for no student under an empty name);
        /// the order's fees go with its first entry.
        /// </summary>
        void KeepPayment(string orderId, string clientKey, decimal fees, IEnumerable<(string StudentKey, decimal Amount)> parts)
        {
            var at = 0;
            foreach (var part in parts.GroupBy(p => p.StudentKey))
            {
                DummyClientData.Payments.Insert(at++, new MobilePaymentSummary
                {
                    OrderID = orderId,
                    ClientKey = clientKey,
                    DoingBusinessAs = DummyClientData.Districts.FirstOrDefault(d => d.DistrictSID == clientKey)?.DistrictName,
                    PaymentDate = DateTime.Now,
                    StudentKey = part.Key,
                    StudentName = DummyClientData.Students.FirstOrDefault(s => s.StudentSID == part.Key)?.FirstName ?? string.Empty,
                    Total = part.Sum(p => p.Amount) + fees
                });
                fees = 0;
            }
        }

        public List<MobilePaymentSummary> GetPaymentHistoryByStudent(string token, string studentKey, CancellationToken cancellationToken)
        {
            return GetPaymentHistory(token, cancellationToken).Where(p => p.StudentKey == studentKey).ToList();
        }
    }
}
