/*
 * Builds the summary card for the security step, like the account card but with a shield icon and
 * an edit target of 1; the subheader is read from the given step's description once, at
 * construction.
 */
using System;
using System.Windows.Input;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.ViewModels;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
    public class SecurityResultStep : ISignUpResult
    {
        public SecurityResultStep(ISignupStep step)
        {
            SubHeader = step.GetDescription();
        }

        public string Icon => "resource://SylaTra.Application.Views.Svgs.shield.svg";
        public string Header => BaseFormsViewModel.TextProvider.GetText(string.Empty, "SignUp", "Security");
        public string SubHeader { get;  }
        public int EditStep => 1;
        public Action<int> OnEdit { get; set; }

        public ICommand EditCommand => new Command(() => {
            OnEdit.Invoke(EditStep);
        });

    }
}
