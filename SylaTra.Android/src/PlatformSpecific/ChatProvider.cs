using System;
using System.Threading.Tasks;
using Com.Calnoren.Lac;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Logging;
using Java.Util.Functions;
using AApplication = Android.App.Application;
using Android.App;


namespace SylaTra.Android.PlatformSpecific
{
    /// <summary>
    /// A chat provider to start and check the availability of a chat with LiveAgent.
    /// </summary>
    /// <seealso cref="SylaTra.Application.Common.BaseChatProvider" />
    public class ChatProvider : BaseChatProvider
    {
        /// <summary>
        /// The chat
        /// </summary>
        readonly LiveAgent _chat;
        /// <summary>
        /// The activity
        /// </summary>
        readonly Activity _activity;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChatProvider" /> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="activity">The activity.</param>
        public ChatProvider(IChatSettings settings, Activity activity) : base(settings)
        {
            // The two trailing flags are passed through to LiveAgent as given; the settings supply
            // the pod, org, deployment and button ids.
            _chat = new LiveAgent(settings.PodName, settings.OrgId, settings.DeploymentId, settings.ButtonId, false, true);
            _activity = activity;
        }

        /// <summary>
        /// Determines whether a chat is available asynchronously.
        /// </summary>
        /// <returns>A <see cref="Task" /> containing a bool indicating whether chat is available.</returns>
        public override Task<bool> IsAvailableAsync()
        {
            var tcs = new TaskCompletionSource<bool>();
            var availableTask = tcs.Task;

            // The task completes only when the callback fires; if ChatAvailable throws,
            // IsAvailable rethrows before returning the task, so the caller sees the exception
            // directly.
            IsAvailable((bool result) => tcs.SetResult(result));

            return availableTask;
        }

        /// <summary>
        /// Determines whether a chat is available.
        /// </summary>
        /// <param name="availableCallback"></param>
        /// <exception cref="System.Exception">
        /// </exception>
        public override void IsAvailable(Action<bool> availableCallback)
        {
            try
            {
                // The consumer is not disposed when this method returns, since LiveAgent calls its
                // Accept later, with the answer for this check alone.
                var consumer = new ChatConsumer(result => availableCallback?.Invoke(result));
                _chat.ChatAvailable(consumer);
            }
            catch (Exception ex)
            {
                Log.Debug($"[ChatProvider] Failed to check chat availability.  Exception: {ex}");
                // Rethrows after logging so callers still see the failure.
                throw;
            }
        }

        /// <summary>
        /// Starts the chat.
        /// </summary>
        /// <param name="firstName">The first name.</param>
        /// <param name="lastName">The last name.</param>
        /// <param name="email">The email.</param>
        /// <exception cref="System.Exception">
        /// </exception>
        public override void StartChat(string firstName, string lastName, string email)
        {
            try
            {
                // The session carries the user's name and email to the agent; _activity is the
                // host that LiveAgent starts the chat from.
                _chat.Start(_activity, new ChatSession(firstName, lastName, email));
            }
            catch (Exception ex)
            {
                Log.Debug($"[ChatProvider] Failed to start chat.  Exception: {ex}");
                throw;
            }
        }
    }
}
