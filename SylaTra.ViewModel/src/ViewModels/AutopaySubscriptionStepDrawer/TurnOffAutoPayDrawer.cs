/*
 * Wraps two callbacks given at construction as the confirm and cancel commands of a drawer that
 * reports step 1. It keeps no other state.
 */
using System;
using System.Windows.Input;
using SylaTra.Application.Common.Interfaces;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels.AutopaySubscriptionStepDrawer
{
    /// <summary>
    /// Drawer 1: asks to confirm turning automatic payments off.
    /// </summary>
    public class TurnOffAutoPayDrawer : IStep
    {
        private readonly Action _confirm;
        private readonly Action _cancel;

        public TurnOffAutoPayDrawer(Action confirm, Action cancel)
        {
            _confirm = confirm;
            _cancel = cancel;
        }

        public int Step => 1;

        /// <summary>
        /// A fresh Command on each read, around the same stored action.
        /// </summary>
        public ICommand ConfirmCommand => new Command(_confirm);

        public ICommand CancelCommand => new Command(_cancel);
    }
}
