using System.Linq;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Helpers;
using SylaTra.Application.Common.Logging;
using SylaTra.Application.Common.Messages;
using SylaTra.Application.Common.Models;
using SylaTra.Application.Common.ViewModels;
using SylaTra.ViewModel.Helpers;
using Xamarin.Forms;
using static SylaTra.Application.Common.SystemConfiguration;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TinyMessenger;

namespace SylaTra.ViewModel.ViewModels
{
    public class MessagesViewModel : RefreshableFormsViewModel, IQueryAttributable
    {
        private const int MaxLength = 60;

        private static string TruncateString(string text, int maxLength)
        {
            Log.Debug("[MessagesViewModel] TruncateString.");

            if (text.Length <= maxLength)
                return text;

            Log.Debug("[MessagesViewModel] TruncateString Completed.");

            return text.Substring(0, maxLength);
        }

        private AsyncCommand<Message> _selectMessageCommand;

        private TinyMessageSubscriptionToken _alertChange;


        private ObservableCollection<Message> _messages = new ObservableCollection<Message>();
        public MessagesViewModel(ITinyMessengerHub hub)
        {
            _alertChange = hub?.Subscribe<AlertCountMessage>(async msg =>
            {
                await this.Refresh();
            });
        }

        private void UpdateMessages()
        {
            Log.Debug("[MessagesViewModel] UpdateMessages.");

            if (SystemConfiguration.CachedMessages != null)
            {
                var newItems = SystemConfiguration.CachedMessages.Where(m => !m.HasDismissed).Select(m =>
                {
                    var message = m.Clone();
                    message.Title = TruncateString(m.Title, MaxLength);
                    message.Content = m.Content;
                    return message;
                });
                Messages = new ObservableCollection<Message>(newItems);
            }

            Log.Debug("[MessagesViewModel] UpdateMessages Completed.");
        }

        public override Task Start()
        {
            Log.Debug("[MessagesViewModel] Start.");

            int messageCountFromService = 0;

            return this.DoApiWorkAsync(client =>
            {
                messageCountFromService = client.GetMessages(SessionState.SecurityContext.SessionToken, new (), false).Count();

            }, async args =>
            {
                if (messageCountFromService > 0 && (SystemConfiguration.CachedMessages?.Count() ?? 0) == 0)
                    await RefreshMessages();
                else
                    UpdateMessages();

                Log.Debug("[MessagesViewModel] Start Completed.");
                await base.Start();
            });
        }

        private async Task RefreshMessages()
        {
            await this.DoApiWorkAsync(client =>
            {
                var messages = (client.GetMessages(SessionState.SecurityContext.SessionToken, new (), true) ??
                        Enumerable.Empty<Message>()).ToList();

                foreach (var message in messages)
                {
                    if (SystemConfiguration.ReadMessages.ContainsKey(message.MessageKey))
                    {
                        message.HasRead = true;
                    }

                    if (SystemConfiguration.DismissedMessages.ContainsKey(message.MessageKey))
                    {
                        message.HasDismissed = true;
                    }
                }

                SystemConfiguration.CachedMessages = messages;
            }, args =>
            {
                UpdateMessages();
                _messenger?.Publish(new AlertCountMessage(this) { BadgeCount = SystemConfiguration.UnreadMessagesCount });
                RaisePropertyChanged(() => HasMessages);
                RaisePropertyChanged(() => Messages);
            });
        }

        public override async Task Refresh()
        {
            Log.Debug("[MessagesViewModel] Refresh.");

            await base.Refresh();

            UpdateMessages();
            RaisePropertyChanged(() => HasMessages);
            RaisePropertyChanged(() => Messages);

            Log.Debug("[MessagesViewModel] Refresh Completed.");
        }

        public ObservableCollection<Message> Messages
        {
            get => _messages;
            set
            {
                _messages = value;
                RaisePropertyChanged(() => Messages);
                RaisePropertyChanged(() => HasMessages);
            }
        }

        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            if (!query.ContainsKey("parameter"))
                return;

            if (ParameterHelper.Instance.TryGetParameter(query["parameter"],
                    out Message outputMessage))
            {
                AsyncHelpers.RunSync(Refresh);
            }
        }

        public bool HasMessages => this.Messages?.Count > 0;

        public AsyncCommand<Message> SelectMessageCommand =>
            _selectMessageCommand ?? (_selectMessageCommand = new AsyncCommand<Message>(msg => ShowViewModel<MessageDetailViewModel>(new MessageDetailViewModelParameters(msg, SystemConfiguration.UnreadMessagesCount))));
    }
}
