// Stand-in for the game's SmartFox zone "Life": the room's proximity voice (Valmetix.VoiceChat). Each room is one voice
// channel, named as the room; whoever enters an area is told its channel ("VoiceRoom" {"channel"}), and asks again with
// the queued notification "VoiceRoom". The notification "VoiceAsk" ({"action", "from", "channel", "Valmetix_NonceKey"})
// asks for a voice service token: the zone signs it for the player himself and, to join, for his own room's channel
// only ("VoiceAsk" {"Valmetix_NonceKey", "token"}), else answers the nonce with "reason".
using System;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace StubServer.SmartFox
{
    public sealed partial class SmartFoxZone
    {
        private const string VoiceRoomRef = "VoiceRoom";
        private const string VoiceAskRef = "VoiceAsk";
        private const string VoiceNonceKey = "Valmetix_NonceKey";

        /// <summary>The voice channel of the user's room ("" outside an area's room).</summary>
        private static string VoiceChannel(SfsUser user) => user.Room?.Area != null ? user.Room.Name : string.Empty;

        /// <summary>Tells the user his room's voice channel.</summary>
        private void TellVoiceRoom(SfsUser user)
        {
            string channel = VoiceChannel(user);
            var answer = new JsonObject { ["r"] = VoiceRoomRef, ["channel"] = channel };
            if (channel.Length == 0)
                answer["reason"] = "No voice chat here.";
            Reply(user, answer);
        }

        /// <summary>The player's queued actions ("pqa"): his voice notifications are answered.</summary>
        private void AnswerVoice(SfsUser user, JsonArray queued)
        {
            foreach (var action in queued.OfType<JsonObject>())
            {
                var reference = (string)action["ref"];
                if (reference == VoiceRoomRef)
                    TellVoiceRoom(user);
                else if (reference == VoiceAskRef && action["p"] is JsonObject ask && ask[VoiceNonceKey] != null)
                    AnswerVoiceToken(user, ask);
            }
        }

        /// <summary>A voice token: signed for the player himself, and for a join to his own room's channel only.</summary>
        private void AnswerVoiceToken(SfsUser user, JsonObject ask)
        {
            string action = (string)ask["action"] ?? string.Empty;
            string from = (string)ask["from"] ?? string.Empty;
            string channel = (string)ask["channel"] ?? string.Empty;
            var answer = new JsonObject { ["r"] = VoiceAskRef, [VoiceNonceKey] = ask[VoiceNonceKey].DeepClone() };
            if (from != user.Name)
                answer["reason"] = "Voice chat is for your own account only.";
            else if (action == "join" && (channel.Length == 0 || channel != VoiceChannel(user)))
                answer["reason"] = "You are not in that room.";
            else
                answer["token"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(action + "|" + from + "|" + channel)) + "."
                    + SmartFoxServer.Signature(m_Secret, action + "|" + from + "|" + channel);
            Reply(user, answer);
        }
    }
}
