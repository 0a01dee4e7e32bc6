// Stands in for the AWS SDK for .NET's Amazon.Connect.Model request and response classes of StartChatContact.
namespace Amazon.Connect.Model
{
    public class StartChatContactRequest
    {
        public string InstanceId { get; set; }

        public string ContactFlowId { get; set; }

        public ParticipantDetails ParticipantDetails { get; set; }
    }

    public class ParticipantDetails
    {
        public string DisplayName { get; set; }
    }

    public class StartChatContactResponse
    {
        public string ParticipantToken { get; set; }
    }
}
