/*
 * Implements IEventTracker by writing every event, screen, user change and environment as a debug
 * console line through Log; it keeps no state between calls.
 */
using System.Collections.Generic;
using System.Linq;
using SylaTra.Application.Common.Enums;
using SylaTra.Application.Common.Interfaces;
using SylaTra.Application.Common.Logging;

namespace SylaTra.Application.Common.Services
{
    /// <summary>
    /// Tracks events by writing them to the log.
    /// </summary>
    public class EventTracker : IEventTracker
    {
        public string Description => "Log";

        public void TrackEvent(string eventId)
        {
            Log.Debug($"[Event] {eventId}");
        }

        public void TrackEvent(string eventId, string paramName, string value)
        {
            Log.Debug($"[Event] {eventId} {paramName}={value}");
        }

        public void TrackEvent(string eventId, IDictionary<string, string> parameters)
        {
            // A null dictionary is treated as empty, giving a line that ends in a space after the
            // event ID; otherwise pairs are joined as key=value with commas, e.g. {a:1, b:2} gives
            // "a=1, b=2".
            Log.Debug($"[Event] {eventId} {string.Join(", ", (parameters ?? new Dictionary<string, string>()).Select(p => $"{p.Key}={p.Value}"))}");
        }

        public void TrackScreen(string screenName)
        {
            Log.Debug($"[Screen] {screenName}");
        }

        /// <summary>
        /// Init and SwitchUser only log the IDs they receive; neither stores them.
        /// </summary>
        public void Init(string userId, string clientId)
        {
            Log.Debug($"[Event] Init user {userId} client {clientId}");
        }

        public void SwitchUser(string userId, string clientId)
        {
            Log.Debug($"[Event] Switch user {userId} client {clientId}");
        }

        public void SetEnvironment(ApplicationEnvironment env)
        {
            Log.Debug($"[Event] Environment {env}");
        }
    }
}
