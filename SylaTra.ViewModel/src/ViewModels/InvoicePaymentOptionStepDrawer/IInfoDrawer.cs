/*
 * Describes an information drawer step with an icon, an editable description and a single button.
 */
using System;
using System.Windows.Input;
using SylaTra.Application.Common.Interfaces;
using Telerik.XamarinForms.DataControls;

namespace SylaTra.ViewModel.ViewModels.InvoicePaymentOptionStepDrawer
{
    public interface IInfoDrawer : IStep
    {
        string Icon { get; }
        /// <summary>
        /// This is the only member here with a setter, so the description text can be replaced
        /// after the drawer is created.
        /// </summary>
        string Description { get; set; }
        string ButtonText { get; }
        Action ButtonClickAction { get; }
        ICommand ButtonClickCommand { get; }
    }
}
