/*
 * Describes a message step that can be dismissed, extending IStep with an icon and a dismissal
 * exposed two ways.
 */
using System;
using System.Windows.Input;
using SylaTra.Application.Common.Interfaces;
using Telerik.XamarinForms.DataControls;

namespace SylaTra.ViewModel.ViewModels.CheckoutViewModelStepDrawer
{
    public interface IMessageStep : IStep
    {
        string Icon { get; }
        Action DismissAction { get; }
        ICommand DismissCommand { get; }
    }
}
