/*
 * Runs a live chat through Amazon Connect for the parent named in the "Chat" parameter. Start
 * first opens a chat contact under the parent's display name. It then uses that contact's
 * participant token to create a participant connection and keeps the connection token. Every later
 * call (sending, reading the transcript, disconnecting) uses that token and the participant
 * client. After each send the whole transcript is fetched again and replaces Items, so the list
 * mirrors the service's record rather than local state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Amazon.Connect;
using Amazon.Connect.Model;
using Amazon.ConnectParticipant;
using Amazon.ConnectParticipant.Model;
using SylaTra.Application.Common;
using SylaTra.Application.Common.ViewModels;
using Telerik.XamarinForms.ConversationalUI;
using static SylaTra.Application.Common.Global;

namespace SylaTra.ViewModel.ViewModels.Chat
{
    /// <summary>
    /// The AWS chat, opened for the parent whose name and email the caller left under "Chat".
    /// Start starts a chat contact on the instance and contact flow of Settings.AwsConfig and
    /// connects the parent to it; End disconnects.
    /// </summary>
    public class AwsChatViewModel : BaseFormsViewModel
    {
        private AmazonConnectParticipantClient _participantClient;
        private string _connectionToken;
        private ObservableCollection<TextMessage> _items = new ObservableCollection<TextMessage>();
        private ICommand _sendMessageCommand;

        public AwsChatViewModel()
        {
            // The parameter is read once here, so the names are fixed for the life of the view
            // model.
            ParameterHelper.Instance.TryGetParameter("Chat", out (string firstName, string lastName, string email) chat);
            FirstName = chat.firstName;
            LastName = chat.lastName;
            Email = chat.email;
        }

        public string FirstName { get; }

        public string LastName { get; }

        public string Email { get; }

        /// <summary>
        /// The conversation as the chat's transcript holds it.
        /// </summary>
        public ObservableCollection<TextMessage> Items
        {
            get => _items;
            private set
            {
                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        public ICommand SendMessageCommand => _sendMessageCommand ?? (_sendMessageCommand = new AsyncCommand<string>(text => DoApiWorkAsync(_ =>
        {
            // The send is waited on before the transcript is read, so the new message is included
            // in it.
            _participantClient.SendMessageAsync(new SendMessageRequest { ConnectionToken = _connectionToken, Content = text, ContentType = "text/plain" }).Wait();
            LoadTranscript();
        })));

        public override async Task Start()
        {
            var config = Settings.AwsConfig;
            await DoApiWorkAsync(_ =>
            {
                // Opened with the configured instance and contact flow. Only the returned
                // participant token is used, to create the connection below.
                var contact = new AmazonConnectClient(config.AccessKey, config.SecretAccessKey).StartChatContactAsync(new StartChatContactRequest
                {
                    InstanceId = config.InstanceId,
                    ContactFlowId = config.ContactFlowId,
                    ParticipantDetails = new ParticipantDetails { DisplayName = $"{FirstName} {LastName}" }
                }).Result;
                _participantClient = new AmazonConnectParticipantClient(config.AccessKey, config.SecretAccessKey);
                // CONNECTION_CREDENTIALS asks for the connection token that the send, transcript
                // and disconnect calls all pass.
                _connectionToken = _participantClient.CreateParticipantConnectionAsync(new CreateParticipantConnectionRequest
                {
                    ParticipantToken = contact.ParticipantToken,
                    Type = new List<string> { "CONNECTION_CREDENTIALS" }
                }).Result.ConnectionCredentials.ConnectionToken;
                LoadTranscript();
            });
            await base.Start();
        }

        public override async Task End()
        {
            // Skipped when Start never obtained a token, for example when opening the contact
            // failed.
            if (_connectionToken != null)
                await _participantClient.DisconnectParticipantAsync(new DisconnectParticipantRequest { ConnectionToken = _connectionToken });
            await base.End();
        }

        private void LoadTranscript()
        {
            var transcript = _participantClient.GetTranscriptAsync(new GetTranscriptRequest { ConnectionToken = _connectionToken }).Result.Transcript;
            // Each transcript item becomes a message whose author is the item's display name and
            // whose text is its content.
            Items = new ObservableCollection<TextMessage>(transcript.Select(item => new TextMessage { Author = new Author { Name = item.DisplayName }, Text = item.Content }));
        }
    }
}
