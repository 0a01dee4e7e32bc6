// Stands in for the AWS SDK for .NET's Amazon.ConnectParticipant.Model request and response classes of the chat calls.
using System.Collections.Generic;

namespace Amazon.ConnectParticipant.Model
{
    public class CreateParticipantConnectionRequest
    {
        public string ParticipantToken { get; set; }

        public List<string> Type { get; set; }
    }

    public class CreateParticipantConnectionResponse
    {
        public ConnectionCredentials ConnectionCredentials { get; set; }
    }

    public class ConnectionCredentials
    {
        public string ConnectionToken { get; set; }
    }

    public class SendMessageRequest
    {
        public string ConnectionToken { get; set; }

        public string Content { get; set; }

        public string ContentType { get; set; }
    }

    public class SendMessageResponse
    {
    }

    public class GetTranscriptRequest
    {
        public string ConnectionToken { get; set; }
    }

    /// <summary>
    /// Only the transcript is here; the SDK's GetTranscriptResponse also carries InitialContactId
    /// and a NextToken for paging, which this stub lacks.
    /// </summary>
    public class GetTranscriptResponse
    {
        public List<Item> Transcript { get; set; }
    }

    /// <summary>One entry of a chat's transcript.</summary>
    public class Item
    {
        public string Content { get; set; }

        public string DisplayName { get; set; }
    }

    public class DisconnectParticipantRequest
    {
        public string ConnectionToken { get; set; }
    }

    public class DisconnectParticipantResponse
    {
    }
}
