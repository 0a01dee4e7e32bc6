/*
 * Fills a confirmation screen from parameters stored in ParameterHelper under the name of
 * FamilyPassConfirmationViewModelParameters. It sets the renewal date, payment method text and
 * amount, and marks the session as redirected. If the lookup fails or FamilyPass is null, it
 * instead navigates back. Its commands close the screen to home, open the benefits URL, or open
 * EditProfileViewModel flagged as coming from Family Pass.
 */
using System;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Models;
using static SylaTra.Application.Common.SystemConfiguration;
using SylaTra.Application.Common.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace SylaTra.ViewModel.ViewModels
{
    public class FamilyPassConfirmationViewModel : BaseFormsViewModel
    {
        #region Fields
        private ICommand _closeCommand;
        private decimal _familyPassAmount;
        private string _familyPassTrialEndDate;
        private ICommand _goToFamilyPassCommand;
        private ICommand _manageMembershipCommand;
        private string _selectedPaymentMethodText;
        #endregion

        public FamilyPassConfirmationViewModel()
        {
            // A failed lookup and a null FamilyPass both skip this branch and fall through to back
            // navigation.
            if (ParameterHelper.Instance.TryGetParameter(nameof(FamilyPassConfirmationViewModelParameters),
                out FamilyPassConfirmationViewModelParameters parameters) && parameters.FamilyPass != null)
            {
                // Gives the full month name, a two-digit day and a four-digit year, using the
                // current culture.
                FamilyPassTrialEndDate =
                    parameters.FamilyPass.FamilyPassNextRenewalDate.ToString("MMMM dd, yyyy");
                // The null-conditional accesses pass nulls into the text template when no payment
                // method was supplied.
                SelectedPaymentMethodText = TextProvider.GetText<FamilyPassConfirmationViewModel>(
                    "PaymentMethodText",
                    parameters.SelectedPaymentMethod?.AccountTypeText,
                    parameters.SelectedPaymentMethod?.AccountNumber);
                FamilyPassAmount = parameters.FamilyPass.FamilyPassNextRenewalAmount;
                // Within this branch FamilyPass is non-null, so the flag is always set to true.
                SessionState.IsRedirectedFromFamilyPassConfirmation = parameters.FamilyPass != null;
                // Returning here keeps a valid screen from being navigated away.
                return;
            }

            // Navigation is queued on the main thread rather than awaited, so the constructor
            // completes and Shell then goes back one level.
            MainThread.BeginInvokeOnMainThread(() => Shell.Current.GoToAsync(".."));
        }

        #region Properties
        public string FamilyPassTrialEndDate
        {
            get => _familyPassTrialEndDate;
            set => SetProperty(ref _familyPassTrialEndDate, value);
        }

        public string SelectedPaymentMethodText
        {
            get => _selectedPaymentMethodText;
            set => SetProperty(ref _selectedPaymentMethodText, value);
        }
        #endregion

        #region Commands
        /// <summary>
        /// The command is created on first access and reused afterwards. Popping to root runs
        /// before the absolute route so home is reached from a cleared stack.
        /// </summary>
        public ICommand CloseCommand => _closeCommand ??= new AsyncCommand(async () =>
        {
            await PopToRoot();
            await Shell.Current.GoToAsync("//main/home");
        }, false);

        public ICommand GoToFamilyPassCommand => _goToFamilyPassCommand ??= new AsyncCommand(async () =>
        {
            await Browser.OpenAsync(SessionState.FamilyPassBenefitsUrl);
        }, false);

        public ICommand ManageMembershipCommand => _manageMembershipCommand ??= new AsyncCommand(async () =>
        {
            // The flag tells the edit-profile screen that it was opened from Family Pass.
            await ShowViewModel<EditProfileViewModel>(
                new ProfileDetailViewModelParameters
                {
                    IsRedirectedFromFamilyPass = true
                }
            );
        }, false);

        public decimal FamilyPassAmount
        {
            get => _familyPassAmount;
            set => SetProperty(ref _familyPassAmount, value);
        }

        #endregion
    }

    public class FamilyPassConfirmationViewModelParameters
    {
        public PaymentMethod SelectedPaymentMethod { get; set; }
        public FamilyPass FamilyPass { get; set; }
    }
}
