namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// A school the student is enrolled in.
    /// </summary>
    public class Enrollment
    {
        public string DistrictKey { get; set; }
        public string SchoolID { get; set; }
        public string SchoolSID { get; set; }
        public string SchoolName { get; set; }
        public string SchoolNumber { get; set; }
    }
}
