/*
 * Analytics tracking contract: events can be sent with no parameters, with one named parameter, or
 * with a dictionary of parameters, and screens are tracked by name. Init sets the user and client
 * identifiers, SwitchUser replaces them, and SetEnvironment selects the target
 * ApplicationEnvironment.
 */
using SylaTra.Application.Common.Enums;
using System.Collections.Generic;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IEventTracker
    {
        void TrackEvent(string eventId);

        void TrackEvent(string eventId, string paramName, string value);

        void TrackEvent(string eventId, IDictionary<string, string> parameters);

        void TrackScreen(string screenName);

        void Init(string userId, string clientId);

        string Description { get; }

        void SwitchUser(string userId, string clientId);

        void SetEnvironment(ApplicationEnvironment env);
    }
}
