/*
 * Builds a new payment method that starts as a Visa, and lets the parent change its type from a
 * list that leaves out Unknown and, when the navigation parameter says so, eCheck. Saving sends
 * the method to the service with the session token. On success the screen pops and hands back the
 * method the service returned. Otherwise a message shows the service's error text, or a generic
 * error when there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CALNOREN.JsonService.Client;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Models;
using static SylaTra.Application.Common.SystemConfiguration;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Adds a card, or an eCheck account unless the caller turns eCheck off (AddPaymentMethod);
    /// the screen returns with the new method.
    /// </summary>
    public class AddPaymentMethodViewModel : PaymentMethodViewModelBase
    {
        /// <summary>
        /// Starts true, so eCheck is listed until OnParameterChange reads the caller's setting.
        /// </summary>
        private bool _showEcheck = true;
        private ICommand _saveCommand;

        public AddPaymentMethodViewModel()
        {
            PaymentMethod = new PaymentMethod { PaymentMethodType = PaymentMethodType.Visa };
        }

        public override string Title => TextProvider.GetText<AddPaymentMethodViewModel>("AddPaymentMethod");

        /// <summary>
        /// Rebuilt from the enum values on every read, so after _showEcheck changes a
        /// property-changed notice is enough. For example, with ShowEcheck false both Unknown and
        /// eCheck are dropped.
        /// </summary>
        public List<PaymentMethodType> PaymentMethodTypes => Enum.GetValues<PaymentMethodType>()
            .Where(t => t != PaymentMethodType.Unknown && (_showEcheck || t != PaymentMethodType.eCheck)).ToList();

        public PaymentMethodType SelectedPaymentMethodType
        {
            get => PaymentMethod.PaymentMethodType;
            set
            {
                PaymentMethod.PaymentMethodType = value;
                // IsCard depends on the type, so it is notified along with the selection.
                RaisePropertyChanged(() => SelectedPaymentMethodType);
                RaisePropertyChanged(() => IsCard);
            }
        }

        public ICommand SaveCommand => _saveCommand ??= new AsyncCommand(async () =>
        {
            Log.Debug("[AddPaymentMethodViewModel] SaveCommand.");
            PaymentMethod added = null;

            // added stays null if the call throws, and the continuation treats null as the failure
            // case.
            await DoApiWorkAsync(client =>
            {
                added = client.AddPaymentMethod(PaymentMethod, SessionState.SecurityContext.SessionToken);
            }, async task =>
            {
                // A refusal of the service comes as a JsonServiceException with its text.
                if (added != null)
                    await PopViewModel(added);
                else
                    _messageDialog.SendMessage((task.Exception?.InnerException as JsonServiceException)?.Message
                        ?? TextProvider.GetText<AddPaymentMethodViewModel>(LocalizationKeys.ERROR_UNKNOWN));
            });

            Log.Debug("[AddPaymentMethodViewModel] SaveCommand Completed.");
        });

        protected override Task OnParameterChange(PaymentMethodViewModelParameters parameter)
        {
            _showEcheck = parameter.ShowEcheck;
            RaisePropertyChanged(() => PaymentMethodTypes);

            return Task.CompletedTask;
        }
    }
}
