/*
 * Carries one Student value in a get-and-set property, bundled as a parameter object.
 */
namespace SylaTra.ViewModel.ViewModels
{
    using SylaTra.Application.Common.Models;

    public class StudentDetailViewModelParameters
    {
        public Student Student
        {
            get;
            set;
        }
    }
}
