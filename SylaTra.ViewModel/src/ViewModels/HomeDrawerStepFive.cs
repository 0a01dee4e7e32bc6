using System.Threading.Tasks;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels;

/// <summary>
/// Fifth drawer step, shown for the student whose photo was just edited.
/// </summary>
public class HomeDrawerStepFive : ObservableViewModel, IStep
{
    public int Step => 5;

    private Student _student;
    public Student Student
    {
        get => _student;
        set => SetProperty(ref _student, value);
    }

    public Task Update(Student student)
    {
        Student = student;
        return Task.CompletedTask;
    }
}
