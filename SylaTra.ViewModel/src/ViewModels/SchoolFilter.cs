namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// A school whose store can be shown, from a student's enrolment: the card on the store
    /// landing screen and the "SchoolFilters" parameter of the store.
    /// </summary>
    public class SchoolFilter
    {
        public string DistrictId { get; set; }
        public string DistrictName { get; set; }
        public string FilterID { get; set; }
        public string SchoolID { get; set; }
        public string SchoolName { get; set; }
        public string ClientKey { get; set; }
    }
}
