using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.ViewModels;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// The parameter tuple prefills the form; each field goes through its property setter, so
    /// validity is recomputed on arrival.
    /// </summary>
    public class LiveAgentViewModel : ParameterViewModel<(string firstName, string lastName, string email)>
    {
        private string _firstName;
        private string _lastName;
        private string _email;

        private ICommand _chatCommand;
        private ICommand _closeCommand;

        /// <summary>
        /// Matched case-insensitively; accepts a quoted local part, or dot-separated characters
        /// with no doubled dots that start and end with a letter or digit, then either a bracketed
        /// dotted IPv4 literal or a domain whose last label is 2 to 24 characters.
        /// </summary>
        private const string emailRegex =
            @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";

        /// <summary>
        /// The analytics
        /// </summary>
        private IEventTracker _analytics;
        private IMessageDialog _messageDialog;

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        /// <value>
        /// The first name.
        /// </value>
        public string FirstName { get => _firstName;
            // Every setter re-runs UpdateIsValid so the chat button enables or disables as the
            // user types.
            set
            {
                _firstName = value;
                RaisePropertyChanged(nameof(FirstName));

                // Must follow the field assignment, otherwise IsValid would be evaluated against
                // the previous value.
                UpdateIsValid();
            }
        }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        /// <value>
        /// The last name.
        /// </value>
        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                RaisePropertyChanged(nameof(LastName));

                UpdateIsValid();
            }
        }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>
        /// The email.
        /// </value>
        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                RaisePropertyChanged(nameof(Email));

                UpdateIsValid();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid => !string.IsNullOrEmpty(FirstName) &&
                               !string.IsNullOrEmpty(LastName) &&
                               !string.IsNullOrEmpty(Email) &&
                               Regex.IsMatch(Email, emailRegex, RegexOptions.IgnoreCase);

        /// <summary>
        /// Gets the chat command.
        /// </summary>
        /// <value>
        /// The chat command.
        /// </value>
        public ICommand ChatCommand => _chatCommand ??
                                       (_chatCommand = new AsyncCommand(async () =>
                                           {
                                               // Verify connection, or show non connectivity Alert message.
                                               Ioc.TryResolve<INetworkAvailability>(out var networkCheck);
                                               // If no INetworkAvailability is registered, the
                                               // null-conditional yields a null task and awaiting
                                               // it throws, so a registration is required here.
                                               if (!await networkCheck?.CheckAsync())
                                               {
                                                   Log.Debug("[LiveAgentViewModel] Connection Check Failed");
                                                   // Clears any open dialogs first so the offline alert
                                                   // is not stacked behind an earlier one.
                                                   _messageDialog?.DismissAll();
                                                   _messageDialog?.SendMessage(TextProvider.GetText<LiveAgentViewModel>("hL8Qpa83N0"),
                                                                    TextProvider.GetText<LiveAgentViewModel>("jMkm6Z0IcY"),
                                                                    null);

                                                   // Stays on the form when offline so the entered
                                                   // details are kept for a retry.
                                                   return;
                                               }

                                               // Start the chat
                                               Ioc.TryResolve<IChatProvider>(out var chatProvider);

                                               // The event is recorded before StartChat and even
                                               // when no chat provider is registered.
                                               _analytics?.TrackEvent("LiveAgentChat", "Started", "Form");

                                               // With no IChatProvider registered nothing starts,
                                               // yet the form still closes below.
                                               chatProvider?.StartChat(FirstName, LastName, Email);

                                               // Close
                                               await PopModalViewModel();
                                           },
                                           () => IsValid));

        /// <summary>
        /// Gets the close command.
        /// </summary>
        /// <value>
        /// The close command.
        /// </value>
        public ICommand CloseCommand => _closeCommand ??
                                       (_closeCommand = new AsyncCommand(async () =>
                                       {
                                           // Tracked as a close without entry regardless of what
                                           // the user typed.
                                           _analytics?.TrackEvent("LiveAgentChat", "Closed", "No Entry");

                                           await PopModalViewModel();                                           
                                       }));

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveAgentViewModel"/> class.
        /// </summary>
        public LiveAgentViewModel()
        {
            Ioc.TryResolve(out _analytics);
            Ioc.TryResolve(out _messageDialog);
        }

        /// <summary>
        /// Updates the is valid.
        /// </summary>
        private void UpdateIsValid()
        {
            RaisePropertyChanged(() => IsValid);
            // Reading ChatCommand creates it on first use, so the can-execute refresh works even
            // before the view binds it.
            if (ChatCommand is AsyncCommand command)
            {
                command.ChangeCanExecute();
            }
        }

        protected override Task OnParameterChange((string firstName, string lastName, string email) parameter)
        {
            // Setting all three fields raises validation three times; IsValid is only meaningful
            // after the last assignment.
            FirstName = parameter.firstName;
            LastName = parameter.lastName;
            Email = parameter.email;

            return Task.CompletedTask;
        }
    }
}
