// Stand-in for the game's age verification service (006_GARRAREX's AgeVerificationData through WebServices): each
// player's verification record from the seed's "age_verification" (account and process status, whether his claimed age
// lets him verify, the verification vouchers he holds). A player without a record is not verified and holds none.
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public partial class GameWebModule
    {
        /// <summary>The player's verification record; one without a record starts not verified.</summary>
        private static JsonObject AgeVerificationRecord(GameData data, long userId)
        {
            string key = userId.ToString();
            if (data.AgeVerification[key] is not JsonObject record)
            {
                data.AgeVerification[key] = record = new JsonObject
                {
                    ["account_status"] = "not_verified", ["process_status"] = "none", ["age_appropriate"] = false, ["vouchers"] = 0,
                };
            }
            return record;
        }

        /// <summary>
        /// The profile's age parts (User.ProcessAgeData) and the voucher balance (Wallet's AgeVerificationVoucher), for a
        /// player the verification service knows (one with a record).
        /// </summary>
        private static void AddAgeVerification(GameData data, Account account, JsonObject profile)
        {
            if (data.AgeVerification[account.UserId.ToString()] is not JsonObject record)
            {
                return;
            }
            profile["age_verification_status"] = record["account_status"]?.DeepClone();
            profile["age_appropriate"] = record["age_appropriate"]?.DeepClone();
            profile["AgeVerificationVoucher"] = record["vouchers"]?.DeepClone();
        }

        /// <summary>
        /// Starts the identification flow (AgeVerificationData.ProcessGeneratedVerificationURL): a player holding no
        /// voucher is refused (402), else one voucher is taken and the flow's page (on this host, for his phone) is
        /// handed back with its expiry; the verification is then in progress.
        /// </summary>
        private GameReply AgeVerificationStart(GameCall call)
        {
            JsonObject record = AgeVerificationRecord(call.Data, call.Account.UserId);
            if ((int)record["vouchers"] <= 0)
            {
                return GameReply.Error(402, "no age verification voucher");
            }
            record["vouchers"] = (int)record["vouchers"] - 1;
            string flowId = call.Account.UserId + "-" + call.Data.NextId();
            record["process_status"] = "in_progress";
            record["flow_id"] = flowId;
            return GameReply.Ok(new JsonObject
            {
                ["flow_id"] = flowId,
                ["url"] = call.Context.Request.Scheme + "://" + call.Context.Request.Host + "/av/1/verification/1/flow?flow_id=" + flowId,
                ["expires_at"] = System.DateTime.UtcNow.AddMinutes(30).ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture),
            });
        }

        /// <summary>The age from which a face estimation verifies a player as overage.</summary>
        private const int VerifiedAge = 18;

        /// <summary>
        /// The flow's page as the phone sends its result (no game session: the phone is not signed in): the flow named by
        /// the page's flow_id, still in progress, ends with the age the face estimation gave ("age"), overage from
        /// VerifiedAge on, underage below; a flow not known or not in progress is refused (404).
        /// </summary>
        private GameReply AgeVerificationFlow(GameCall call)
        {
            string flowId = call.Context.Request.Query["flow_id"];
            JsonObject record = call.Data.AgeVerification.Select(entry => entry.Value).OfType<JsonObject>()
                .FirstOrDefault(r => (string)r["flow_id"] == flowId && (string)r["process_status"] == "in_progress");
            if (string.IsNullOrEmpty(flowId) || record == null)
            {
                return GameReply.Error(404, "no such verification in progress");
            }
            record["account_status"] = call.Long("age") >= VerifiedAge ? "overage" : "underage";
            record["process_status"] = "success";
            return GameReply.Ok(new JsonObject { ["account_status"] = record["account_status"]?.DeepClone() });
        }

        /// <summary>The verification's status as AgeVerificationData.ProcessData reads it.</summary>
        private GameReply AgeVerificationStatus(GameCall call)
        {
            JsonObject record = AgeVerificationRecord(call.Data, call.Account.UserId);
            return GameReply.Ok(new JsonObject
            {
                ["account_status"] = record["account_status"]?.DeepClone(),
                ["process_status"] = record["process_status"]?.DeepClone(),
                ["retry_allowed"] = false,
                ["blocked"] = false,
            });
        }
    }
}
