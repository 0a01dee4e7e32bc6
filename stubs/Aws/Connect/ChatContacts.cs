// Stands in for the contact centre's side of a chat: each contact's customer and transcript, kept in memory and found
// by the participant token StartChatContact hands out, or by a connection token of that participant.
using System;
using System.Collections.Generic;
using Amazon.ConnectParticipant.Model;

namespace Amazon.Connect
{
    internal class ChatContacts
    {
        static readonly Dictionary<string, ChatContacts> Tokens = new Dictionary<string, ChatContacts>();

        public string DisplayName { get; private set; }

        public List<Item> Transcript { get; } = new List<Item>();

        /// <summary>Starts a contact for the customer; returns its participant token.</summary>
        public static string Start(string displayName) => Add(new ChatContacts { DisplayName = displayName });

        /// <summary>A new token for the contact of a known token; an unknown token throws.</summary>
        public static string Connect(string token) => Add(Find(token));

        public static ChatContacts Find(string token)
        {
            lock (Tokens)
                return Tokens.TryGetValue(token ?? string.Empty, out var contact) ? contact : throw new UnauthorizedAccessException("The token is not valid.");
        }

        /// <summary>The token no longer reaches the contact.</summary>
        public static void Disconnect(string token)
        {
            lock (Tokens)
                Tokens.Remove(token);
        }

        static string Add(ChatContacts contact)
        {
            var token = Guid.NewGuid().ToString();
            lock (Tokens)
                Tokens[token] = contact;
            return token;
        }
    }
}
