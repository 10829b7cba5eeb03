/*
 * Drives the marketing feed screen as a game state: it shows either a scrolling list of feed
 * entries or, when the state data already names an item, that item's detail panel directly. On
 * entry it picks a list panel, wires its callbacks through the iMarketFeedPanel interface, and
 * then loads, waits for or reuses the FeedManager data before filling the scroller with entries
 * filtered by store and age-verification rules. Selecting an entry pushes a detail panel and hides
 * the list, and the back handler reverses that. Pressing view hands the entry's deep link to the
 * deep-link service and leaves the state. On exit both panels are popped and feed images are
 * disposed once the panels are destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Brivator;
using Smartfox.Networking.Components;
using UnityEngine;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using System.Linq;
using GARRAREX.IAP;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using Main = GARRAREX.Main;
using Metrics = GARRAREX.Metrics;

public class State_MarketFeed : GameState
{
	private Panel_MarketFeedV2 m_Panel;
	private Panel_MarketFeed m_OriginalPanel;
	private iMarketFeedPanel m_PanelInterface;
	private Panel_MarketFeedItem m_PanelSelected;
	/// <summary>
	/// Set by AttachData, which never leaves it null, so it is only null in OnEnter when no data
	/// was attached.
	/// </summary>
	private StateData m_StateData;
	private FeedItem m_SelectedItem;
	/// <summary>
	/// True only between opening a detail panel from the list and either closing it or pressing
	/// view, so the "item closed" metric is sent only for entries dismissed without acting on them.
	/// </summary>
	private bool m_JustSelected;
	/// <summary>
	/// Counts feed images reported loaded since entry or since the last detail panel was closed,
	/// and is sent with the selection metric.
	/// </summary>
	private int m_LoadCount;
	
	//testing
	private bool m_UseV2;
	
	public State_MarketFeed()
	{
		base.Id = this.GetType().Name;
	}

	/// <summary>
	/// Whichever list panel was pushed; null when the state opened straight onto a preselected
	/// item.
	/// </summary>
	private Panel CurrentPanel
	{
		get { return m_Panel != null ? m_Panel : m_OriginalPanel; }
	}
	
	public override void AttachData(object obj)
	{
		base.AttachData(obj);

		StateData tempData = obj as StateData;
		if (tempData != null) 
		{
			m_StateData = tempData;
		}
		else
        {
			m_StateData = new StateData();
		}
	}
	
	protected override void OnEnter()
	{
		new Metrics.ClientNavigation(Metrics.ClientNavigation.eSource.marketfeed, true).Send();

		Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);

		m_JustSelected = false;
		m_LoadCount = 0;
		//testing
		m_UseV2 = Services.FeedManager.UseV2;
		if (m_UseV2)
		{
			m_UseV2 = false;
		}
		
		if (m_StateData == null)
		{
			m_OwningManager.Pop(null);
			return;
		}
		
		if (m_StateData.m_Item != null)
		{
			OnFeedItemSelected(m_StateData.m_Item, false);
		}
		else
		{
			//testing
			if (m_UseV2)
			{
				m_Panel = UIManager.Push<Panel_MarketFeedV2>();
			}
			else
			{
				m_OriginalPanel = UIManager.Push<Panel_MarketFeed>();
			}
			
			m_PanelInterface = CurrentPanel.GetComponent<iMarketFeedPanel>();
			m_PanelInterface.SetContinueButtonActive(m_StateData.m_ShowContinueButton);
			m_PanelInterface.SetBackButtonActive(!m_StateData.m_ShowContinueButton);
			m_PanelInterface.OnEntrySelected = OnFeedItemPressed;
			m_PanelInterface.OnBackPressed = OnBackPressed;
			m_PanelInterface.FeedImageLoadEventHandler = OnFeedImageLoad;
			
			Services.UINavigationHandler.RegisterDelegate(CurrentPanel, m_PanelInterface.HandleUINavigation);
			
			// Reloads when nothing is loaded yet or the feed data is marked dirty; if a load is
			// already running it polls instead of starting a second one.
			if (Services.FeedManager.Loaded == FeedManager.eLoaded.NOT_LOADED || Main.IsDataDirty("MarketFeed"))
			{
				UIManager.PushSpinner("RefreshFeed", Localisation.GetText("MarketFeedLoading"), null);
				Services.FeedManager.LoadConfiguration(Services.Main.UserData, OnFeedLoaded).Forget();
			}
			else if (Services.FeedManager.Loaded == FeedManager.eLoaded.LOADING)
			{
				// The coroutine runs on the panel, so it stops if the panel is destroyed before
				// loading finishes.
				CurrentPanel.StartCoroutine(WaitForFeedToLoad());
			}
			else
			{
				OnFeedLoaded();
			}

			Services.SFXManager.PlaySound(SFXManager.eButtonType.DropDown);

			Services.ApplicationBackHandler.RegisterBackDelegate(CurrentPanel.gameObject, OnBackPressed);
		}
		
		// Closing the state later does not restart the avatar here.
		if (Services.Main.AppState == Main.eAppState.Live)
		{
			Services.LifeClient.StopAvatar();
		}
		
		CameraManager.DisableKeyboardControls();
		PromptManager.DisableButtonPrompts(this);
		UIManager.NotificationManager.Lock(this);

		Dictionary<string, object> eventParams = new Dictionary<string, object>();
		eventParams["scope"] = m_StateData.Scope;
		MetricsManager.Brivator("marketing_feed_frontend_show", eventParams);
	}
	
	protected override void OnExit()
	{
		new Metrics.ClientNavigation(Metrics.ClientNavigation.eSource.marketfeed, false).Send();

		Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);

		if (CurrentPanel != null)
        {
			// Hooked before the pop so the feed images are freed when the panel is actually
			// destroyed, not while it may still be showing them.
			CurrentPanel.destroyedEvent += DisposeAllImages;
			Services.UINavigationHandler.DeregisterDelegate(CurrentPanel, m_PanelInterface.HandleUINavigation);
			Services.AutoPortraitTaker.TakeAutoPhoto(FrontendController.FrontEndAvatar);
			UIManager.Pop(CurrentPanel, true);
			Services.ApplicationBackHandler.DeregisterBackDelegate(CurrentPanel.gameObject);
		}
		
		if (m_PanelSelected != null)
		{
			m_PanelSelected.destroyedEvent += DisposeAllImages;
			UIManager.Pop(m_PanelSelected, true);
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_PanelSelected.gameObject);
		}

		CameraManager.EnableKeyboardControls();
		PromptManager.EnableButtonPrompts(this);
		UIManager.NotificationManager.Unlock(this);
	}
	
	protected override void OnSuspend()
	{
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);

		if (CurrentPanel != null)
		{
			CurrentPanel.Hide(false);
		}
	}
	
	protected override void OnResume()
	{
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Ambient_Items);
		Services.AudioManager.UnMute(this, AudioManager.AudioType.Music);

		if (CurrentPanel != null)
        {
			CurrentPanel.Show(false);
		}
	}

	private void DisposeAllImages(Panel panel)
	{
		if (Ref.FeedManager.Exists)
        {
			List<FeedItem> feedItemList = Services.FeedManager.NewsList;
			if (feedItemList != null)
			{
				for (int i = 0; i < feedItemList.Count; ++i)
				{
					feedItemList[i].DisposeImage();
				}
			}
		}

		if (m_StateData != null && m_StateData.m_Item != null)
		{
			m_StateData.m_Item.DisposeImage();
		}
	}

	/// <summary>
	/// Copies the feed list before filtering, so the RemoveAll calls do not change
	/// FeedManager.NewsList itself.
	/// </summary>
	private static List<FeedItem> GetMarketFeedEntries()
	{
		if (Services.FeedManager.NewsCount == 0)
		{
			return new List<FeedItem>();
		}

		List<FeedItem> marketFeedEntries = new List<FeedItem>(Services.FeedManager.NewsList);

		marketFeedEntries.RemoveAll(RemoveIAPEntry);
		if (!AgeVerificationData.ShouldDisplay())
        {
			marketFeedEntries.RemoveAll(RemoveAgeVerificationEntry);
		}

		return marketFeedEntries;
	}

	/// <summary>
	/// RemoveAll predicate where true means drop. Entries with no coin pack ID are kept. A
	/// coin-pack entry is dropped while coin packs are uninitialised, when no offer matches the ID,
	/// when the offer is invalid, or when it has no metadata or localized price. Free offers are
	/// kept before the validity and price checks are reached.
	/// </summary>
	private static bool RemoveIAPEntry(FeedItem item)
	{
		if (string.IsNullOrEmpty(item.CoinpackID))
		{
			return false;
		}
		
		if (!Services.StoreFront.IsCoinPacksInitialised())
		{
			//Remove when not initialised
			return true;
		}
		
		//Remove when we do not have this match by id so no IAP Coin Package
		IAPOffer storeFeedOffer = Services.StoreFront.FindViaUniqueID(item.CoinpackID);
		if (storeFeedOffer == null)
		{
			LogService.Log(ZString.Format("Market Feed Entries: no store item for : {0}", item.CoinpackID));
			return true;
		}

		if (storeFeedOffer.FreeItem)
		{
			return false;
		}

		if (!storeFeedOffer.IsValid)
		{
			LogService.Log(ZString.Format("Market Feed Entries: store item not valid : {0}", item.CoinpackID));
			return true;
		}

		if (storeFeedOffer.ItemProduct.metadata == null)
		{
			LogService.Log(ZString.Format("Market Feed Entries: ItemProduct.metadata == null : {0}", item.CoinpackID));
			return true;
		}

		if (string.IsNullOrEmpty(storeFeedOffer.ItemProduct.metadata.localizedPriceString))
		{
			LogService.Log(ZString.Format("Market Feed Entries: localizedPriceString is null or empty: {0}", item.CoinpackID));
			return true;
		}

		return false;
	}

	/// <summary>
	/// Drops only entries whose deep link contains the age-verification link; it is applied only
	/// when age verification should not be displayed.
	/// </summary>
	private static bool RemoveAgeVerificationEntry(FeedItem item)
	{
		if (string.IsNullOrEmpty(item.DeepLinkURL))
		{
			return false;
		}

		if (item.DeepLinkURL.Contains("avakinlife://ageverification"))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Runs directly, from the load callback or after polling. Any state other than LOADED is
	/// treated as failure: an error popup is shown and the state is popped.
	/// </summary>
	private void OnFeedLoaded()
	{
		UIManager.PopSpinner("RefreshFeed");
		if (Services.FeedManager.Loaded == FeedManager.eLoaded.LOADED)
		{
			m_PanelInterface.PopuplateScroller(GetMarketFeedEntries());
		}
		else
		{
			PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, LocalisationKeys.Error.Localise(), Localisation.GetText("MarketFeedFailed"), null, null);
			m_OwningManager.Pop(null);
		}
	}
	
	/// <summary>
	/// With a detail panel open, it closes that panel and shows the list again. If there is no list
	/// panel, as when the state opened on a preselected item, it falls through and pops the whole
	/// state.
	/// </summary>
	private void OnBackPressed()
	{
		if (m_PanelSelected != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_PanelSelected.gameObject);
			UIManager.Pop(m_PanelSelected, false);
			
			if (m_JustSelected)
			{
				MetricsManager.Brivator("marketing_feed_item_closed", new Dictionary<string, object>()
				{
					{"feed_id",  m_SelectedItem.ContentfulID}
				});
			}

			m_JustSelected = false;
			m_LoadCount = 0;
			
			if (CurrentPanel != null)
			{
				CurrentPanel.Show(false);
				return;
			}
		}

		Services.SFXManager.PlaySound(SFXManager.eButtonType.DropUp);
		m_OwningManager.Pop(null);
	}
	
	private void OnFeedImageLoad()
	{
		m_LoadCount++;
	}

	/// <summary>
	/// Sends the selection metrics, including the index shown and the image-load count, before
	/// opening the entry. It is the only path that sets m_JustSelected.
	/// </summary>
	private void OnFeedItemPressed(FeedItem item, int index, FeedItem.eImageSize displayedSize, bool direct)
	{
		new Metrics.MarketingFeedItemSelect(item.ContentfulID)
			.SetSize(FeedItem.GetImageSizeString(displayedSize))
			.SetPriority(item.Priority)
			.SetPosition(index)
			.Send();
		
		new Metrics.MarketingFeedShownSelect(m_LoadCount)
			.Send();
		
		m_JustSelected = true;
		OnFeedItemSelected(item, direct);
	}

	/// <summary>
	/// When direct is true the detail panel is skipped and the deep link is followed at once.
	/// Otherwise the detail panel is pushed and the list panel is hidden.
	/// </summary>
	private void OnFeedItemSelected(FeedItem item, bool direct)
	{	
		m_SelectedItem = item;

		if (direct)
		{
			OnViewPressed();
			return;
		}

		m_PanelSelected = UIManager.Push<Panel_MarketFeedItem>();
		m_PanelSelected.Setup(item, OnViewPressed, OnBackPressed);
		Services.ApplicationBackHandler.RegisterBackDelegate(m_PanelSelected.gameObject, OnBackPressed);
		
		if (CurrentPanel != null)
		{
			CurrentPanel.Hide(false);
		}
	}
	
	/// <summary>
	/// Only an entry with a deep link makes the state pop itself. When both the shop and
	/// build-machine states are on the stack they are popped first, build machine before shop.
	/// Travel is dismissed in every case.
	/// </summary>
	private void OnViewPressed()
	{
		m_JustSelected = false;

		if (!string.IsNullOrEmpty(m_SelectedItem.DeepLinkURL))
		{
			new Metrics.MarketingFeedCtaSelect(m_SelectedItem.ContentfulID)
				.SetScope(m_StateData.Scope)
				.Send();

			DeepLinkingService.ProcessDeepLinkAsync(m_SelectedItem.DeepLinkURL, true, DeepLinking.Service.eOrigin.MarketingFeed);
			MetricsManager.AddMarketFeedDeepLink(m_SelectedItem.DeepLinkURL, m_SelectedItem.ContentfulID);

			if (Ref.AvaBeatsManager.Exists)
			{
				AvaBeatsManager.HideAvaBeatsStationsUI();
			}

			bool avaShopState = Services.GameStateManager.HasState<State_ShopMaster>();
			bool smallProductOrPackState = Services.GameStateManager.HasState<State_BuildMachine>();

			if (avaShopState && smallProductOrPackState)
			{
				Services.GameStateManager.PopExact<State_BuildMachine>();
				Services.GameStateManager.PopExact<State_ShopMaster>();
			}

			m_OwningManager.Pop(null);
		}

		TravelManager.DismissTravel(false);
	}
	
	/// <summary>
	/// Relies on the numeric order of eLoaded: any value at or past LOADED ends the wait, and
	/// OnFeedLoaded then decides between filling the list and showing the error.
	/// </summary>
	private IEnumerator WaitForFeedToLoad()
	{
		while ((int)Services.FeedManager.Loaded < (int)FeedManager.eLoaded.LOADED)
		{
			yield return null;
		}
		
		OnFeedLoaded();
	}

	/// <summary>
	/// Passed in through AttachData. The continue button and the back button are shown mutually
	/// exclusively, and Scope is forwarded to the show and call-to-action metrics.
	/// </summary>
	public class StateData
    {
		public bool m_ShowContinueButton;
		public FeedItem m_Item;
		public string Scope;
	}
}
