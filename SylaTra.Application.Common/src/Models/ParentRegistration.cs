/*
 * Holds the data for registering a parent account: login, password, name, district, two security
 * question and answer pairs, and a news email preference flag.
 */
namespace SylaTra.Application.Common.Models
{
    public class ParentRegistration
    {
        public string UserLoginID { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string DistrictSID { get; set; }
        public string SecurityQuestion { get; set; }
        public string SecurityAnswer { get; set; }
        public string SecurityQuestion2 { get; set; }
        public string SecurityAnswer2 { get; set; }
        public bool UserPrefEmailNews { get; set; }
    }
}
