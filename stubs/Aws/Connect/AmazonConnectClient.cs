// Stands in for the AWS SDK for .NET's AmazonConnectClient (Amazon.Connect): a chat contact started here is kept in memory
// (see ChatContacts), recorded and printed; one without an instance or contact flow id is refused. No contact centre is
// reached and no agent answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Amazon.Connect.Model;

namespace Amazon.Connect
{
    public class AmazonConnectClient
    {
        static readonly List<StartChatContactRequest> Started = new List<StartChatContactRequest>();

        public AmazonConnectClient(string awsAccessKeyId, string awsSecretAccessKey)
        {
        }

        /// <summary>The chat contacts started so far.</summary>
        public static IReadOnlyList<StartChatContactRequest> StartedChats
        {
            get
            {
                lock (Started)
                    return Started.ToList();
            }
        }

        /// <summary>An empty instance or contact flow id is refused, as the service refuses it.</summary>
        public Task<StartChatContactResponse> StartChatContactAsync(StartChatContactRequest request, CancellationToken cancellationToken = default)
        {
            var empty = string.IsNullOrEmpty(request.InstanceId) ? "instanceId" : string.IsNullOrEmpty(request.ContactFlowId) ? "contactFlowId" : null;
            if (empty != null)
                return Task.FromException<StartChatContactResponse>(new AmazonConnectException($"1 validation error detected: Value '' at '{empty}' failed to satisfy constraint: Member must have length greater than or equal to 1"));
            lock (Started)
                Started.Add(request);
            Console.WriteLine($"[AWS Connect] chat started on instance {request.InstanceId}, contact flow {request.ContactFlowId}, for {request.ParticipantDetails?.DisplayName}");
            return Task.FromResult(new StartChatContactResponse { ParticipantToken = ChatContacts.Start(request.ParticipantDetails?.DisplayName) });
        }
    }
}
