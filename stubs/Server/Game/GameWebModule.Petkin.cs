// Stand-in for the game's web API (006_GARRAREX's WebServices): petkins (avapets). A pet is one of an owner's
// petkin items; it travels as {"owner_id" (souqa id), "avapet_id" (item id), "item_id", "name", "adopted" (Unix
// seconds), "thirst"/"hunger"/"affection": {"level" (0 to 1), "raised" (Unix seconds)}}.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private static readonly string[] s_PetNeeds = { "thirst", "hunger", "affection" };
        private static readonly Regex s_PetName = new Regex(@"^[\p{L}\p{N} '\-]{1,20}$");
        private readonly Dictionary<string, JsonObject> m_Pets = new Dictionary<string, JsonObject>();

        /// <summary>
        /// The petkin a player brings into a room: his favourite (the user entry "favourite_petkin"), a petkin item he
        /// owns; null when he has none.
        /// </summary>
        public string FavouritePetkin(string souqaId)
        {
            lock (Data.Lock)
            {
                if (!long.TryParse(souqaId, out long userId) || !Data.Accounts.TryGetValue(userId, out Account account))
                {
                    return null;
                }
                string petId = account.UserEntries["favourite_petkin"]?["value"]?.GetValue<string>();
                return petId != null && account.Items.Contains(petId) ? petId : null;
            }
        }

        private void RegisterPetkinRoutes()
        {
            WithSession("avapet/1/avapet/1/get", call =>
            {
                string owner = call.Text("owner_id") ?? string.Empty;
                string petId = call.Text("avapet_id") ?? string.Empty;
                if (!long.TryParse(owner, out long ownerId) || !call.Data.Accounts.TryGetValue(ownerId, out Account account) || !account.Items.Contains(petId))
                {
                    return GameReply.Error(404, "avapet not found");
                }
                return GameReply.Ok(new JsonObject { ["avapet"] = Pet(owner, petId).DeepClone() });
            });
            WithSession("avapet/1/avapet/1/set", call =>
            {
                JsonObject sent = call.Body["avapet"] as JsonObject;
                string petId = sent?["avapet_id"]?.GetValue<string>() ?? string.Empty;
                string owner = call.Account.UserId.ToString();
                if (!call.Account.Items.Contains(petId))
                {
                    return GameReply.Error(404, "avapet not found");
                }
                JsonObject pet = Pet(owner, petId);
                string name = sent["name"]?.GetValue<string>();
                // A name is checked when it changes (a pet not yet named keeps its empty name through a care save).
                if (name != null && name != (string)pet["name"])
                {
                    if (!s_PetName.IsMatch(name))
                    {
                        return GameReply.Error(400, "avapet name is not valid");
                    }
                    pet["name"] = name;
                }
                long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                foreach (string need in s_PetNeeds)
                {
                    // A need is taken only as a raise to now: the level is capped at 1 and the time set by the server.
                    if (sent[need] is JsonObject raised && raised["raised"] is JsonValue at && at.GetValue<long>() > (long)pet[need]["raised"])
                    {
                        pet[need] = new JsonObject { ["level"] = Math.Clamp(raised["level"]?.GetValue<double>() ?? 0, 0, 1), ["raised"] = now };
                    }
                }
                return GameReply.Ok(new JsonObject { ["avapet"] = pet.DeepClone() });
            });
        }

        /// <summary>The owner's pet of that item; a new one (adopted now, needs empty) on first use.</summary>
        private JsonObject Pet(string owner, string petId)
        {
            string key = owner + "/" + petId;
            if (!m_Pets.TryGetValue(key, out JsonObject pet))
            {
                pet = new JsonObject
                {
                    ["owner_id"] = owner, ["avapet_id"] = petId, ["item_id"] = petId, ["name"] = string.Empty,
                    ["adopted"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                };
                foreach (string need in s_PetNeeds)
                {
                    pet[need] = new JsonObject { ["level"] = 0.0, ["raised"] = 0L };
                }
                m_Pets[key] = pet;
            }
            return pet;
        }
    }
}
