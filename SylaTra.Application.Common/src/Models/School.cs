namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Key and Value expose SchoolSID and SchoolName for search.
    /// </summary>
    public class School : ISearchValue
    {
        public string SchoolSID { get; set; }
        public string SchoolNumber { get; set; }
        public string SchoolName { get; set; }

        public string Key => SchoolSID;
        public string Value => SchoolName;
        public object AssociatedObject => this;
    }
}
