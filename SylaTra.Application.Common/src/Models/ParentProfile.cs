using System.Collections.Generic;

namespace SylaTra.Application.Common.Models
{
    public class ParentProfile
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string MobilePhone { get; set; }
        public string DistrictName { get; set; }
        public string DistrictSID { get; set; }
        public bool HasSecurityAnswerOne { get; set; }
        public bool HasSecurityAnswerTwo { get; set; }
        public string SecurityQuestion { get; set; }
        public string SecurityAnswer { get; set; }
        public string SecurityQuestion2 { get; set; }
        public string SecurityAnswer2 { get; set; }

        /// <summary>
        /// The parent's preferences; a save sends them back as they are.
        /// </summary>
        public bool UserPrefConfirmPayment { get; set; }
        public bool UserPrefEmailNews { get; set; }
        public bool MobileOptIn { get; set; }

        /// <summary>
        /// Region key to region name; holds the parent's one region.
        /// </summary>
        public Dictionary<string, string> Region { get; set; }
    }
}
