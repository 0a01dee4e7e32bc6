/*
 * Serves in-memory sample data in place of a live service, covering app versions, links,
 * departments, quick links, Greenlight cards and balances, payment methods, GreenLight
 * registration, one parent option and autopay subscriptions. Private Setup methods fill lists on
 * the shared DummyClientData store, and the public methods then read or change those lists, so the
 * setup for an area has to run before its getters or they return or dereference null. The
 * Greenlight methods keep three collections in step: cards, per-child balance entries joined to
 * cards by ChildId equal to card Id, and students joined to cards by HouseholdId. Lookups that
 * match nothing leave the data unchanged, and the mutating methods still report success.
 */
using CALNOREN.JsonService.Client;
using SylaTra.Service.Enums;
using SylaTra.Service.Interfaces;
using SylaTra.Service.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SylaTra.Service
{
	public partial class DummyEndpoint : IEndpoint
	{
        #region versions
        /// <summary>
        /// Builds a fresh response on every call with one entry per platform, "ios" and "android".
        /// Each entry has minimum version 1.0.0 and latest version 50.0.0 with notification type
        /// "ONCE", so the version is the same whatever platform the caller is on.
        /// </summary>
        public GetLatestVersionResponse GetVersions(CancellationToken cancellationToken)
        {

            return new GetLatestVersionResponse()
            {
                Versions = new List<MobileAppVersion>()
                {
                    new MobileAppVersion {
                        DeviceType = "ios",
                        MinimumVersion ="1.0.0",
                        LatestVersion = new MobileLatestVersion(){
                            Version = "50.0.0",
                            NotificationType = "ONCE"
                        }
                    },
                    new MobileAppVersion {
                        DeviceType = "android",
                        MinimumVersion = "1.0.0",
                        LatestVersion = new MobileLatestVersion(){
                            Version = "50.0.0",
                            NotificationType = "ONCE"
                        }
                    }
                }
            };
        }

        #endregion

        #region Links
        /// <summary>
        /// Ignores the token and returns an empty response object, so callers get whatever defaults
        /// GetLinksResponse gives its properties.
        /// </summary>
        public GetLinksResponse GetLinks(string token, CancellationToken cancellationToken)
        {
            return new GetLinksResponse();
        }
        /// <summary>
        /// Returns an empty response for any linkId, including ids that would not exist, so no
        /// lookup or not-found handling happens here.
        /// </summary>
        public GetLinkByIdResponse GetLinkById(string token, string linkId, CancellationToken cancellationToken)
        {
            return new GetLinkByIdResponse();
        }
        /// <summary>
        /// Contains no await, so the returned task is already complete when the method returns; the
        /// token, clientKey, productId and webformid are all ignored.
        /// </summary>
        public async Task<GetAttachmentResponse> GetAttachmentAsync(
                    string token,
                    string clientKey,
                    string productId,
                    string webformid,
                    CancellationToken cancellationToken = default)
        {
            return new GetAttachmentResponse();
        }

        #endregion

        #region Departments
        /// <summary>
        /// Fills the shared department list with four fixed entries, each with a name, email and
        /// phone. The null check makes repeat calls do nothing, so a list replaced elsewhere is
        /// kept rather than reset.
        /// </summary>
        private void SetupDepartments()
        {
            if (DummyClientData.DepartmentList != null) return;
            DummyClientData.DepartmentList = new List<MobileDepartment>();
            DummyClientData.DepartmentList = new List<MobileDepartment>()
            {
                new MobileDepartment(){ Name = "Food Services", EmailAddress = "demofoodservices@schooldemo.example", ContactPhone = "555-123-4567"},
                new MobileDepartment(){ Name = "Before & After Care", EmailAddress = "demobeforeaftercare@schooldemo.example", ContactPhone = "555-234-5678"},
                new MobileDepartment(){ Name = "Complaints", EmailAddress = "democomplaints@schooldemo.example", ContactPhone = "555-345-6789"},
                new MobileDepartment(){ Name = "General Queries", EmailAddress = "demogeneralqueries@schooldemo.example", ContactPhone = "555-456-7890"},
            };            
        }
        /// <summary>
        /// Hands back the shared list itself rather than a copy, so changes a caller makes to it
        /// show up in later calls. Departments is null until SetupDepartments has run.
        /// </summary>
        public GetDepartmentsResponse GetDepartments(string token, string clientKey, CancellationToken cancellationToken = default)
        {
            return new GetDepartmentsResponse()
            {
                Departments = DummyClientData.DepartmentList
            };

        }

        #endregion


        #region QuickLinks
        /// <summary>
        /// Builds four quick-link groups in this order: "Lakeside High School" with 1 card,
        /// "Riverbend County School District" with 2, "Tools" with 6 and "Partners" with 1. As with
        /// departments, a non-null list means setup already ran and nothing is rebuilt.
        /// </summary>
        private void SetupQuickLinks()
        {
            if (DummyClientData.QuickLinksHomeItems != null) return;
            DummyClientData.QuickLinksHomeItems = new List<MobileQuickLinkGroups>();

            // The working list is reassigned to a new instance before each group, so every group
            // keeps its own CardList and later Adds never leak into a group already stored.
            var dummyquickLinkItems  = new List<MobileQuickLinkItems>();
          
            // Only this card carries a link URL and target; the other cards set just the link
            // text.
            dummyquickLinkItems.Add(new MobileQuickLinkItems()
            {
                Text = "Order your discounted yearbooks here",
                Image = new MobileQuickLinkItemImage() { Source = "SchoolYearBook" },
                Link = new MobileQuickLinkItemLink() { Text = "2021 Yearbooks", BaseUrl = "https://www.google.com", Url = "https://www.google.com", Target = "_blank" },
                Badge = new MobileQuickLinkItemBadge() { type = "BASE" }
            }
            );
            
            DummyClientData.QuickLinksHomeItems.Add(new MobileQuickLinkGroups() { Title = "Lakeside High School", CardList = dummyquickLinkItems });

            dummyquickLinkItems = new List<MobileQuickLinkItems>();
            dummyquickLinkItems.Add(new MobileQuickLinkItems()
            {
                Text = "Find out when the bus is scheduled for your students",
                Link = new MobileQuickLinkItemLink() { Text = "Bus Schedule"},
                Image = new MobileQuickLinkItemImage() { Source = "BusSchedule" },
                Badge = new MobileQuickLinkItemBadge() { type = "BASE" }
            });
            dummyquickLinkItems.Add(new MobileQuickLinkItems()
            {
                Text = "Keep track of your students progress with their studies",
                Link = new MobileQuickLinkItemLink() { Text = "Grades" },
                Badge = new MobileQuickLinkItemBadge() { type = "BASE" }
            });
            DummyClientData.QuickLinksHomeItems.Add(new MobileQuickLinkGroups() { Title = "Riverbend County School District", CardList = dummyquickLinkItems });


            dummyquickLinkItems = new List<MobileQuickLinkItems>();
            // Cards in the Tools group carry Ids and colored badge types, unlike the BASE badges
            // used in the other groups.
            dummyquickLinkItems.Add(new MobileQuickLinkItems()
            {
                Id = "selrozoTicketsCard",
                Title = "",
                Text = "SELROZO Tickets",
                Link = new MobileQuickLinkItemLink() { Text = "My Tickets" },
                Badge = new MobileQuickLinkItemBadge() { type = "PURPLE" }
            });
            dummyquickLinkItems.Add(new MobileQuickLinkItems()
            {
                Id = "selrozoBACareParentCard",
                Title = "Registrations",
                Text = "SELROZO Activities",
                Link = new MobileQuickLinkItemLink() { Text = "Registrations" },
                Badge = new MobileQuickLinkItemBadge() { type = "PURPLE" }
            });
            dummyquickLinkItems.Add(new MobileQuickLinkItems()
            {
                Id = "selrozoMealOrdersCard",
                Title = "Meal Orders",
                Text = "Meal Orders",
                Link = new MobileQuickLinkItemLink() { Text = "Meal Orders" },
                Badge = new MobileQuickLinkItemBadge() { type = "MEAL_ORDERS_GREEN" }
            });
            dummyquickLinkItems.Add(new MobileQuickLinkItems()
            {
                Id = "selrozoMySchoolAppsCard",
                Title = "F&R Registration",
                Text = "MySchoolApps",
                Link = new MobileQuickLinkItemLink() { Text = "F&R Registration" },
                Badge = new MobileQuickLinkItemBadge() { type = "ORANGE" }
            });
            // This card has no Id, so a lookup by Id cannot find it; it sits between the cards
            // that do have Ids.
            dummyquickLinkItems.Add(new MobileQuickLinkItems()
            {
                Title = "GreenLight",
                Text = "Pre-paid debit card for in school and out",
                Link = new MobileQuickLinkItemLink() { Text = "GreenLight" },
                Badge = new MobileQuickLinkItemBadge() { type = "LITE_BLUE" }
            });
            dummyquickLinkItems.Add(new MobileQuickLinkItems()
            {
                Id = "selrozoMealViewerCard",
                Title = "Cafeteria Menus",
                Text = "MealViewer",
                Link = new MobileQuickLinkItemLink() { Text = "Cafeteria Menus" },
                Image = new MobileQuickLinkItemImage() { Source = "GreenLightLink" },
                Badge = new MobileQuickLinkItemBadge() { type = "LITE_BLUE" }
            });
            DummyClientData.QuickLinksHomeItems.Add(new MobileQuickLinkGroups() { Title = "Tools", CardList = dummyquickLinkItems });

            dummyquickLinkItems = new List<MobileQuickLinkItems>();

            dummyquickLinkItems.Add(new MobileQuickLinkItems()
            {
              Title = "Teacher List",
                Text = "Subtitle here",
                Link = new MobileQuickLinkItemLink() { Text = "Teacher List" },
                Badge = new MobileQuickLinkItemBadge() { type = "BASE" }            });

            DummyClientData.QuickLinksHomeItems.Add(new MobileQuickLinkGroups() { Title = "Partners", CardList = dummyquickLinkItems });


        }
        /// <summary>
        /// Count is the number of groups as a string, not the number of cards; after
        /// SetupQuickLinks it is "4" although the groups hold 10 cards. Reading Count throws if
        /// QuickLinksHomeItems is still null.
        /// </summary>
        public GetQuickLinkResponse GetQuickLinks(string token, CancellationToken cancellationToken)
        {
            return new GetQuickLinkResponse()
            {
                Count = DummyClientData.QuickLinksHomeItems.Count.ToString(),
                Items = DummyClientData.QuickLinksHomeItems
            };
        }




        #endregion
        #region Greenlight
        /// <summary>
        /// Creates one card and one balance entry per student. The first two students get cards
        /// linked to their HouseholdId, and all the others get unlinked cards with zero balances.
        /// If there are fewer than two students, Take(2) just yields fewer linked cards.
        /// GreenlightStudentBalances is added to, not created here, so it must already be non-null.
        /// </summary>
        private void SetupGreenlightCards()
        {
            if (DummyClientData.GreenlightCards != null)
            {
                return;
            }

            DummyClientData.GreenlightCards = new List<MobileGreenlightCard>();

            //Build cards for 2 linked students
            DummyClientData.Students.Take(2).ToList().ForEach(s =>
            {
                // This random value, between 1 and 200, feeds the balance entry's Balance text and
                // its Spending. The card's own Balance further down is a separate random draw
                // between 100 and 300, so the two figures for one student differ.
                var balance = RandomDouble(1, 200).ToString();
                // The generated string is both the card Id and the balance entry's ChildId, which
                // is the key the linking and balance lookups join on.
                string cardString = GenerateRandomNumberString(10);
                DummyClientData.GreenlightCards.Add(
                    new MobileGreenlightCard()
                    {
                        Id = cardString,
                        HouseholdId = s.HouseholdId,
                        FirstName = s.FirstName,
                        LastName = s.LastName,
                        GreenlightChildLinkRejected = false,
                        LinkedToHousehold = true,
                        Balance = Convert.ToDecimal(RandomDouble(100, 300)),
                        BalanceLastUpdated = DateTime.Now.AddDays(-2)
                    });

                DummyClientData.GreenlightStudentBalances.Add(new MobileGreenlightStudentBalances()
                {
                    HouseholdId = s.HouseholdId,
                    ChildId = cardString,
                    Balance = balance,
                    Spending = Convert.ToDecimal(balance),
                    Giving = Convert.ToDecimal(RandomDouble(1,50)),
                    Saving = Convert.ToDecimal(RandomDouble(100, 300)),
                    LinkedToHousehold = true
                });
            });

            //build remaining cards to be unlinked
            DummyClientData.Students.Skip(2).ToList().ForEach(s =>
            {
                // Unlinked cards get no HouseholdId, so household-based lookups such as
                // UnLinkGreenlightCardForStudent never match them until
                // LinkGreenlightCardToStudent assigns one.
                var cardString = GenerateRandomNumberString(10);
                DummyClientData.GreenlightCards.Add(
                    new MobileGreenlightCard()
                    {
                        Id = cardString,
                        FirstName = s.FirstName,
                        LastName = s.LastName,
                        GreenlightChildLinkRejected = false,
                        LinkedToHousehold = false,
                        Balance = Convert.ToDecimal(RandomDouble(100, 300)),
                        BalanceLastUpdated = DateTime.Now.AddDays(-2)
                    });

                DummyClientData.GreenlightStudentBalances.Add(new MobileGreenlightStudentBalances()
                {
                    ChildId = cardString,
                    Balance = Convert.ToDecimal("0.00").ToString(),
                    Spending = Convert.ToDecimal("0.00"),
                    Giving = Convert.ToDecimal("0.00"),
                    Saving = Convert.ToDecimal("0.00"),
                    LinkedToHousehold = false
                });
            });
        }
        /// <summary>
        /// invalidateCache has no effect; the shared card list is returned directly.
        /// </summary>
        public GetGreenlightCardResponse GetGreenlightCards(string token, CancellationToken cancellationToken, bool invalidateCache = false)
        {
            return new GetGreenlightCardResponse() { MobileGreenlightChild = DummyClientData.GreenlightCards };
        }
        /// <summary>
        /// Moves card childId to the student found by householdId. Each household ends with at most
        /// one linked card, and the card's previous holder is switched off. If either the card or
        /// the student is missing, nothing changes, yet success is still returned. Example:
        /// household H1 holds card A and card B belongs to H2. Linking B to H1 unlinks A and its
        /// balance entry, disables H2's student, then links B to H1 and gives that student B's
        /// balance.
        /// </summary>
        public (GreenlightLinkingResponse Result, ErrorResponseMessage Error) LinkGreenlightCardToStudent(string householdId, string childId, string clientKey, string token, CancellationToken cancellationToken)
        {
            var glCard = DummyClientData.GreenlightCards.FirstOrDefault(x => x.Id == childId);
            var student = DummyClientData.Students.Where(x => x.HouseholdId == householdId).FirstOrDefault();
            if (glCard != null && student != null)
            {
                // The household's current card is found before glCard is changed, so it may be
                // glCard itself when a card is relinked to the same household.
                var linkedCard = DummyClientData.GreenlightCards.FirstOrDefault(x => x.HouseholdId == householdId && x.LinkedToHousehold);
                var childBalance = DummyClientData.GreenlightStudentBalances.FirstOrDefault(x => x.ChildId == childId);

                if (linkedCard != null)
                {
                    linkedCard.HouseholdId = null;
                    linkedCard.LinkedToHousehold = false;
                    linkedCard.GreenlightChildLinkRejected = false;
                    // Every balance entry for the outgoing card is cleared, not just the first, so
                    // none is left still pointing at this household.
                    DummyClientData.GreenlightStudentBalances.Where(x => x.ChildId == linkedCard.Id).ToList().ForEach(x => { x.HouseholdId = null; x.LinkedToHousehold = false; });
                    // The student's flags are reset here and set again at the end of the method,
                    // so the final state reflects the new card only.
                    student.IsGreenLightEnabled = false;
                    student.GreenLightBalance = 0;
                }

                // Looks up the student who held glCard before the move, using the card's
                // HouseholdId as it stands at this point.
                var oldStudent = DummyClientData.Students.Where(x => x.HouseholdId == glCard.HouseholdId).FirstOrDefault();
                // Disabling the previous holder happens before the new student is enabled, so when
                // both are the same student the enabled state set below is what remains.
                if (oldStudent != null)
                {
                    oldStudent.IsGreenLightEnabled = false;
                    oldStudent.GreenLightBalance = 0;
                }
                if (childBalance != null)
                {
                    childBalance.LinkedToHousehold = true;
                    childBalance.HouseholdId = householdId;
                }
                // student.HouseholdId equals the householdId argument, since the student was
                // matched on it, so the card and its balance entry get the same household.
                glCard.HouseholdId = student.HouseholdId;
                glCard.LinkedToHousehold = true;
                glCard.GreenlightChildLinkRejected = false;
                student.IsGreenLightEnabled = true;
                // The student's shown balance is copied from the card's Balance, not from the
                // balance entry's Balance text.
                student.GreenLightBalance = glCard.Balance;
            }

            return (new GreenlightLinkingResponse { Status = "success" }, new ErrorResponseMessage());

        }
        /// <summary>
        /// Detaches the first card found for the household. Only the first matching balance entry
        /// is cleared, and only when both a card and a student were found. Success is returned
        /// whether or not anything matched.
        /// </summary>
        public (GreenlightLinkingResponse Result, ErrorResponseMessage Error) UnLinkGreenlightCardForStudent(string householdId, string token, CancellationToken cancellationToken = default)
        {
            var glCard = DummyClientData.GreenlightCards.FirstOrDefault(x => x.HouseholdId == householdId);
            var student = DummyClientData.Students.Where(x => x.HouseholdId == householdId).FirstOrDefault();
            var glBalances = DummyClientData.GreenlightStudentBalances.FirstOrDefault(x => x.HouseholdId == householdId);

            if (glCard != null && student != null)
            {
                if (glBalances != null)
                {
                    glBalances.HouseholdId = null;
                    glBalances.LinkedToHousehold = false;
                }
                glCard.HouseholdId = null;
                glCard.GreenlightChildLinkRejected = false;
                glCard.LinkedToHousehold = false;
                student.IsGreenLightEnabled = false;
                student.GreenLightBalance = 0;
            }
            return (new GreenlightLinkingResponse { Status = "success" }, new ErrorResponseMessage());
        }
        /// <summary>
        /// Sets only the rejection flag, leaving HouseholdId and LinkedToHousehold as they were.
        /// The flag lasts until a later link or unlink resets it to false.
        /// </summary>
        public (GreenlightLinkingResponse Result, ErrorResponseMessage Error) RejectGreenlightCardForStudent(string childId, string token, CancellationToken cancellationToken = default)
        {
            var glCard = DummyClientData.GreenlightCards.Where(x => x.Id.Equals(childId)).FirstOrDefault();
            if (glCard != null)
            {
                glCard.GreenlightChildLinkRejected = true;
            }

            return (new GreenlightLinkingResponse { Status = "success" }, new ErrorResponseMessage());
        }
        /// <summary>
        /// Scales a value from the class's shared _random from [0,1) onto [min,max). For example,
        /// min 1, max 200 and d 0.5 give 1 + 0.5 × 199 = 100.5.
        /// </summary>
        double RandomDouble(double min, double max)
        {
            var d = _random.NextDouble();  // [0,1)

            return min + d * (max - min);
        }
        /// <summary>
        /// Unlike the other Setup methods, this one has no null guard, so each call replaces the
        /// transaction list with three new random amounts.
        /// </summary>
        private void SetupGreenlightStudentTransactions()
        {
            var student1Spending = Convert.ToDecimal(RandomDouble(1, 10));
            var student2Spending = Convert.ToDecimal(RandomDouble(1, 10));
            var student3Spending = Convert.ToDecimal(RandomDouble(1, 10));

            // This local function hides the class's RandomDouble inside this method, so the calls
            // above use it; it computes the same scaling over the same _random.
            double RandomDouble(double min, double max)
            {
                var d = _random.NextDouble();  // [0,1)

                return min + d * (max - min);
            }

            DummyClientData.GreenlightStudentTransactions = new List<MobileGreenlightStudentTransaction>()
            {
                new MobileGreenlightStudentTransaction() {
                          // {0:C} formats the amount as currency in the current culture, so the
                          // message text and the Amount field show the same value.
                          Message = string.Format("{0:C} spent at McDonalds", student1Spending),
                          Merchant = "McDonalds",
                          Amount = student1Spending,
                          TransactionDate = DateTime.Today.AddDays(-1),
                        TransactionType = "SETTLE" },
                     new MobileGreenlightStudentTransaction() {
                          Message = string.Format("{0:C} spent at H&M Clothing", student2Spending),
                          Merchant = "H&M Clothing",
                          Amount = student2Spending,
                          TransactionDate = DateTime.Today.AddDays(-1),
                        TransactionType = "SETTLE" },
                     new MobileGreenlightStudentTransaction() {
                          Message = string.Format("{0:C} spent at Lakeside High School", student3Spending),
                          Merchant = "Lakeside High School",
                          Amount = student3Spending,
                          TransactionDate = DateTime.Today.AddDays(-3),
                        TransactionType = "SETTLE" }
            };
        }
        /// <summary>
        /// Returns the first balance entry whose ChildId matches, or null when none does; the token
        /// is not checked.
        /// </summary>
        public MobileGreenlightStudentBalances GetGreenlightStudentAccountBalance(string childId,string token, CancellationToken cancellationToken = default)
        { 
            
            return DummyClientData.GreenlightStudentBalances.Where(x => x.ChildId == childId).FirstOrDefault();
        }

        /// <summary>
        /// Always reports success with a fixed district message, whatever the student, amount or
        /// client. The tuple is built with the names response and errorMessage, but callers see its
        /// elements as Response and Status because the declared return type fixes the names.
        /// </summary>
        public (StudentBalanceTransferResponse Response, StatusResponseV2 Status) RefundStudentBalance(
            string token, 
            string clientKey,
            string studentKey, 
            decimal amount, 
            CancellationToken cancellationToken)
        {
            return (response: new StudentBalanceTransferResponse() { DistrictMessage = "Your request will be processed in 1-2 weeks.", Result = StudentBalanceTransferResult.success }, errorMessage: null);
        }

        /// <summary>
        /// The same shared list comes back for every childId; it is null until
        /// SetupGreenlightStudentTransactions has run.
        /// </summary>
        public IEnumerable<MobileGreenlightStudentTransaction> GetGreenlightStudentTransactions(
            string childId,
            string token, 
            CancellationToken cancellationToken = default)
        {

            return DummyClientData.GreenlightStudentTransactions;
        }
        /// <summary>
        /// Generates a new FamilyId on every call, so two calls never return the same family id,
        /// while the child balances are the shared list itself.
        /// </summary>
        public MobileGreenlightHouseholdBalances GetGreenlightStudentAccountBalances(
            string token, 
            CancellationToken cancellationToken = default)
        {
            return new MobileGreenlightHouseholdBalances()
            {
                FamilyId = GenerateRandomNumberString(8),
                ChildAccountBalances = DummyClientData.GreenlightStudentBalances
            };
        }
        #endregion

        #region Payment Methods
        /// <summary>
        /// Looks up the caller's profile from the token, then filters and returns the shared
        /// payment-method list. The result is null-free only if both the profile and the shared
        /// list exist.
        /// </summary>
        public IEnumerable<MobilePaymentMethod> GetPaymentMethods(string token, string clientKey, bool validACHOnly, CancellationToken cancellationToken)
        {
            var user = DummyUserManager.Instance.GetParentProfile(token);

            var dummyPaymentMethods = DummyClientData.PaymentMethods;

            if (validACHOnly)
            {//Only return ACHPayment methods
                // Keeps only methods whose type is "echeck", giving a new list; the shared list is
                // not changed by this filter alone.
                dummyPaymentMethods = dummyPaymentMethods.Where(x => x.PaymentMethodType == "echeck").ToList();
            }
            // For the "nostudent" login the list is cut to its first two entries and written back
            // to the shared store, so every later call, for any user, sees at most those two.
            // Because the echeck filter runs first, a call with validACHOnly true saves only
            // echeck methods.
            if (user.UserLoginID.Equals("nostudent"))
            {
                //for test harness only
                dummyPaymentMethods = dummyPaymentMethods.Take(2).ToList();
                DummyClientData.PaymentMethods = dummyPaymentMethods;
            }
            return dummyPaymentMethods;
                
        }
        #endregion

        #region User Account Settings
        /// <summary>
        /// Ignores the account info sent in and returns whatever account is stored, which may be
        /// null; no registration is recorded.
        /// </summary>
        public (MobileRegisterGreenLightAccountResponse Response, StatusResponseV3 Status) RegisterGreenLightAccount(
            MobileGreenLightAccountInfo value,
            string token,
            CancellationToken cancellationToken = default)
        {
            return (response: DummyClientData.MobileGreenLightAccount, errorMessage: null);
        }

        /// <summary>
        /// A null stored account is treated as "not registered": the response is null and the
        /// status carries a message. Otherwise the stored account comes back with a null status.
        /// </summary>
        public (MobileRegisterGreenLightAccountResponse Response, StatusResponseV3 Status) GetGreenLightRegistrationStatus(
            string token,
            CancellationToken cancellationToken = default)
        {
            if (DummyClientData.MobileGreenLightAccount == null)
            {
                var ersp = new StatusResponseV3();
                ersp.Message = "No registration found for the user";

                return (null, ersp);
            }

            return (response: DummyClientData.MobileGreenLightAccount, errorMessage: null);
        }

        /// <summary>
        /// name is ignored, so every option name reads the same single shared flag.
        /// </summary>
        public bool GetParentOption(string name, string token, CancellationToken cancellationToken)
        {
            return DummyClientData.GreenlightAdLargeHide;
        }
        /// <summary>
        /// Sets that one shared flag whatever name is passed, so a later GetParentOption call for
        /// any name returns val.
        /// </summary>
        public void UpdateParentOption(string token, string name, bool val, CancellationToken cancellationToken)
        {
            DummyClientData.GreenlightAdLargeHide = val;
        }
        #endregion

        #region AutoPay
        /// <summary>
        /// Returns the shared subscription list directly with a null status; clientKey and token
        /// are not used.
        /// </summary>
        public (IEnumerable<MobileAutopaySubscription> Response, StatusResponseV3 Status) GetAutopaySubscriptions(string clientKey, string token, CancellationToken cancellationToken = default)
        {
              return (response:DummyClientData.AutopaySubscriptions, errorMessage:null);

        }
        /// <summary>
        /// Returns null as the subscription when no key matches, still with a null status.
        /// </summary>
        public (MobileAutopaySubscription Response, StatusResponseV3 Status) GetAutopaySubscriptionByKey(string autopaySubscriptionKey, string clientKey, string token, CancellationToken cancellationToken = default)
        {
               return (response:DummyClientData.AutopaySubscriptions.FirstOrDefault(x => x.AutopaySubscriptionKey == autopaySubscriptionKey), errorMessage:null);
        }

        /// <summary>
        /// Points a subscription's BillTo at the chosen payment method. If either the method or the
        /// subscription key is unknown, nothing changes, yet success is still returned.
        /// cardVerificationCode is not used.
        /// </summary>
        public (StatusResponse Response, ErrorResponseMessage Error) UpdateAutopaySubscriptionPaymentMethod(string autopaySubscriptionKey, string paymentMethodKey, string cardVerificationCode, string clientKey, string token, CancellationToken cancellationToken = default)
        {

            var newMethod = DummyClientData.PaymentMethods.FirstOrDefault(x => x.PaymentMethodKey == paymentMethodKey);
            if (newMethod != null)
            {
                var subscription = DummyClientData.AutopaySubscriptions.FirstOrDefault(x => x.AutopaySubscriptionKey == autopaySubscriptionKey);
                if (subscription != null)
                {
                    // BillTo becomes the method type, two spaces, an asterisk and the account
                    // number, e.g. type "echeck" and account "1234" give "echeck  *1234".
                    subscription.BillTo = newMethod.PaymentMethodType + "  *" + newMethod.AccountNumber;
                }
            }
            return (response: new StatusResponse() { Status = "success" }, errorMessage: null);
        }

        #endregion
    }
}
