/*
 * Hosts a single text or numeric entry whose input mask and keyboard layout depend on the bound
 * InputModalViewModel. On Android the app-wide soft-input mode is Resize while the page is shown
 * and goes back to Pan when it leaves, so the setting does not carry over to other pages. When the
 * view model's Parameter changes to an InputModalStringValue, the entry gets the mask behavior
 * that its EntryMask selects. Each entry takes focus once its native control is loaded.
 */
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.ViewModels;
using SylaTra.Application.Views.Behaviors;
using SylaTra.ViewModel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace SylaTra.Application.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InputModalPage : BaseContentPage
    {
        public InputModalPage()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Only the Android platform configuration is changed, so other platforms are unaffected.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            Xamarin.Forms.Application.Current
                    .On<Xamarin.Forms.PlatformConfiguration.Android>()
                    .UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The Resize mode applies to the whole application, so it has to be reset here.
            Xamarin.Forms.Application.Current
                    .On<Xamarin.Forms.PlatformConfiguration.Android>()
                    .UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Pan);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext is InputModalViewModel vm)
            {
                // Reacts only when Parameter changes, not when the context is first assigned.
                vm.PropertyChanged += (s, e) =>
                {
                    // Any other property change, or a Parameter that is not a string value, leaves
                    // the entry unchanged.
                    if (e.PropertyName != nameof(vm.Parameter) ||
                         !(vm.Parameter is SylaTra.ViewModel.Models.InputModalStringValue parameter))
                    {
                        return;
                    }

                    switch (vm.Parameter.EntryMask)
                    {
                        case EntryMask.Phone:
                            var maskedBehavior = new RadPhoneNumberMaskBehavior();
                            String_Entry.Behaviors.Add(maskedBehavior);
                            break;
                        case EntryMask.ZipCode:
                            var zipBehavior = new RadZipCodeBehavior();
                            String_Entry.Behaviors.Add(zipBehavior);
                            // Clearing the text first guarantees a text-changed notification,
                            // because assigning an unchanged value raises none. The new zip
                            // behavior then processes the existing value.
                            String_Entry.Text = string.Empty;
                            String_Entry.Text = parameter.Value;
                            break;
                        case EntryMask.CreditCard:
                            var creditCardBehavior = new RadCreditCardBehavior();
                            String_Entry.Behaviors.Add(creditCardBehavior);
                            break;
                        case EntryMask.ExpirationDate:
                            var expirationDateBehavior = new RadExpirationDateBehavior();
                            String_Entry.Behaviors.Add(expirationDateBehavior);
                            // Limits expiration-date input to five characters.
                            String_Entry.MaxLength = 5;
                            break;
                    }
                };
            }
        }

        /// <summary>
        /// Focus is requested only after the native control exists, so the call has a platform view
        /// to act on.
        /// </summary>
        private void String_Entry_NativeControlLoaded(object sender, System.EventArgs e)
        {
            String_Entry.Focus();
        }

        private void PART_Entry_OnNativeControlLoaded(object sender, System.EventArgs e)
        {
            // Any sender that is not a NumericInputEntry is ignored.
            var numericInputEntry = sender as Telerik.XamarinForms.Input.NumericInput.NumericInputEntry;
            if (numericInputEntry != null)
            {
                numericInputEntry.Focus();
            }
        }
    }
}
