using System;
using System.Collections.Generic;
using Cysharp.Text;
using Brivator;
using GARRAREX.Utils.Extensions;
using Services = GARRAREX.Services;

namespace GARRAREX.UserReporting
{
	/// <summary>
	/// What one report is about: the reported player, where the report was started, the context the
	/// caller gathered (ExtraData) and what the player picked on the way (SelectedData). The
	/// reasons come from the "UserReporting_UGC" configuration, in the section named by the report
	/// key (or by the report type once one is picked). A subclass tells its caller it is ready once
	/// the reported player's name is known.
	/// </summary>
	public abstract class DataReport
	{
		public const string ConfigurationKey = "UserReporting_UGC";
		private const string SettingsKey = "settings";
		private const string AvacraftItemsKey = "avacraft_items";

		/// <summary>
		/// Where in the game the report was started; the server receives its name.
		/// </summary>
		public enum eReportLocation
		{
			message,
			profile,
			inscene_csm,
			welcome_info,
			marketplace,
			group_main,
			group_details,
			group_chat,
			space_info,
		}

		public string UserId { get; }

		public eReportLocation ReportLocation { get; }

		public Dictionary<string, object> ExtraData { get; set; }

		public Dictionary<string, object> SelectedData { get; } = new Dictionary<string, object>();

		public Friend ReportedUser { get; }

		/// <summary>
		/// The reported player's name, coloured as the settings ask.
		/// </summary>
		public string UserName { get; private set; }

		public ReportSettings Settings { get; }

		public ReportManager Manager { get; protected set; }

		/// <summary>
		/// The kinds a player picks from before the reasons, when the report is about more than a
		/// player (an apartment, a group); null otherwise.
		/// </summary>
		public List<ReportType> Types { get; protected set; }

		public ReportType.eReportType ReportType { get; protected set; }

		public ReportType.eReportType ReportBehaviour { get; protected set; }

		/// <summary>
		/// The reported player's outfit, for the Avacraft items step.
		/// </summary>
		public AvakinConfig ReportedConfig
		{
			get { return ReportedUser?.CurrentConfig?.Config; }
		}

		public bool HasAvacraftItems
		{
			get
			{
				if (ExtraData != null && ExtraData.GetValidEntry(AvacraftItemsKey, out string[] items) && items != null && items.Length > 0)
				{
					return true;
				}
				AvakinConfig config = ReportedConfig;
				return config != null && config.Json != null && config.Json.GetUgcDetails().Count > 0;
			}
		}

		/// <summary>
		/// Told whether the report went through when the flow ends.
		/// </summary>
		public Action<bool> OnReportComplete { get; set; }

		protected Action OnNicknameReady;

		protected DataReport(string userId, string reportKey, eReportLocation location, Dictionary<string, object> extra)
		{
			UserId = userId;
			ReportLocation = location;
			ExtraData = extra;

			if (!string.IsNullOrEmpty(userId))
			{
				ReportedUser = FriendsManager.GetPerson(userId) ?? new Friend(userId);
			}

			Services.Configuration.GetValue(ConfigurationKey, out Dictionary<string, object> data);
			Dictionary<string, object> settings = null;
			data?.GetValidEntry(SettingsKey, out settings);
			Settings = new ReportSettings(settings);

			if (reportKey != null && data != null)
			{
				ProcessManagerData(data, reportKey);
			}
		}

		protected void ProcessManagerData(Dictionary<string, object> data, string sectionKey)
		{
			Manager = new ReportManager(sectionKey, data);
		}

		protected void OnNicknameCallback()
		{
			string name = ReportedUser != null ? (ReportedUser.ProcessedNickname ?? ReportedUser.Nickname) : null;
			if (string.IsNullOrEmpty(name))
			{
				name = Localisation.GetText("Region_unknown_Title");
			}
			UserName = ZString.Format("<color=#{0}>{1}</color>", Settings.UsernameColor, name);
			OnNicknameReady?.Invoke();
		}

		/// <summary>
		/// The behaviour key the server files the report under: the reason's behaviour, prefixed by
		/// the kind of report when it is about more than the player.
		/// </summary>
		public string GenerateBehaviour(string behaviour)
		{
			if (ReportBehaviour == GARRAREX.UserReporting.ReportType.eReportType.player)
			{
				return behaviour;
			}
			return ZString.Format("{0}_{1}", GARRAREX.UserReporting.ReportType.GetReportTypeName(ReportBehaviour), behaviour);
		}
	}

	/// <summary>
	/// A report about the apartment the player is in (its name, image, welcome or description).
	/// </summary>
	public class Data_ApartmentReporting : DataReport
	{
		private readonly Action<DataReport> OnReportReadyAction;

		public HeaderData SceneData { get; }

		public Data_ApartmentReporting(HeaderData header, eReportLocation location, Dictionary<string, object> extra,
			Action<DataReport> readyCallback) : base(header?.ownerId, null, location, extra)
		{
			SceneData = header;
			ReportType = GARRAREX.UserReporting.ReportType.eReportType.apartment;
			ReportBehaviour = GARRAREX.UserReporting.ReportType.eReportType.apartment;
			Types = new List<ReportType>
			{
				new ReportType(GARRAREX.UserReporting.ReportType.eReportType.apartment_name, "ApartmentReportType_Name"),
				new ReportType(GARRAREX.UserReporting.ReportType.eReportType.apartment_image, "ApartmentReportType_Image"),
				new ReportType(GARRAREX.UserReporting.ReportType.eReportType.apartment_welcome, "ApartmentReportType_Welcome"),
				new ReportType(GARRAREX.UserReporting.ReportType.eReportType.apartment_description, "ApartmentReportType_Description"),
				new ReportType(GARRAREX.UserReporting.ReportType.eReportType.apartment_other, "ApartmentReportType_Other")
			};

			OnReportReadyAction = readyCallback;
			OnNicknameReady = OnReportReady;
			if (ReportedUser != null)
			{
				ReportedUser.GetNickname(OnNicknameCallback);
			}
			else
			{
				OnNicknameCallback();
			}
		}

		public void GenerateReportData(ReportType.eReportType reportType)
		{
			Services.Configuration.GetValue(ConfigurationKey, out Dictionary<string, object> data);
			if (data != null)
			{
				ReportBehaviour = reportType;
				ProcessManagerData(data, reportType.ToString());
			}
		}

		private void OnReportReady()
		{
			Localisation.AddReplacement("<username>", UserName);
			OnReportReadyAction.AttemptInvoke(this);
		}
	}

	/// <summary>
	/// A report about an Avacraft item on the marketplace; the item's creator is the reported player.
	/// </summary>
	public class Data_AvacraftMarketplaceReporting : DataReport
	{
		private readonly Action<DataReport> OnReportReadyAction;

		public string ItemId { get; }

		public string ItemName { get; }

		public Data_AvacraftMarketplaceReporting(string ownerId, string itemId, string itemName, eReportLocation location,
			Dictionary<string, object> extra, Action<DataReport> readyCallback)
			: base(ownerId, GARRAREX.UserReporting.ReportType.GetReportTypeName(GARRAREX.UserReporting.ReportType.eReportType.avacraft_item), location, extra)
		{
			ItemId = itemId;
			ItemName = itemName;
			ReportType = GARRAREX.UserReporting.ReportType.eReportType.avacraft_item;
			ReportBehaviour = GARRAREX.UserReporting.ReportType.eReportType.avacraft_item;
			SelectedData["avacraft_items"] = new[] { itemId };

			OnReportReadyAction = readyCallback;
			OnNicknameReady = OnReportReady;
			if (ReportedUser != null)
			{
				ReportedUser.GetNickname(OnNicknameCallback);
			}
			else
			{
				OnNicknameCallback();
			}
		}

		private void OnReportReady()
		{
			Localisation.AddReplacement("<username>", UserName);
			Localisation.AddReplacement("<itemname>", ItemName);
			OnReportReadyAction.AttemptInvoke(this);
		}
	}
}
