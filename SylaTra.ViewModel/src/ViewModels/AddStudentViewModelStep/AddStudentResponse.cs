using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.ViewModels.AddStudentViewModelStep
{
    /// <summary>
    /// The outcome of adding one student, with the registration that was sent.
    /// </summary>
    public class AddStudentResponse
    {
        public AddStudentResult ResponseResult { get; set; }
        public StudentRegistration studentRegDirect { get; set; }
        public bool IsError { get; set; }
        public string ResponseError { get; set; }
    }
}
