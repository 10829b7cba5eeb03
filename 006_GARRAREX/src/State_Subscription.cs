/*
 * Runs the subscription store screen as a game state. OnEnter leaves at once if the store's
 * subscriptions are not ready. Otherwise it pushes a store panel, wires its buttons to the
 * handlers below, and subscribes to maintenance, store error and subscription purchase events.
 * OnExit undoes that setup and tells the caller, through the attached callback, whether a tier was
 * bought during the visit. Back, a store error and the start of maintenance all pop the state.
 * Developer accounts also get a polling expiration readout and a debug dump of each offer.
 */
using System;
using System.Text;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.IAP;
using GARRAREX.Metrics;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using UnityEngine.Purchasing;

public class State_Subscription : GameStateWithStateMachine
{
	/// <summary>
	/// Set through AttachData and sent as a string in the enter and exit metrics.
	/// </summary>
	public enum eEntryLocation
	{
		TopMenuButton,
		Deeplink,
		Shop,
		Travel,
		Mail,
		Apartment,
		PurchaseManager
	}

	public class AttachSubscriptionData
	{
		public Action<bool> OnExit { get; }

		public eEntryLocation EntryLocation { get; }

		public AttachSubscriptionData(eEntryLocation entryLocation, Action<bool> onExit = null)
		{
			EntryLocation = entryLocation;
			OnExit = onExit;
		}
	}

	private const string IdKey = "State_Subscription";

	private Panel_Store m_Panel;

	/// <summary>
	/// Stays at its default until a purchase event arrives; OnExit compares it with the default to
	/// decide the callback's argument.
	/// </summary>
	private Brivator.eSubscriptionTier m_PurchasedTier;

	private Action<bool> OnExitEvent;

	/// <summary>
	/// Each subscription button press appends the tier and "&gt;", so pressing tier T once gives
	/// "subscription_home&gt;T&gt;". The result is sent in the exit metric.
	/// </summary>
	private string m_interactionBreadCrumb = "subscription_home>";

	private eEntryLocation EntryLocation;

	/// <summary>
	/// Static so that the static banner handler can read the URL; it is copied from the panel on
	/// every entry.
	/// </summary>
	private static string m_HelpshiftBannerUrl;

	public State_Subscription()
	{
		base.Id = IdKey;
	}

	public override void AttachData(object obj)
	{
		if (obj is AttachSubscriptionData attachSubscriptionData)
		{
			EntryLocation = attachSubscriptionData.EntryLocation;
			OnExitEvent = attachSubscriptionData.OnExit;
		}
	}

	protected override void OnEnter()
	{
		// The top bar is hidden before the initialisation check; OnExit shows it again.
		Services.UIManager.TopBarManager.ToggleVisiblity(base.Id, toggle: false);
		// On failure OnInitialise has already popped the state, so nothing else here may run.
		if (!OnInitialise())
		{
			return;
		}
		base.OnEnter();
		new SubscriptionEnter(EntryLocation.ToString(), Services.User.SubscriptionTier.ToString()).Send();
		new ClientNavigation(ClientNavigation.eSource.subscription_store).Send();
		// The VIP launch placement is shown only when claiming subscribed rewards returns no
		// Future.
		if (DisplaySubscribedRewardData() == null)
		{
			Services.Main.OnDemandManager.ShowPlacement(Brivator.OnDemandManager.ePlacement.VIP_Launch);
		}
		MaintenanceMonitor.MaintenanceStatusChangedEventHandler += OnMaintenanceChanged;
		// Assigned rather than added, so it replaces any existing handler; OnExit sets it to null.
		Services.StoreFront.OnErrorEvent = OnStoreFailed;
		m_Panel = Services.UIManager.Push<Panel_Store>();
		m_Panel.Initialise(new System.Collections.Generic.List<string> { "subscription" });
		m_Panel.SetInfoText(GARRAREX.LocalisationKeys.SubscriptionInformation.Localise());
		m_Panel.IsIapStore = false;
		m_Panel.SetNoAdvertBanner();
		m_Panel.ShowRefreshOption();
		m_Panel.SetSubscriptionBanner();
		m_HelpshiftBannerUrl = m_Panel.m_HelpshiftBannerUrl;
		m_Panel.OnBackPressed += OnBackPressed;
		m_Panel.OnRefreshPressed += OnRefreshPressed;
		m_Panel.OnRefreshSubscriptionPressed += OnRefreshSubscriptionPressed;
		m_Panel.OnHelpshiftPressed += OnHelpshiftPressed;
		m_Panel.OnSubscriptionBannerPressed += OnSubscriptionBannerPressed;
		m_Panel.OnManageSubscriptionPressed += OnManageSubscriptionPressed;
		m_Panel.OnSubscriptionSelected += OnSubscriptionSelected;
		m_Panel.OnAppleInfoSelected += OnAppleSubscriptionInfo;
		m_Panel.OnDebugSubscriptionSelected += OnDebugSubscriptionSelected;
		m_Panel.OnRestorePurchasesSelected += OnRestorePurchasesEvent;
		m_Panel.OnApplicationUnpaused += OnApplicationUnpaused;
		// Both buttons start hidden whatever the subscription state.
		m_Panel.SetManageSubscriptionButton(false);
		m_Panel.SetRestorePurchaseButton(false);
		DisplayOnHoldSubscription(m_Panel);
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
		Services.StoreFront.IAPSubscription.SubscriptionPurchaseEventHandler += OnPurchaseSubscriptionEvent;
		Services.LifeClient.StopAvatar();
		// Not awaited; the loop inside stops once OnExit sets m_Panel to null.
		UpdateExpirationTime().Forget();
	}

	protected override void OnExit()
	{
		Services.StoreFront.OnErrorEvent = null;
		Services.StoreFront.OnInitialiseCallback = null;
		Services.StoreFront.IAPSubscription.SubscriptionPurchaseEventHandler -= OnPurchaseSubscriptionEvent;
		if (m_Panel != null)
		{
			new ClientNavigation(ClientNavigation.eSource.subscription_store, enter: false).Send();
			Services.UIManager.Pop(m_Panel);
			m_Panel = null;
		}
		// True only if a purchase event recorded a non-default tier.
		OnExitEvent.AttemptInvoke(m_PurchasedTier != default(Brivator.eSubscriptionTier));
		MaintenanceMonitor.MaintenanceStatusChangedEventHandler -= OnMaintenanceChanged;
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
		Services.UIManager.TopBarManager.RemoveFromQueue(global::GARRAREX.UI.TopBarManager.Type.Subscription);
		Services.UIManager.TopBarManager.ToggleVisiblity(base.Id, toggle: true);
		new SubscriptionExit(EntryLocation.ToString(), Services.User.SubscriptionTier.ToString(), m_interactionBreadCrumb).Send();
	}

	protected override void OnSuspend()
	{
		base.OnSuspend();
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
		if (m_Panel != null)
		{
			m_Panel.IsHiddenDueToFullscreen = false;
			// Hidden without destroying so that OnResume can show the same panel again.
			m_Panel.Hide(animation: false, destroy: false);
		}
	}

	protected override void OnResume()
	{
		base.OnResume();
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);
		if (!(m_Panel == null))
		{
			m_Panel.Show(noAnimation: false);
			Services.LifeClient.StopAvatar();
		}
	}

	/// <summary>
	/// With no on-hold offer it returns false and empty strings. Otherwise it returns the store
	/// name and a localised message.
	/// </summary>
	private static bool CheckOnHoldSubscription(out string localisation, out string store)
	{
		SubscribedOffer onHoldSubscribedOffer = Services.StoreFront.IAPSubscription.OnHoldSubscribedOffer;
		if (onHoldSubscribedOffer == null)
		{
			localisation = string.Empty;
			store = string.Empty;
			return false;
		}
		store = onHoldSubscribedOffer.Store;
		localisation = GARRAREX.LocalisationKeys.SubscriptionOnHoldMessage.Localise();
		return true;
	}

	/// <summary>
	/// Public and static so other panels can reuse it; the panel is always called, with the flag
	/// telling it which case applies.
	/// </summary>
	public static void DisplayOnHoldSubscription(Panel_Store panel)
	{
		bool onHoldSubscription = CheckOnHoldSubscription(out var localisation, out var store);
		panel.DisplayOnHoldPanel(onHoldSubscription, localisation, store);
	}

	/// <summary>
	/// Refreshes the subscribed offers first so that OnEnter runs with current data.
	/// </summary>
	private async UniTask OnGetSubscribedRetryCallback()
	{
		await Services.StoreFront.IAPSubscription.RequestSubscribedOffers(true, false);
		OnEnter();
	}

	private void OnBackPressed()
	{
		// PopExact targets this state type, unlike the maintenance handler, which pops the top
		// state.
		m_OwningManager.PopExact<State_Subscription>();
	}

	private static void OnHelpshiftPressed()
	{
		if (Services.Ref.HelpshiftHandler.Exists)
		{
			Services.HelpshiftHandler.ShowHelp(HelpshiftHandler.EntryPoints.Subscription);
		}
	}

	private static void OnSubscriptionBannerPressed()
	{
		if (Services.Ref.HelpshiftHandler.Exists)
		{
			Services.HelpshiftHandler.ShowHelp(HelpshiftHandler.EntryPoints.Subscription, m_HelpshiftBannerUrl);
		}
	}

	/// <summary>
	/// The subscriptions open only once they are set up with the platform's store; otherwise the
	/// player is told they are unavailable (or still loading) and the state leaves at once.
	/// </summary>
	private bool OnInitialise()
	{
		if (Services.StoreFront.IsSubscriptionsInitialised())
		{
			return true;
		}

		string body = Localisation.GetText(Services.StoreFront.IsInitialising() ? "Store_Loading" : "Store_Unavailable");
		PopupController.Show(PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.OK, LocalisationKeys.Error.Localise(), body));
		m_OwningManager.PopExact<State_Subscription>();
		return false;
	}

	private void OnStoreFailed()
	{
		m_OwningManager.PopExact<State_Subscription>();
	}

	private void OnMaintenanceChanged(bool state)
	{
		if (state)
		{
			// Only the start of maintenance (true) closes the screen; its end is ignored.
			m_OwningManager.Pop();
		}
	}

	private void OnSubscriptionSelected(SubscriptionButton subscription)
	{
		// A null button or one without an offer is ignored. The breadcrumb is appended before the
		// status check, so blocked attempts are recorded too.
		if (!(subscription == null) && subscription.Offer != null)
		{
			m_interactionBreadCrumb += $"{subscription.Offer.Tier}>";
			switch (Services.StoreFront.IAPSubscription.PurchaseStatus())
			{
			// Checks run in order: grace period, then an offer that cannot be bought gets a
			// subscribed tooltip, then a pending downgrade gets a pending tooltip, and only then
			// is a purchase started.
			case IAPSubscription.ePurchaseStatus.Available:
				if (subscription.Offer.IsGracePeriod())
				{
					OnManageSubscriptionPressed();
				}
				else if (!IAPSubscription.CanBePurchased(subscription.Offer))
				{
					Panel_TextTooltip.Spawn(subscription.BtnRect, m_Panel, string.Empty, Localisation.GetText("SubscribedToolTip").Replace("{VALUE}", "#000000"));
				}
				else if (subscription.Offer.IsPendingDowngrade())
				{
					Panel_TextTooltip.Spawn(subscription.BtnRect, m_Panel, string.Empty, Localisation.GetText("PendingToolTip"));
				}
				else
				{
					PurchaseSubscription(subscription.Offer);
				}
				break;
			// Statuses not listed here do nothing, because the switch has no default.
			case IAPSubscription.ePurchaseStatus.NotCorrectUser:
				DisplayPopup(Localisation.GetText("Subscription_NotCorrectUser"));
				break;
			case IAPSubscription.ePurchaseStatus.NotCorrectDevice:
			case IAPSubscription.ePurchaseStatus.NotCorrectAccount:
				DisplayPopup(Localisation.GetText("Subscription_NotCorrectAccount"));
				break;
			}
		}
	}

	private void OnAppleSubscriptionInfo(SubscriptionOffer subscriptionOffer)
	{
		if (subscriptionOffer != null)
		{
			m_Panel.SubscriptionApple.Setup(subscriptionOffer, OnTermsOfService, OnPrivacyPolicy);
		}
	}

	private static void OnTermsOfService()
	{
		Application.OpenURL("https://game.example/terms-of-service/");
	}

	private static void OnPrivacyPolicy()
	{
		Application.OpenURL("https://game.example/privacy-and-data-policy/");
	}

	/// <summary>
	/// Re-enters the screen if the store reports online; otherwise it leaves.
	/// </summary>
	private void OnConfirmSteamOnline()
	{
		if (Services.StoreFront.IsSteamOnline())
		{
			OnEnter();
		}
		else
		{
			m_OwningManager.PopExact<State_Subscription>();
		}
	}

	public static void DisplayPopup(string message)
	{
		// A confirm message that dismisses on input or timer, with a white theme and a fixed 900
		// by 400 preferred size.
		PopupData popupData = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.Confirm, null, message, null, null, dismissWithInputOrTimer: true);
		popupData.VisualStyle = PopupData.Style.eTheme.White;
		popupData.TopData = null;
		popupData.AutoDismiss = true;
		popupData.PreferedWidth = 900f;
		popupData.PreferedHeight = 400f;
		PopupController.Show(popupData);
	}

	private static void DisplayErrorRetryPopup(string message, Action retryCallback, Action closeCallback)
	{
		PopupData message2 = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.CancelRetry, null, message, retryCallback, closeCallback);
		PopupController.Show(message2);
	}

	private static void PurchaseSubscription(SubscriptionOffer subscriptionOffer)
	{
		// Metric events are sent only when the store accepts the purchase request. The extra app
		// event is sent only on builds where Hub.AmazonBuild is set.
		if (Services.StoreFront.PurchaseSubscription(subscriptionOffer, StoreFront.eMetricScope.Store))
		{
			if (Hub.AmazonBuild)
			{
				Services.GARRAREXMetrics.GetPlatform(Brivator.Metrics.GARRAREXMetrics.Platform.AppsFlyer).SendAppEvent("af_subscribe");
			}
			Services.GARRAREXMetrics.GetPlatform(Brivator.Metrics.GARRAREXMetrics.Platform.Firebase).SendAppEvent("subscribe");
		}
	}

	/// <summary>
	/// A null or empty store does nothing. Only the two store strings below open a page, and any
	/// other value is ignored.
	/// </summary>
	public static void OnManageSubscriptionPressed(string store = null)
	{
		if (string.IsNullOrEmpty(store))
		{
			return;
		}
		switch (store)
		{
		case "GooglePlay":
			Application.OpenURL("https://play.google.com/store/account/subscriptions");
			break;
		case "AppleAppStore":
			Application.OpenURL("https://apps.apple.com/account/subscriptions");
			break;
		}
	}

	private static Future DisplaySubscribedRewardData()
	{
		return Services.StoreFront.IAPSubscription.ProcessSubscribedClaimRewards();
	}

	private void OnPurchaseSubscriptionEvent(SubscribedOffer iapOffer)
	{
		// A null event leaves the recorded tier as it was.
		if (iapOffer != null)
		{
			m_PurchasedTier = iapOffer.SubscriptionOffer.Tier;
		}
	}

	private void OnRestorePurchasesEvent()
	{
	}

	private void OnRestoreTransactions(bool success)
	{
		// Removes the spinner keyed by this state's Id.
		Services.UIManager.PopSpinner(base.Id);
	}

	private static void OnApplicationUnpaused()
	{
		// Offers are refreshed on return to the app only while a subscription is on hold, since
		// its status may have changed outside the app.
		if (Services.StoreFront.IAPSubscription.HasOnHoldSubscription())
		{
			Services.StoreFront.IAPSubscription.RequestSubscribedOffers(true, true).Forget();
		}
	}

	private async UniTask UpdateExpirationTime()
	{
		// Accounts that are not developer accounts get the text cleared once and no polling.
		if (!Services.User.DeveloperAccount)
		{
			m_Panel.SetExpirationTime(string.Empty);
			return;
		}
		// Polls every 5 seconds while there is no expiration time and every second once there is
		// one. "N0" rounds to whole numbers with group separators, so 12345.6 shows as "12,346" in
		// cultures that use commas.
		while (m_Panel != null)
		{
			float? nextExpirationTime = Services.StoreFront.IAPSubscription.GetNextExpirationTime();
			if (!nextExpirationTime.HasValue)
			{
				m_Panel.SetExpirationTime("Expiration Time\nNone", debug: true);
				await UniTask.Delay(5000);
			}
			else
			{
				m_Panel.SetExpirationTime(ZString.Format("Expiration Time\n{0}", nextExpirationTime.Value.ToString("N0")), debug: true);
				await UniTask.Delay(1000);
			}
		}
	}

	private static void OnRefreshPressed()
	{
		// Not awaited; the panel stays usable while the store front reloads.
		Services.StoreFront.RequestStoreFront(true).Forget();
	}

	private static void OnRefreshSubscriptionPressed()
	{
		Services.StoreFront.IAPSubscription.RequestSubscribedOffers(true, true).Forget();
	}

	private void OnDebugSubscriptionSelected(SubscriptionOffer subscriptionOffer)
	{
		// The dump is for developer accounts only.
		if (!Services.User.DeveloperAccount)
		{
			return;
		}
		// Builds three sections in turn: store subscription info, the game's subscribed-offer
		// data, and receipt data. The panel receives them as three separate strings.
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		SubscriptionInfo subscriptionInfo = subscriptionOffer.GetSubscriptionInfo();
		if (subscriptionInfo != null)
		{
			stringBuilder.AppendFormat("SUBSCRIPTION INFO : {0} \n\n\n", WebServices.SubscriptionStore());
			stringBuilder.AppendFormat("UniqueID: {0}\n", subscriptionOffer.UniqueID);
			stringBuilder.AppendFormat("isCancelled: {0}\n", subscriptionInfo.isCancelled());
			stringBuilder.AppendFormat("isExpired: {0}\n", subscriptionInfo.isExpired());
			stringBuilder.AppendFormat("isSubscribed: {0}\n", subscriptionInfo.isSubscribed());
			stringBuilder.AppendFormat("getCancelDate: {0}\n", subscriptionInfo.getCancelDate());
			stringBuilder.AppendFormat("getExpireDate: {0}\n", subscriptionInfo.getExpireDate());
			stringBuilder.AppendFormat("getIntroductoryPrice: {0}\n", subscriptionInfo.getIntroductoryPrice());
			stringBuilder.AppendFormat("getProductId: {0}\n", subscriptionInfo.getProductId());
			stringBuilder.AppendFormat("getPurchaseDate: {0}\n", subscriptionInfo.getPurchaseDate());
			stringBuilder.AppendFormat("getRemainingTime: {0}\n", subscriptionInfo.getRemainingTime());
			stringBuilder.AppendFormat("getSkuDetails: {0}\n", subscriptionInfo.getSkuDetails());
			stringBuilder.AppendFormat("getSubscriptionPeriod: {0}\n", subscriptionInfo.getSubscriptionPeriod());
			stringBuilder.AppendFormat("isAutoRenewing: {0}\n", subscriptionInfo.isAutoRenewing());
			stringBuilder.AppendFormat("isFreeTrial: {0}\n", subscriptionInfo.isFreeTrial());
			stringBuilder.AppendFormat("getFreeTrialPeriod: {0}\n", subscriptionInfo.getFreeTrialPeriod());
			stringBuilder.AppendFormat("getIntroductoryPricePeriod: {0}\n", subscriptionInfo.getIntroductoryPricePeriod());
			stringBuilder.AppendFormat("isIntroductoryPricePeriod: {0}\n", subscriptionInfo.isIntroductoryPricePeriod());
			stringBuilder.AppendFormat("getFreeTrialPeriodString: {0}\n", subscriptionInfo.getFreeTrialPeriodString());
			stringBuilder.AppendFormat("getIntroductoryPricePeriodCycles: {0}\n", subscriptionInfo.getIntroductoryPricePeriodCycles());
			stringBuilder.AppendFormat("getSubscriptionInfoJsonString: {0}\n", subscriptionInfo.getSubscriptionInfoJsonString());
		}
		else
		{
			stringBuilder.AppendFormat("\n\nNO {0} SUBSCRIPTION INFO\n\n", WebServices.SubscriptionStore());
		}
		StringBuilder stringBuilder2 = new StringBuilder();
		SubscribedOffer subscribedOffer = subscriptionOffer.GetSubscribedOffer();
		if (subscribedOffer != null)
		{
			stringBuilder2.Append("\n\nAVAKIN SUBSCRIBED OFFER\n\n");
			// PrintDictionaryData returns the builder, which is reassigned so that later appends
			// go to the returned instance.
			stringBuilder2 = IAPSubscription.PrintDictionaryData(subscribedOffer.JsonData, string.Empty, stringBuilder2);
		}
		else
		{
			stringBuilder2.Append("\n\nNo Avakin Subscribed Data\n\n");
		}
		System.Text.StringBuilder stringBuilder3 = new System.Text.StringBuilder();
		// A receipt with no parsable or empty JSON leaves this section empty. Only a missing
		// receipt writes the note below.
		if (subscriptionOffer.HasReceipt())
		{
			if (subscriptionOffer.GetReceipt().TryGetJsonData(out var result) && result != null && result.Count > 0)
			{
				stringBuilder3.Append("\n\nSubscription Offer Receipt Data\n\n");
				stringBuilder3 = IAPSubscription.PrintDictionaryData(result, string.Empty, stringBuilder3);
			}
		}
		else
		{
			stringBuilder3.Append("\n\nNo Subscription Offer Receipt Data\n\n");
		}
		m_Panel.SetDebugInformation(stringBuilder.ToString(), stringBuilder2.ToString(), stringBuilder3.ToString());
	}

	private void RetryGetSubscribedOffers()
	{
		// Starts the retry without awaiting it, so the caller returns at once.
		OnGetSubscribedRetryCallback().Forget();
	}
}
