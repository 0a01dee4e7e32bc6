namespace SylaTra.ViewModel.ViewModels.AddStudentViewModelStep
{
    /// <summary>
    /// What the parent enters to add a student whose ID they know.
    /// </summary>
    public interface IKnowStudentInfo
    {
        ValidationField<string> FirstName { get; }
        ValidationField<string> LastName { get; }
        ValidationField<string> StudentId { get; }
        ValidationField<string> DOB { get; }
    }

    /// <summary>
    /// What the parent enters to request a student's ID from the district.
    /// </summary>
    public interface IRequestInfo
    {
        ValidationField<string> FirstName { get; }
        ValidationField<string> LastName { get; }
        ValidationField<string> DOB { get; }
        ValidationField<string> Email { get; }
        ValidationField<string> Comment { get; }
    }
}
