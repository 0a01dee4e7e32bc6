// Stands in for the AWS SDK for .NET's AmazonConnectParticipantClient (Amazon.ConnectParticipant): the customer's side of a
// chat started with AmazonConnectClient. Messages go into the contact's transcript in memory (see ChatContacts); nothing
// is sent anywhere and no agent answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Amazon.Connect;
using Amazon.ConnectParticipant.Model;

namespace Amazon.ConnectParticipant
{
    public class AmazonConnectParticipantClient
    {
        public AmazonConnectParticipantClient(string awsAccessKeyId, string awsSecretAccessKey)
        {
        }

        /// <summary>Connection credentials come back when the request asks for CONNECTION_CREDENTIALS.</summary>
        public Task<CreateParticipantConnectionResponse> CreateParticipantConnectionAsync(CreateParticipantConnectionRequest request, CancellationToken cancellationToken = default)
        {
            var token = ChatContacts.Connect(request.ParticipantToken);
            return Task.FromResult(new CreateParticipantConnectionResponse
            {
                ConnectionCredentials = request.Type?.Contains("CONNECTION_CREDENTIALS") == true ? new ConnectionCredentials { ConnectionToken = token } : null
            });
        }

        public Task<SendMessageResponse> SendMessageAsync(SendMessageRequest request, CancellationToken cancellationToken = default)
        {
            var contact = ChatContacts.Find(request.ConnectionToken);
            lock (contact.Transcript)
                contact.Transcript.Add(new Item { Content = request.Content, DisplayName = contact.DisplayName });
            return Task.FromResult(new SendMessageResponse());
        }

        public Task<GetTranscriptResponse> GetTranscriptAsync(GetTranscriptRequest request, CancellationToken cancellationToken = default)
        {
            var contact = ChatContacts.Find(request.ConnectionToken);
            lock (contact.Transcript)
                return Task.FromResult(new GetTranscriptResponse { Transcript = contact.Transcript.ToList() });
        }

        public Task<DisconnectParticipantResponse> DisconnectParticipantAsync(DisconnectParticipantRequest request, CancellationToken cancellationToken = default)
        {
            Console.WriteLine($"[AWS Connect] {ChatContacts.Find(request.ConnectionToken).DisplayName} left the chat");
            ChatContacts.Disconnect(request.ConnectionToken);
            return Task.FromResult(new DisconnectParticipantResponse());
        }
    }
}
