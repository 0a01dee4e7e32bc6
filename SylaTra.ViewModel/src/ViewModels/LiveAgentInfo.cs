/*
 * Holds a name and email form for starting a live chat and decides when it can be submitted. Each
 * setter raises IsValid and refreshes ChatCommand's CanExecute, so the command is enabled once all
 * three fields are filled and the email matches the pattern. ChatCommand checks the network, then
 * either opens the AWS chat screen or starts a provider chat and calls ChatStarted.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.ViewModels;
using SylaTra.Localization.Interfaces;
using System.Text.RegularExpressions;
using static SylaTra.Application.Common.Global;
using SylaTra.Application.Common.Logging;
using SylaTra.ViewModel.ViewModels.Chat;

namespace SylaTra.ViewModel.ViewModels
{
    public class LiveAgentInfo : NavigatableViewModel
    {
        #region Constants

        const string emailRegex = @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

        #endregion

        #region Variable Declarations

        private ICommand _chatCommand;
        private string _firstName;
        private string _lastName;
        private string _email;

        #endregion

        #region Properties

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                _firstName = value;
                RaisePropertyChanged(nameof(FirstName));

                UpdateIsValid();
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                _lastName = value;
                RaisePropertyChanged(nameof(LastName));

                UpdateIsValid();
            }
        }

        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                RaisePropertyChanged(nameof(Email));

                UpdateIsValid();
            }
        }

        /// <summary>
        /// Called only after a provider chat starts, never on the AWS path; the disclaimer screen
        /// sets it to close its drawer.
        /// </summary>
        public Action ChatStarted { get; set; }

        /// <summary>
        /// Example: FirstName "Ann", LastName "Lee" and an empty Email give false without running
        /// the regex, because the checks short-circuit.
        /// </summary>
        public bool IsValid => !string.IsNullOrEmpty(FirstName) && !string.IsNullOrEmpty(LastName) && !string.IsNullOrEmpty(Email) && Regex.IsMatch(Email, emailRegex, RegexOptions.IgnoreCase);
        #endregion

        #region Methods

        /// <summary>
        /// Reading ChatCommand here creates the command on the first field change if it does not
        /// exist yet, and then asks it to re-evaluate its IsValid gate.
        /// </summary>
        void UpdateIsValid()
        {
            RaisePropertyChanged(() => IsValid);
            if (ChatCommand is AsyncCommand command)
            {
                command.ChangeCanExecute();
            }
        }

        #endregion

        #region Commands

        public ICommand ChatCommand => _chatCommand ?? (_chatCommand = new AsyncCommand(async () =>
        {
            Ioc.TryResolve<INetworkAvailability>(out var networkAvailable);
            // A missing network service yields false, so it counts as offline and the dialog is
            // shown instead of a chat.
            if (!await (networkAvailable?.CheckAsync() ?? Task.FromResult(false)))
            {
                Log.Debug("[LiveAgentViewModel] Connection Check Failed");
                Ioc.TryResolve<IMessageDialog>(out var message);
                Ioc.TryResolve<Localization.Interfaces.ITextProvider>(out var textProvider);

                message?.DismissAll();
                message?.SendMessage(textProvider.GetText<LiveAgentViewModel>("hL8Qpa83N0"), textProvider.GetText<LiveAgentViewModel>("jMkm6Z0IcY"));
            }
            else
            {
                // The AWS path passes the three values as a tuple under the "Chat" key and
                // navigates; it tracks no event and does not call ChatStarted.
                if (Settings.AwsConfig.AwsChatEnabled)
                {
                    ParameterHelper.Instance.SetParameter("Chat", (FirstName, LastName, Email));
                    await this.ShowViewModel<AwsChatViewModel>();
                }
                else
                {                     
                    Ioc.TryResolve<IChatProvider>(out var chatProvider);
                    Ioc.TryResolve<IEventTracker>(out var analytics);

                    analytics?.TrackEvent("LiveAgentChat", "Started", "Form");
                    chatProvider?.StartChat(FirstName, LastName, Email);                    

                    ChatStarted?.Invoke();
                }
            }
        }, () => IsValid));

        #endregion
    }
}
