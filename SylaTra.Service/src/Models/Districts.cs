/*
 * Describe a district as the app sees it: which card brands and bank payments it takes, which
 * features it turns on, its meal spending controls, its funding amounts through
 * MobilePaymentModel, and its schools. The same file holds the district's messages, departments
 * and the app version rules.
 */
using System;
using System.Collections.Generic;

namespace SylaTra.Service.Models
{
    public class MobileDistrict
    {
        public string DistrictSID { get; set; }
        public string DistrictName { get; set; }
        public string ClientID { get; set; }
        /// <summary>
        /// Each payment kind has its own flag, with bank account apart from card and each card
        /// brand apart from the others.
        /// </summary>
        public bool IsCreditCardEnabled { get; set; }
        public bool IsBankAccountEnabled { get; set; }
        public bool IsAmericanExpressEnabled { get; set; }
        public bool IsVisaEnabled { get; set; }
        public bool IsMastercardEnabled { get; set; }
        public bool IsDiscoverCardEnabled { get; set; }
        public bool IsSMSEnabled { get; set; }
        /// <summary>
        /// EnableMealControls says whether MealControls applies; the limits themselves sit in
        /// MobileClientMealControls.
        /// </summary>
        public bool EnableMealControls { get; set; }
        public MobileClientMealControls MealControls { get; set; }
        public string AddStudentPolicy { get; set; }
        public MobilePaymentModel PaymentModel { get; set; }
        public bool ShowStores { get; set; }
        public bool ShowMealAccounts { get; set; }
        public bool CanRequestStudentBalanceTransfer { get; set; }
        public bool CanRequestStudentId { get; set; }
        /// <summary>
        /// Extra switches keyed by name, with their values as text.
        /// </summary>
        public Dictionary<string, string> FeatureFlags { get; set; }
        public List<MobileSchool> Schools { get; set; }
    }

    public class MobileClientMealControls
    {
        /// <summary>
        /// Daily and weekly limits each have a minimum and a maximum, all decimals.
        /// </summary>
        public decimal MealControlDailyMax { get; set; }
        public decimal MealControlDailyMin { get; set; }
        public decimal MealControlWeeklyMax { get; set; }
        public decimal MealControlWeeklyMin { get; set; }
        public string MealControlParentAccess { get; set; }
        public bool MealOptionsEnabled { get; set; }
    }

    public class MobileSchool
    {
        public string SchoolSID { get; set; }
        public string SchoolName { get; set; }
        public string SchoolMenuLink { get; set; }
    }

    public class GetSchoolsResponse
    {
        public List<MobileSchool> Schools { get; set; }
    }

    public class MobileMessage
    {
        public string MessageKey { get; set; }
        public string MessageType { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        /// <summary>
        /// IsDismissable says whether the user may close the message; MessageLastUpdated is when
        /// its content last changed.
        /// </summary>
        public bool IsDismissable { get; set; }
        public DateTime MessageLastUpdated { get; set; }
        public string ClientKey { get; set; }
    }

    public class MobileDepartment
    {
        public string Name { get; set; }
        public string EmailAddress { get; set; }
        public string ContactPhone { get; set; }
    }

    public class MobileAppVersion
    {
        public string DeviceType { get; set; }
        /// <summary>
        /// MinimumVersion and the latest Version are text, so comparing them needs parsing;
        /// NotificationType goes with the latest version.
        /// </summary>
        public string MinimumVersion { get; set; }
        public MobileLatestVersion LatestVersion { get; set; }
    }

    public class MobileLatestVersion
    {
        public string Version { get; set; }
        public string NotificationType { get; set; }
    }

    public class GetLinksResponse
    {
    }

    public class GetLinkByIdResponse
    {
    }
}
