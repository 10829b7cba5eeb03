// Stand-in for the game's web API (006_GARRAREX's WebServices) as the SmartFox zone reaches it in a room: a gift
// offered to another player ("is") is bought from the sender's balance at the price the configuration's
// InteractionItems give it.
using System.Linq;
using System.Text.Json.Nodes;

namespace StubServer.Game
{
    public sealed partial class GameWebModule
    {
        /// <summary>
        /// Takes the price of the gift with this id from the player's balance: "coins" alone, or a "cost"
        /// object with coins or gems, as the game reads it. False (nothing taken) for a player or gift
        /// unknown or a balance short of the price.
        /// </summary>
        public bool PayForGift(long userId, string giftId)
        {
            JsonNode item = (FileReply("config/restricted_entries.json").Body?["entries"]?["InteractionItems"] as JsonArray)?
                .FirstOrDefault(i => (string)i?["id"] == giftId);
            if (item == null)
            {
                return false;
            }
            long coins = (long?)(item["cost"]?["coins"] ?? item["coins"]) ?? 0;
            long gems = coins == 0 ? (long?)item["cost"]?["gems"] ?? 0 : 0;
            lock (Data.Lock)
            {
                if (!Data.Accounts.TryGetValue(userId, out Account account) || account.Coins < coins || account.Gems < gems)
                {
                    return false;
                }
                account.Coins -= coins;
                account.Gems -= gems;
                return true;
            }
        }
    }
}
