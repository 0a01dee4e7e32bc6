/*
 * Builds the summary card for the account step: a fixed icon, a localized header, and a subheader
 * copied once from the step's description at construction, so later edits to the step do not
 * change it.
 */
using System.Windows.Input;
using Xamarin.Forms;
using SylaTra.Application.Common.Interfaces;
using System;
using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels
{
    public class AccountInfoResult:ISignUpResult
    {
        public AccountInfoResult(ISignupStep step)
        {
            SubHeader = step.GetDescription();
        }

        public string Icon => "resource://SylaTra.Application.Views.Svgs.user-circle.svg";
        public string Header => BaseFormsViewModel.TextProvider.GetText(string.Empty, "SignUp", "AccountInfo");
        public string SubHeader { get;  }
        public int EditStep => 0;
        public Action<int> OnEdit { get; set; }

        /// <summary>
        /// A new command is created on each read; OnEdit must be set before it runs, and it
        /// receives 0.
        /// </summary>
        public ICommand EditCommand => new Command(() => {
            OnEdit.Invoke(EditStep);
        });

    }
}
