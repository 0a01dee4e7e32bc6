/*
 * Holds a parent's login, name, email address and profile, plus a flag recording whether the
 * profile or value-added page has loaded.
 */
namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// The signed-in parent account.
    /// </summary>
    public class Parent
    {
        public string LoginID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public ParentProfile Profile { get; set; }
        public bool ProfileOrValueAddedPageLoaded { get; set; }
    }
}
