/*
 * Routes push notifications to screens. A low-balance notice opens the add-funds screen for the
 * matching student, and an invoice reminder opens the invoice payment screen.
 */
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.ViewModel;
using SylaTra.ViewModel.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SylaTra.Application.Notifications
{
    public class NotificationHub : NotificationHubBase
    {
        /// <summary>
        /// Parameter key whose value is matched against each session student's StudentSID.
        /// </summary>
        private const string STUDENTKEY_KEY = "studentKey";

        public override void ProcessNotification(PushNotificationType notification, Dictionary<string, string> parameters)
        {
            switch (notification)
            {
                case PushNotificationType.LowBalance:
                    // A low-balance notice that has no student key is silently ignored.
                    if (parameters.ContainsKey(STUDENTKEY_KEY))
                    {
                        Log.Debug("Low Balance notification detected. Handling notification.");
                        this.ProcessLowBalanceNotificationMessage(parameters[STUDENTKEY_KEY]);
                    }
                    break;
                case PushNotificationType.InvoiceReminder:
                    this.ProcessInvoiceReminderNotificationMessage();
                    break;
            }
        }

        /// <summary>
        /// Async void means navigation runs fire-and-forget, and ProcessNotification returns before
        /// it finishes.
        /// </summary>
        private async void ProcessLowBalanceNotificationMessage(string studentKey)
        {
            var vm = Ioc.Construct<AddFundsViewModel>();
            // Case-sensitive match; if the session has no students or none matches, no screen is
            // shown.
            var student = SystemConfiguration.SessionState.Students?.Where(s => string.Compare(s.StudentSID, studentKey) == 0)?.FirstOrDefault();
            if (student != null)
            {
                var lastFundedAmount = student.LastFundedAmount;
                vm.LowBalanceNotification(studentKey, lastFundedAmount);

                // The student key and last funded amount are also passed as a Tuple navigation
                // parameter.
                await Ioc.Resolve<INavigationService>().PushAsync(typeof(AddFundsViewModel), new Tuple<string, decimal>(studentKey, lastFundedAmount));
            }
        }

        private async void ProcessInvoiceReminderNotificationMessage()
        {
            await Ioc.Resolve<INavigationService>().PushAsync(typeof(PayInvoicesViewModel));
        }
    }
}
