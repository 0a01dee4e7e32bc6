namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// A request to the district for a student's ID.
    /// </summary>
    public class RequestStudentId
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string DateOfBirth { get; set; }
        public string Email { get; set; }
        public string Comments { get; set; }
        public District District { get; set; }
        public School School { get; set; }
    }
}
