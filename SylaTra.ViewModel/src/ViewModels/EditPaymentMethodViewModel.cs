/*
 * Edits a saved payment method: Save sends the whole PaymentMethod with the session token, and
 * Delete sends only its key. Both run through DoApiWorkAsync, which runs the first delegate with
 * the API client and then the continuation. A success pops this view model back to its caller with
 * PaymentMethod as the result. A failure leaves the screen open with an error message.
 * PaymentMethod comes from the navigation parameter in OnParameterChange, so both commands rely on
 * it being set before they run.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Models;
using static SylaTra.Application.Common.SystemConfiguration;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Changes the name, billing address or expiry of a saved method (UpdatePaymentMethod), or
    /// deletes it (DeletePaymentMethod); either way the screen returns with the method.
    /// </summary>
    public class EditPaymentMethodViewModel : PaymentMethodViewModelBase
    {
        private ICommand _saveCommand;
        private ICommand _deleteCommand;

        public override string Title => TextProvider.GetText<EditPaymentMethodViewModel>("EditPaymentMethod");

        public ICommand SaveCommand => _saveCommand ??= new AsyncCommand(async () =>
        {
            Log.Debug("[EditPaymentMethodViewModel] SaveCommand.");
            // Set inside the API delegate and read by the continuation. It stays false when the
            // update call throws before assigning it, so that case shows the unknown-error text.
            var updated = false;

            await DoApiWorkAsync(client =>
            {
                updated = client.UpdatePaymentMethod(PaymentMethod, SessionState.SecurityContext.SessionToken);
            }, async task =>
            {
                if (updated)
                    await PopViewModel(PaymentMethod);
                else
                    _messageDialog.SendMessage(TextProvider.GetText<EditPaymentMethodViewModel>(LocalizationKeys.ERROR_UNKNOWN));
            });

            Log.Debug("[EditPaymentMethodViewModel] SaveCommand Completed.");
        });

        public ICommand DeleteCommand => _deleteCommand ??= new AsyncCommand(async () =>
        {
            Log.Debug("[EditPaymentMethodViewModel] DeleteCommand.");
            // Stays null if the delete call throws before returning, which the continuation treats
            // as a failure.
            DeletePaymentModel result = null;

            await DoApiWorkAsync(client =>
            {
                result = client.DeletePaymentMethod(PaymentMethod.PaymentMethodKey, SessionState.SecurityContext.SessionToken);
            }, async task =>
            {
                // A null result and a false Succeeded both keep the screen open. The service's own
                // Message is shown when present; otherwise the generic unknown-error text is
                // shown.
                if (result?.Succeeded ?? false)
                    await PopViewModel(PaymentMethod);
                else
                    _messageDialog.SendMessage(result?.Message ?? TextProvider.GetText<EditPaymentMethodViewModel>(LocalizationKeys.ERROR_UNKNOWN));
            });

            Log.Debug("[EditPaymentMethodViewModel] DeleteCommand Completed.");
        });

        protected override Task OnParameterChange(PaymentMethodViewModelParameters parameter)
        {
            // Both commands read PaymentMethod, so it must be taken from the parameter before
            // either can run.
            PaymentMethod = parameter.PaymentMethod;

            return Task.CompletedTask;
        }
    }
}
