namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// Added means the student was already on the account. Error comes first, so
    /// default(AddStudentResult) is not a success.
    /// </summary>
    public enum AddStudentResult
    {
        Error,
        Success,
        Added,
        MultipleRecordsFound
    }
}
