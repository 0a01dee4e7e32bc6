/*
 * Holds one district's configuration: payment card and bank options, meal control limits, schools,
 * visibility switches and free-form feature flags keyed by string. It doubles as a search entry
 * through ISearchValue, exposing its key and name and returning itself as the associated object.
 * Identity is by DistrictKey: Equals and GetHashCode compare keys, not references, so two
 * instances with the same key match in lookups and dictionaries.
 */
using System;
using System.Collections.Generic;
using SylaTra.Application.Common.Enums;

namespace SylaTra.Application.Common.Models
{
    public class District : ISearchValue
    {
        public IDictionary<string, string> FeatureFlags { get; set; } = new Dictionary<string, string>();

        public String DistrictKey { get; set; }
        public String DistrictName { get; set; }
        public String ClientID { get; set; }
        public bool IsCreditCardEnabled { get; set; }
        public bool IsBankAccountEnabled { get; set; }
        public bool IsDiscoverCardEnabled { get; set; }
        public bool IsVisaCardEnabled { get; set; }
        public bool IsMasterCardEnabled { get; set; }
        public bool IsAmexCardEnabled { get; set; }
        public bool CanRequestStudentId { get; set; }
        public bool CanRequestStudentBalanceTransfer { get; set; }
        public bool IsSMSEnabled { get; set; }
        public MealControlAccess MealControlAccess { get; set; }

        public decimal MealControlDailySpendingLimitMax { get; set; }
        public decimal MealControlDailySpendingLimitMin { get; set; }
        public decimal MealControlWeeklySpendingLimitMax { get; set; }
        public decimal MealControlWeeklySpendingLimitMin { get; set; }

        public List<School> Schools { get; set; } = new List<School>();
        public bool MealOptionsEnabled { get; set; }
        public bool AlaCarteEnabled { get; set; }
        public string DistrictMenuLink { get; set; }
        public decimal SalesTax { get; set; }
        public bool ShowStores { get; set; }
        public bool ShowMealAccounts { get; set; }
        public bool ShowInvoices { get; set; }
        public AddStudentPolicy AddStudentPolicy { get; set; }
        public PaymentModel PaymentModel { get; set; }

        public string Key => DistrictKey;
        public string Value => DistrictName;
        public object AssociatedObject { get { return this; } }
        
        public override string ToString()
        {
            // Falls back to the type name from object.ToString when the name is null or empty.
            if (!string.IsNullOrEmpty(DistrictName))
            {
                return DistrictName;
            }

            return base.ToString();
        }

        public override bool Equals(object obj)
        {
            District other = obj as District;

            // A non-District argument, including null, gets the base reference comparison, which
            // is false here because obj is not a District.
            if (other == null)
            {
                return base.Equals(obj);
            }

            // Two null keys count as equal, but a null key against an empty one does not, because
            // string.Compare orders null before empty.
            if(DistrictKey == null && other.DistrictKey == null)
            {
                return true;
            }

            return string.Compare(this.DistrictKey, other.DistrictKey) == 0;
        }

        public override int GetHashCode()
        {
            // Districts with a null or empty key are equal, so they share one hash.
            if (string.IsNullOrEmpty(this.DistrictKey))
            {
                return 0;
            }

            return this.DistrictKey.GetHashCode();
        }

        public string GetFeatureFlag(string key)
        {
            // Returns null for a missing key, which a caller cannot tell apart from a flag stored
            // as null; TryGetFeatureFlag tells the two apart.
            if (FeatureFlags.ContainsKey(key))
            {
                return FeatureFlags[key];
            }

            return null;
        }

        public bool TryGetFeatureFlag(string key, out string flag)
        {
            flag = null;

            if (!FeatureFlags.ContainsKey(key))
            {
                return false;
            }

            // Looks the key up a second time through GetFeatureFlag, and returns true even if the
            // stored value is null.
            flag = GetFeatureFlag(key);

            return true;
        }

        /// <summary>
        /// A setting of the district; no member of it is read yet.
        /// </summary>
        public class DistrictSetting
        {
        }
    }
}
