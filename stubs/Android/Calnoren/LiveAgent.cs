// Stands in for the LiveAgent chat SDK binding (Com.Calnoren.Lac): availability follows from the chat
// settings it is given and is answered a moment later, and a started chat is recorded and printed. No chat server is reached.
using System;
using System.Collections.Generic;
using System.Linq;
using Java.Util.Functions;

namespace Com.Calnoren.Lac
{
    public class ChatSession : Java.Lang.Object
    {
        public ChatSession(string firstName, string lastName, string email)
        {
            FirstName = firstName;
            LastName = lastName;
            Email = email;
        }

        public string FirstName { get; }

        public string LastName { get; }

        public string Email { get; }
    }

    public class LiveAgent : Java.Lang.Object
    {
        static readonly List<ChatSession> Started = new List<ChatSession>();

        readonly string[] _ids;

        public LiveAgent(string pod, string org, string deployment, string button, bool arg4, bool arg5)
        {
            _ids = new[] { pod, org, deployment, button };
        }

        /// <summary>The chats started so far.</summary>
        public static IReadOnlyList<ChatSession> StartedChats
        {
            get
            {
                lock (Started)
                    return Started.ToList();
            }
        }

        /// <summary>
        /// Answers the consumer a moment later, as the SDK does once the chat server has replied, with a Boolean: chat is
        /// available when the pod, org, deployment and button are all set.
        /// </summary>
        public void ChatAvailable(IConsumer consumer)
        {
            var available = _ids.All(id => !string.IsNullOrEmpty(id));
            System.Threading.Tasks.Task.Delay(100).ContinueWith(_ => consumer.Accept(new Java.Lang.Boolean(available)));
        }

        public void Start(Android.App.Activity activity, ChatSession session)
        {
            lock (Started)
                Started.Add(session);
            Console.WriteLine($"[LiveAgent] chat started for {session.FirstName} {session.LastName} <{session.Email}>");
        }
    }
}
