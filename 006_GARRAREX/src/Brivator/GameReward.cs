using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace Brivator
{
	/// <summary>
	/// A reward a game feature grants by mail (a fashion contest prize): the mail it came with,
	/// the feature it belongs to, the server's signature that lets it be redeemed, and its data.
	/// </summary>
	public class GameReward
	{
		public enum RewardScope
		{
			unknown,
			fashion
		}

		public string MailId { get; private set; }

		public RewardScope Scope { get; private set; }

		/// <summary>Empty when the server did not sign it; such a reward is not redeemed.</summary>
		public string Signature { get; private set; }

		public Dictionary<string, object> Data { get; private set; }

		public GameReward(string mailId, Dictionary<string, object> data)
		{
			MailId = mailId;
			Data = data ?? new Dictionary<string, object>();
			Data.GetValidEntry("signature", out string signature, string.Empty);
			Signature = signature;
			Data.GetValidEntry("scope", out string scope, null);
			Scope = System.Enum.TryParse(scope, true, out RewardScope parsed) ? parsed : RewardScope.unknown;
		}
	}
}
