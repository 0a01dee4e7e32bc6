/*
 * A screen model offering three actions for adding funds, plus a flag telling whether automatic
 * payment is on. The add-money and auto-pay commands just open their screens. The transfer command
 * works in two phases joined by a shared list. An API work step collects the client keys whose
 * district permits balance transfer and whose feature flag is on. A completion step then either
 * shows a message or opens the transfer screen with those keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Models;
using static SylaTra.Application.Common.SystemConfiguration;
using SylaTra.Application.Common.ViewModels;
using SylaTra.Application.Common.Interfaces;
using SylaTra.FeatureFlags.Common;
using AsyncCommand = SylaTra.Application.Common.AsyncCommand;
using SylaTra.ViewModel.Helpers;

namespace SylaTra.ViewModel.ViewModels
{
    public class AddFundsMainViewModel : RefreshableFormsViewModel
    {
        private readonly IMessageDialog _messageDialog;
        public AddFundsMainViewModel()
        {
            // Resolved once here so the transfer command's completion step can show its messages
            // through it.
            _messageDialog = Ioc.Resolve<IMessageDialog>();
        }
        private ICommand _addMoneyCommand;
        /// <summary>
        /// Built on first read and kept in the field, so later reads return the same command
        /// instance.
        /// </summary>
        public ICommand AddMoneyCommand => _addMoneyCommand ?? (_addMoneyCommand = new AsyncCommand(async () =>
        {
            await ShowViewModel<AddFundsViewModel>();
        }));

        private ICommand _transferMoneyCommand;
        public ICommand TransferMoneyCommand => _transferMoneyCommand ?? (_transferMoneyCommand = new AsyncCommand(async () =>
        {
            // Filled by the work delegate and read afterwards by the completion delegate, which
            // shares it through the closure.
            List<string> clientsCanTransferBalance = new List<string>();

            await this.DoApiWorkAsync(delegate (IEndpointClient client)
            {
                // Distinct means one flag query per client. For example, three students with keys
                // A, A and B lead to two queries.
                IEnumerable<string> clientKeys = SessionState.Students.Select(s => s.ClientKey).Distinct();

                foreach (string clientKey in clientKeys)
                {
                    District district = SessionState.AssociatedDistricts.FirstOrDefault(d => d.DistrictKey == clientKey);

                    // The feature flag is fetched only for districts that allow the request, so a
                    // key is added only when both conditions hold.
                    if (district.CanRequestStudentBalanceTransfer)
                    {
                        bool canUse = client.GetFeatureFlag(FeatureFlags.Common.FeatureFlags.StudentBalanceTransfer, SessionState.SecurityContext.SessionToken, clientKey);
                        if (canUse)
                        {
                            clientsCanTransferBalance.Add(clientKey);
                        }
                    }
                }
            }, async delegate (Task arg)
             {
                 if (arg.IsFaulted)
                 {
                     // An expired session logs out and skips every message; other faults show
                     // the error, as the keys collected before the failure are not all there is.
                     if (arg.Exception?.InnerException is CALNOREN.JsonService.Client.NotAuthenticatedException)
                     {
                         this.Logout(true);
                         return;
                     }
                     _messageDialog.SendMessage(TextProvider.GetText<BaseFormsViewModel>(LocalizationKeys.ERROR_UNKNOWN));
                     return;
                 }

                 // This message depends only on district settings.
                 if (!SessionState.AssociatedDistricts.Any(d => d.CanRequestStudentBalanceTransfer))
                 {
                     _messageDialog.SendMessage(TextProvider.GetText<AppShellViewModel>("gLJyb2crjl"));
                 }
                 else
                 {
                     // Counts students, not clients. For example, with students under keys A, B
                     // and C and only A eligible, the count is 1, so the message is shown.
                     if (SessionState.Students.Count(s => clientsCanTransferBalance.Contains(s.ClientKey)) < 2)
                     {
                         _messageDialog.SendMessage(TextProvider.GetText<AppShellViewModel>("QGTvy3hzon"));
                     }
                     else if (!SessionState.Students.Any(s => clientsCanTransferBalance.Contains(s.ClientKey) && s.Balance > 0))
                     {
                         _messageDialog.SendMessage(TextProvider.GetText<AppShellViewModel>("NU4PFNo63Y"));
                     }
                     else
                     {
                         await ShowViewModel<TransferStudentBalanceViewModel>(new TransferStudentBalanceViewModelParameters()
                         { ClientKeys = clientsCanTransferBalance });
                     }
                 }
             });
        }));
        private ICommand _autoPayCommand;
        public ICommand AutoPayCommand => _autoPayCommand ?? (_autoPayCommand = new AsyncCommand(async () =>
        {
            await ShowViewModel<MealMoneyAutoPaySettingsViewModel>();
        }));
        /// <summary>
        /// Status is compared exactly with "enabled", and an empty settings collection gives false.
        /// </summary>
        public bool AutoPayEnabled => SessionState.AutoPaySettings.Any(x => x.Status == "enabled");
    }
}
