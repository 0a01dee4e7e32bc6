/*
 * Backs the third home drawer step. It holds the text fields of a student entry form and two error
 * texts, all stored through SetProperty. Two commands forward to the add-more and done callbacks
 * passed to the constructor. IsValid is a constant true, so this step never reports itself
 * invalid.
 */
using System;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels;

public class HomeDrawerStepThree : ObservableViewModel, IStep
{
    public int Step => 3;

    public string Title => "SylaTra";

    public bool IsValid => true;

    private ICommand _addMoreCommand;
    /// <summary>
    /// Created once on first read and cached. It invokes AddMoreAction as set when the command
    /// runs, so a later assignment redirects it. A null action throws when the command is executed.
    /// </summary>
    public ICommand AddMoreCommand => this._addMoreCommand ?? (this._addMoreCommand = new Command(() =>
    {
        this.AddMoreAction.Invoke();
    }));

    private ICommand _doneCommand;
    public ICommand DoneCommand => this._doneCommand ?? (this._doneCommand = new Command(() =>
    {
        this.DoneAction.Invoke();
    }));


    private string _errorMessage;
    public string ErrorMessage
    {
        get => _errorMessage;
        set => this.SetProperty(ref this._errorMessage, value);
    }

    private string _firstName;

    public string FirstName
    {
        get => _firstName;
        set => this.SetProperty(ref this._firstName, value);
    }

    private string _lastName;
    public string LastName
    {
        get => _lastName;
        set => this.SetProperty(ref this._lastName, value);
    }

    private string _studentID;
    public string StudentID
    {
        get => _studentID;
        set => this.SetProperty(ref this._studentID, value);
    }

    private string _responseError;
    public string ResponseError
    {
        get => _responseError;
        set => this.SetProperty(ref this._responseError, value);
    }

    public Action AddMoreAction { get; set; }

    public Action DoneAction { get; set; }

    private bool _isAddMoreStudent;
    public bool IsAddMoreStudent
    {
        get
        {
            return _isAddMoreStudent;
        }

        set
        {
            SetProperty(ref _isAddMoreStudent, value);
        }
    }
    
    public HomeDrawerStepThree(Action addMoreAction, Action doneAction)
    {
        this.AddMoreAction = addMoreAction;
        this.DoneAction = doneAction;
    }
}
