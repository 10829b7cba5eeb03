// Stand-in for the game's web API (006_GARRAREX's WebServices): the sign-in and account routes that the other
// files lack, and the consents' texts. No mail is sent from here: a password reset only checks that an account
// has that address. A consent's uuid is its kind and version ("terms.1"); the game shows one panel per kind (age, terms,
// cmp) and sends the consents the player accepted with the next login.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        private void RegisterAccountRoutes()
        {
            // State_LoginResetPassword shows its success text on 200 and "PasswordResetFailed" on any error.
            Public("auth/1/password/1/reset", call => call.Data.FindByEmail(call.Text("email")) == null
                ? GameReply.Error(404, "email not found")
                : GameReply.Ok(new JsonObject { ["email"] = call.Text("email") }));
            // PageState_Account reads {"discord_code"} and shows it in the account page.
            WithSession("auth/1/discord/1/code", call =>
            {
                if (!m_DiscordCodes.TryGetValue(call.Account.UserId, out string code))
                {
                    code = Convert.ToHexString(RandomNumberGenerator.GetBytes(4));
                    m_DiscordCodes[call.Account.UserId] = code;
                }
                return GameReply.Ok(new JsonObject { ["discord_code"] = code });
            });
            // The age verification flow's page, which the player's phone opens from the QR code (GameWebModule.AgeVerification.cs).
            Public("av/1/verification/1/flow", AgeVerificationFlow);
        }

        /// <summary>The code each player is given to link his Discord account (made at his first asking, then kept).</summary>
        private readonly Dictionary<long, string> m_DiscordCodes = new Dictionary<long, string>();

        /// <summary>
        /// A player's consents as the settings' consent screen (State_Vendors) reads them: those he gave, then each
        /// vendor's optional consent, "agreed" when he gave it.
        /// </summary>
        private static JsonArray UserConsentList(GameData data, Account account)
        {
            JsonArray list = ConsentList(account.Consents.Where(c => !data.VendorConsents.Contains(c)));
            foreach (JsonNode consent in list)
            {
                consent["agreed"] = true;
            }
            foreach (string vendor in data.VendorConsents)
            {
                list.Add(new JsonObject { ["uuid"] = vendor, ["required"] = false, ["agreed"] = account.Consents.Contains(vendor), ["data"] = ConsentData(vendor) });
            }
            return list;
        }

        /// <summary>What the game reads of a consent of this uuid: its texts (CDN addresses) and their titles.</summary>
        private static JsonObject ConsentData(string uuid)
        {
            switch (uuid.Split('.')[0])
            {
                case "terms":
                    return new JsonObject
                    {
                        ["url"] = "cdn://legal/terms_[LANGUAGE].txt",
                        ["title_key"] = "TermsOfService",
                        ["privacy_url"] = "cdn://legal/privacy_[LANGUAGE].txt",
                        ["privacy_title_key"] = "PrivacyPolicy",
                    };
                case "age":
                    return new JsonObject { ["required_age"] = 13 };
                default:
                    // A vendor's consent: its name and what it is for (localisation keys).
                    return new JsonObject { ["title_key"] = "Consent_" + uuid.Split('.')[0], ["description_key"] = "Consent_" + uuid.Split('.')[0] + "_Description" };
            }
        }

        /// <summary>
        /// The consents a login carries ({"consents": {"terms.1": true}}): those accepted are kept, those refused dropped;
        /// with the age the age gate asked ("dob", Unix seconds, or "claimed_age").
        /// </summary>
        private static void TakeConsents(GameCall call, Account account)
        {
            if (call.Body["dob"] != null)
            {
                account.DateOfBirth = call.Text("dob");
            }
            if (call.Body["claimed_age"] != null)
            {
                account.ClaimedAge = (int)call.Long("claimed_age");
            }
            if (!(call.Body["consents"] is JsonObject given))
            {
                return;
            }
            foreach (KeyValuePair<string, JsonNode> entry in given)
            {
                if (entry.Value is JsonValue value && value.TryGetValue(out bool accepted) && accepted)
                {
                    account.Consents.Add(entry.Key);
                }
                else
                {
                    account.Consents.Remove(entry.Key);
                }
            }
        }
    }
}
