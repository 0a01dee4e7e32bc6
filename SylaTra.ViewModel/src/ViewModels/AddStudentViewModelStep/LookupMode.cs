namespace SylaTra.ViewModel.ViewModels.AddStudentViewModelStep
{
    /// <summary>
    /// How the student is being added: found in the household (AutoDetect, Direct), by student ID,
    /// or by a request for the ID.
    /// </summary>
    public enum LookupMode
    {
        Unknown,
        AutoDetect,
        ID,
        Request,
        Direct,
        Close
    }

    /// <summary>
    /// What the search drawer looks for.
    /// </summary>
    public enum SearchType
    {
        District,
        School
    }
}
