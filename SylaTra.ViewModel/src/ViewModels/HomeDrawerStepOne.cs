/*
 * Backs the first home drawer step. It holds the student picked in the UI and two display values,
 * each stored through SetProperty. It also exposes a command that hands SelectedStudent, as it
 * stands when the command runs (null included), to a callback.
 */
using SylaTra.Application.Common.ViewModels;
using System;
using System.Windows.Input;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Models;
using SylaTra.ViewModel.Models;
using Xamarin.Forms;


namespace SylaTra.ViewModel.ViewModels;

public class HomeDrawerStepOne : ObservableViewModel, IStep
{
    public int Step => 1;

    public string Title => "SylaTra";

    public bool IsValid => true;
    
    public HomeDrawerStepOne(Action<Student> selectedStudentCommand)
    {
        this.SelectedStudentCommand = selectedStudentCommand;
    }

    private bool _canAddSelectedStudent;
    public bool CanAddSelectedStudent
    {
        get => this._canAddSelectedStudent;
        set => this.SetProperty(ref this._canAddSelectedStudent, value);
    }

    private string _addStudentSubHeader;
    public string AddStudentSubHeader
    {
        get => this._addStudentSubHeader;
        set => this.SetProperty(ref this._addStudentSubHeader, value);
    }

    
     private Student _selectedStudent;
     public Student SelectedStudent
     {
         get => this._selectedStudent;
         set => this.SetProperty(ref this._selectedStudent, value);
     }

     /// <summary>
     /// The command reads this property on every run, so replacing the callback after construction
     /// redirects the command at once.
     /// </summary>
     public Action<Student> SelectedStudentCommand { get; set; }

     private ICommand _addSelectedStudentCommand;
     /// <summary>
     /// Created on first read and cached, so every binding shares one command instance.
     /// </summary>
     public ICommand AddSelectedStudentCommand => this._addSelectedStudentCommand ?? (this._addSelectedStudentCommand = new Command(() =>
     {
         this.SelectedStudentCommand(this.SelectedStudent);
     }));

}
