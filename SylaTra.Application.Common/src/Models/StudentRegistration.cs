namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// A student to add to the account, also used for the household's students.
    /// </summary>
    public class StudentRegistration
    {
        public string StudentID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string DateOfBirth { get; set; }
        public string DistrictSID { get; set; }
        public string SchoolSID { get; set; }
        public string SchoolName { get; set; }
        public string SchoolNumber { get; set; }
        public bool IsSelected { get; set; }

        /// <summary>
        /// Label and value of the row shown after adding: the student ID or the date of birth.
        /// </summary>
        public string SelectedHeader { get; set; }
        public string SelectedValue { get; set; }
    }
}
