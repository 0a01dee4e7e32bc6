using System;
using System.Windows.Input;
using SylaTra.Application.Common.Interfaces;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// One step of the sign-up wizard; GetDescription gives the text its summary card shows.
    /// </summary>
    public interface ISignupStep : IStep
    {
        bool IsValid { get; }
        string GetDescription();
    }

    /// <summary>
    /// A summary card on the sign-up finish step; EditCommand calls OnEdit with EditStep to go back
    /// to that step.
    /// </summary>
    public interface ISignUpResult
    {
        string Icon { get; }
        string Header { get; }
        string SubHeader { get; }
        int EditStep { get; }
        Action<int> OnEdit { get; set; }
        ICommand EditCommand { get; }
    }
}
