using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace GARRAREX
{
	/// <summary>
	/// The player's XP and level. The server keeps them by XP type ("avakinlife" is the player's own,
	/// others are custom types with their own definitions); each answer carrying an "xp" entry is
	/// handed to HandleXPResponse, which tells the listeners how much XP came in, whether the level
	/// rose, and keeps the level's reward until the level-up is shown.
	/// </summary>
	[ServiceImplementation]
	public class XPManager
	{
		/// <summary>The reward categories the server awards XP for.</summary>
		public enum eXPcat
		{
			avakinlife_xp_reward_photo,
			avakinlife_xp_reward_buy_c1,
			avakinlife_xp_reward_buy_c2,
			avakinlife_xp_reward_buy_c3,
			avakinlife_xp_reward_buy_c4,
			avakinlife_xp_reward_buy_c5,
			avakinlife_xp_reward_buy_c6,
			avakinlife_xp_reward_buy_c7,
			avakinlife_xp_reward_buy_cwn1,
			avakinlife_xp_reward_buy_cwn2,
			avakinlife_xp_reward_buy_cwn3,
			avakinlife_xp_reward_buy_cwn4,
			avakinlife_xp_reward_buy_cwn5,
			avakinlife_xp_reward_buy_cwn6,
			avakinlife_xp_reward_buy_cwn7,
			avakinlife_xp_reward_buy_g1,
			avakinlife_xp_reward_buy_g2,
			avakinlife_xp_reward_buy_g3,
			avakinlife_xp_reward_buy_g4,
			avakinlife_xp_reward_gift_c1,
			avakinlife_xp_reward_gift_c2,
			avakinlife_xp_reward_gift_c3,
			avakinlife_xp_reward_gift_c4,
			avakinlife_xp_reward_gift_c5,
			avakinlife_xp_reward_gift_c6,
			avakinlife_xp_reward_gift_cwn1,
			avakinlife_xp_reward_gift_cwn2,
			avakinlife_xp_reward_gift_cwn3,
			avakinlife_xp_reward_gift_cwn4,
			avakinlife_xp_reward_gift_cwn5,
			avakinlife_xp_reward_gift_cwn6,
			avakinlife_xp_reward_gift_g1,
			avakinlife_xp_reward_gift_g2,
			avakinlife_xp_reward_gift_g3
		}

		/// <summary>XP gained (more than zero), and whether the gain is to be shown on screen.</summary>
		public delegate void XPIncreaseCallback(int xp, bool visible);

		/// <summary>One XP type's name and icons, from the server's "definitions".</summary>
		public class XPDefinition
		{
			public string Id;
			public string Localisation;
			public string SmallIconPath;
			public string LargeIconPath;
		}

		/// <summary>What the last level reached gives.</summary>
		public class LevelRewardData
		{
			public int Coins;
			public int Gems;
			public string Item;
		}

		private const string k_MainType = "avakinlife";

		private static readonly Dictionary<string, XPDefinition> s_Definitions = new Dictionary<string, XPDefinition>();

		public XPIncreaseCallback m_XPIncreaseCallback;
		public Action m_XPUpdatedCallback;
		public Action m_LevelIncreaseCallback;
		public Action m_ShowLevelUpCallback;

		private readonly XpTracker m_Tracker = new XpTracker();
		private bool m_Loaded;

		public int Level { get; private set; }
		public int CurrentXP { get; private set; }
		/// <summary>The XP at which the current level starts.</summary>
		public int XPCurrLvl { get; private set; }
		/// <summary>The XP at which the next level starts (XPCurrLvl at the last level).</summary>
		public int XPNextLvl { get; private set; }
		public bool ReachedMaxLevel => XPNextLvl <= XPCurrLvl;
		/// <summary>The reward of a level reached and not yet shown; null when there is none.</summary>
		public LevelRewardData LevelReward { get; private set; }

		/// <summary>Null for an XP type the server has not defined.</summary>
		public static XPDefinition GetDefinition(string id)
		{
			if (id == null)
			{
				return null;
			}
			s_Definitions.TryGetValue(id, out XPDefinition definition);
			return definition;
		}

		/// <summary>Fetches the player's XP once the main scene loads.</summary>
		public void Initialise()
		{
			GetXP();
		}

		public void GetXP()
		{
			GetXPAsync().Forget();
		}

		/// <summary>
		/// Fetches the XP and the XP types' definitions. With postFetchDelay the listeners hear of
		/// it a frame later, after the panels that asked have drawn.
		/// </summary>
		public async UniTask GetXPAsync(bool postFetchDelay = true)
		{
			IWebRequest request = await WebServices.GetXP().ToUniTask();
			if (request.ResponseStatus != eResponseStatus.Successful)
			{
				LogService.LogError("XPManager: the XP fetch failed: " + request.ResponseStatus);
				return;
			}

			if (request.ResponseData.GetValidEntry("definitions", out Dictionary<string, object>[] definitions))
			{
				foreach (Dictionary<string, object> entry in definitions)
				{
					var definition = new XPDefinition();
					entry.GetValidEntry("id", out definition.Id);
					entry.GetValidEntry("localisation", out definition.Localisation);
					entry.GetValidEntry("small_icon", out definition.SmallIconPath);
					entry.GetValidEntry("large_icon", out definition.LargeIconPath);
					if (!string.IsNullOrEmpty(definition.Id))
					{
						s_Definitions[definition.Id] = definition;
					}
				}
			}

			if (postFetchDelay)
			{
				await UniTask.Yield();
			}

			if (request.ResponseData.GetValidEntry("xp", out Dictionary<string, object> xp))
			{
				HandleXPResponse(xp);
			}
		}

		/// <summary>Awards a reward category's XP; the answer goes through HandleXPResponse.</summary>
		public void AddXP(eXPcat category)
		{
			AddXPAsync(category).Forget();
		}

		private async UniTaskVoid AddXPAsync(eXPcat category)
		{
			IWebRequest request = await WebServices.AddXP(category.ToString()).ToUniTask();
			if (request.ResponseStatus == eResponseStatus.Successful && request.ResponseData.GetValidEntry("xp", out Dictionary<string, object> xp))
			{
				HandleXPResponse(xp);
			}
		}

		/// <summary>
		/// Takes the XP by type ({"avakinlife": {"Xp", "Level", "LevelXp", "NextLevelXp", "Visible",
		/// "LevelReward"}, …}). The first answer only sets the values; later ones tell the listeners
		/// the XP gained and, when the level rose, keep its reward and tell them of the new level.
		/// </summary>
		public void HandleXPResponse(Dictionary<string, object> xp)
		{
			if (xp == null)
			{
				return;
			}

			m_Tracker.UpdateXp(xp);
			// The player's own level (Services.User.XPLevel) follows the XP answer.
			Services.User.Exp.Load(xp);
			if (!xp.GetValidEntry(k_MainType, out Dictionary<string, object> main))
			{
				return;
			}

			int previousXP = CurrentXP;
			int previousLevel = Level;
			CurrentXP = m_Tracker.GetXp(k_MainType);
			Level = m_Tracker.GetLevel(k_MainType);
			main.GetValidEntry("LevelXp", out int levelXP, XPCurrLvl);
			main.GetValidEntry("NextLevelXp", out int nextLevelXP, XPNextLvl);
			main.GetValidEntry("Visible", out bool visible, true);
			XPCurrLvl = levelXP;
			XPNextLvl = nextLevelXP;

			bool wasLoaded = m_Loaded;
			m_Loaded = true;

			if (wasLoaded && CurrentXP > previousXP)
			{
				m_XPIncreaseCallback?.Invoke(CurrentXP - previousXP, visible);
			}
			m_XPUpdatedCallback?.Invoke();

			if (wasLoaded && Level > previousLevel)
			{
				var reward = new LevelRewardData();
				if (main.GetValidEntry("LevelReward", out Dictionary<string, object> rewardData))
				{
					rewardData.GetValidEntry("coins", out reward.Coins);
					rewardData.GetValidEntry("gems", out reward.Gems);
					rewardData.GetValidEntry("item", out reward.Item);
				}
				LevelReward = reward;
				m_LevelIncreaseCallback?.Invoke();
			}
		}

		/// <summary>Shows the level reached, when its reward has not been shown yet.</summary>
		public void ShowLevelUpPanel()
		{
			if (LevelReward == null)
			{
				return;
			}
			m_ShowLevelUpCallback?.Invoke();
			Services.GameStateManager.Push<State_Levelup>(null, StateMachine.PushState.Linear);
		}

		/// <summary>The level-up has been shown: its reward is no longer pending.</summary>
		public void ClearLevelReward()
		{
			LevelReward = null;
		}
	}
}
