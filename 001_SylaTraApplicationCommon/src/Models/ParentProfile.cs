using System.Collections.Generic;

namespace SylaTra.Application.Common.Models
{
    public class ParentProfile
    {
        public string EmailAddress { get; set; }
        public string MobilePhone { get; set; }
        public string DistrictName { get; set; }
        public string DistrictSID { get; set; }
        public bool HasSecurityAnswerOne { get; set; }
        public bool HasSecurityAnswerTwo { get; set; }

        /// <summary>
        /// Region key to region name; holds the parent's one region.
        /// </summary>
        public Dictionary<string, string> Region { get; set; }
    }
}
