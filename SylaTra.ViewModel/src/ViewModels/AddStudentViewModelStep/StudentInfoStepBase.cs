using System;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels.AddStudentViewModelStep
{
    /// <summary>
    /// Step 4, the form for the student's details. The form is itself the StudentInfo that the
    /// summary and the completed step show.
    /// </summary>
    public abstract class StudentInfoStepBase : AddStudentStepBase
    {
        protected StudentInfoStepBase(Action<int> navAction) : base(navAction)
        {
            FirstName = Required(BaseFormsViewModel.TextProvider.GetText<SignUpViewModel>("FirstRequired"));
            LastName = Required(BaseFormsViewModel.TextProvider.GetText<SignUpViewModel>("LastRequired"));
            DOB = Required(BaseFormsViewModel.TextProvider.GetText<AddStudentViewModel>("DateOfBirth"));
        }

        public StudentInfoStepBase StudentInfo => this;

        public ValidationField<string> FirstName { get; }

        public ValidationField<string> LastName { get; }

        public ValidationField<string> DOB { get; }

        public override bool IsValid => IsFieldValid(FirstName) && IsFieldValid(LastName) && IsFieldValid(DOB);

        /// <summary>
        /// A field that must not be left empty, with the same message as the sign-up form while it
        /// is empty.
        /// </summary>
        protected ValidationField<string> Required(string fieldName) =>
            new ValidationField<string>(s => (!string.IsNullOrEmpty(s), string.IsNullOrEmpty(s) ? BaseFormsViewModel.TextProvider.GetText<SignUpViewModel>("NotEmpty", fieldName) : null), string.Empty, RaisePropertyChanges);

        protected static bool IsFieldValid(ValidationField<string> field) => !string.IsNullOrEmpty(field.Value) && field.IsValid;
    }

    public class StudentInfoStep : StudentInfoStepBase, IKnowStudentInfo
    {
        public StudentInfoStep(Action<int> navAction) : base(navAction)
        {
            StudentId = Required(BaseFormsViewModel.TextProvider.GetText<AddStudentViewModel>("StudentID"));
        }

        public ValidationField<string> StudentId { get; }

        public override bool IsValid => base.IsValid && IsFieldValid(StudentId);
    }

    /// <summary>
    /// The request form; School is the one picked on the summary, if any.
    /// </summary>
    public class RequestStudentInfoStep : StudentInfoStepBase, IRequestInfo
    {
        public RequestStudentInfoStep(Action<int> navAction, School school) : base(navAction)
        {
            School = school;
            Email = Required(BaseFormsViewModel.TextProvider.GetText<AddStudentViewModel>("Email"));
            Comment = new ValidationField<string>(null, string.Empty, RaisePropertyChanges);
        }

        public School School { get; }

        public ValidationField<string> Email { get; }

        public ValidationField<string> Comment { get; }

        public override bool IsValid => base.IsValid && IsFieldValid(Email);
    }
}
