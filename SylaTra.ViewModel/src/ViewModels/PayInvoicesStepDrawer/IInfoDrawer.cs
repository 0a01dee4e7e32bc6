/*
 * Describes an information drawer step with an icon, a header, an editable description and a
 * single button.
 */
using System;
using System.Windows.Input;
using SylaTra.Application.Common.Interfaces;
using Telerik.XamarinForms.DataControls;

namespace SylaTra.ViewModel.ViewModels.PayInvoicesStepDrawer
{
    public interface IInfoDrawer : IStep
    {
        string Icon { get; }
        string Header { get; }
        string Description { get; set; }
        string ButtonText { get; }
        /// <summary>
        /// The button's click is exposed both as a plain delegate and as an ICommand.
        /// </summary>
        Action ButtonClickAction { get; }
        ICommand ButtonClickCommand { get; }
    }
}
