/*
 * Mutable state kept for the signed-in parent: the security context, profile, students, districts,
 * basket, links, feature switches and family pass details. Students and AssociatedDistricts copy
 * any sequence assigned to them into a list, while the other collections keep exactly what they
 * are given. HouseHolds, AutoPaySettings and EventItems start as empty lists; the remaining
 * reference properties start null.
 */
using System.Collections.Generic;
using System.Linq;
using SylaTra.Application.Common.Models;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// What the app holds for the signed-in parent (SystemConfiguration.SessionState).
    /// </summary>
    public class ApplicationSession
    {
        private IEnumerable<Student> _students;
        private IEnumerable<District> _associatedDistricts;

        /// <summary>
        /// Starts as a new SecurityContext, so it is not null unless a caller assigns null.
        /// </summary>
        public SecurityContext SecurityContext { get; set; } = new SecurityContext();

        public bool IsAuthenticated { get; set; }

        public Parent Parent { get; set; }

        public Basket Basket { get; set; }

        /// <summary>
        /// Kept as a list, so changes made to the items stay on the session's copy.
        /// </summary>
        public IEnumerable<Student> Students
        {
            get => _students;
            // Copying runs a deferred query once, at assignment, so every later read sees the same
            // fixed list; assigning null stores null.
            set => _students = value?.ToList();
        }

        public IEnumerable<District> AssociatedDistricts
        {
            get => _associatedDistricts;
            // Same copy as Students: a deferred query is evaluated once when assigned, and null
            // stays null.
            set => _associatedDistricts = value?.ToList();
        }

        public IEnumerable<StudentRegistration> HouseHolds { get; set; } = new List<StudentRegistration>();

        public IEnumerable<AutoPaySettings> AutoPaySettings { get; set; } = new List<AutoPaySettings>();

        public IEnumerable<QuickLinkItems> QuickLinks { get; set; }

        public IEnumerable<QuickLinkSchoolCardItems> SiteQuickLinks { get; set; }

        public int QuickLinksTotalCount { get; set; }

        public int InvoiceCount { get; set; }

        public IEnumerable<string> ClientsCanTransferBalance { get; set; }

        public RegisterGreenLightAccount RegisterGreenLightAccount { get; set; }

        public bool EnableGreenLight { get; set; }

        public bool IsUnlinkedCardExecuted { get; set; }

        public bool DisplayStore { get; set; }

        public bool DisplayMeals { get; set; }

        public bool DisplayInvoice { get; set; }

        public bool DisplaySELROZOActivities { get; set; }

        public Student EventStudentSelected { get; set; }

        public List<BasketItem> EventItems { get; set; } = new List<BasketItem>();

        public District SelectedStoreDistrict { get; set; }

        public string FamilyPassBenefitsUrl { get; set; }

        public decimal FamilyPassDiscountAmount { get; set; }

        public bool IsRedirectedFromFamilyPassConfirmation { get; set; }

        /// <summary>
        /// "all", "none" or "unverified".
        /// </summary>
        public string EnableCreditCardCVV { get; set; }
    }
}
