/*
 * Drives buying and gifting shop items, from the optional confirmation prompt through the balance
 * check and the web purchase request to the bookkeeping after the server answers. A purchase
 * enters through an AttemptPurchase overload or AttemptCurrencyConvertPurchase, which store the
 * items, friend, callback and metric data in fields. OnConfirmCallback then runs PurchaseItem, and
 * FinishPurchase closes each attempt that got past confirmation: it invokes the callback once and
 * clears the fields. One item goes out as one request whose completion handler finishes the
 * purchase, while several items go out together through a coroutine that finishes once every
 * request has returned. IsPurchasing covers the span from confirmation to FinishPurchase, and
 * Initialise must run first because it creates the objects that the finishing and flash-sale paths
 * use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using UnityEngine;
using GARRAREX;
using GARRAREX.Async;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using GARRAREX.Sales;
using static GARRAREX.StateMachine;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using Brivator;
using Brivator.Metrics;

/// <summary>
/// The static LockFlashSale and UnLockFlashSale reach the instance through
/// GARRAREX.Services.PurchaseManager, so they act on that instance's FlashSaleLock.
/// </summary>
[ServiceImplementation]
public class PurchaseManager : MonoBehaviour
{
	/// <summary>
	/// True from the moment a confirmed purchase starts until FinishPurchase resets it; while it is
	/// true, AttemptPurchase rejects new requests with Error. AttemptCurrencyConvertPurchase does
	/// not check it.
	/// </summary>
	public bool IsPurchasing { get; private set; }
	/// <summary>
	/// MetricData.Export sends each member's name as the "scope" metric value through ToString, so
	/// renaming a member changes what metrics record.
	/// </summary>
	public enum eScope
	{
		Shop,
		ShopApartment,
		ShopBundles,
		ShopMarketingFeed,
		ShopApartmentMarketingFeed,
		ShopBundlesMarketingFeed,
		ShopFeatured,
		Fashion_ItemPicker,
		Fashion_SubmittedEntry,
		Fashion_SubmittedEntryTier,
		Fashion_Leaderboard,
		Fashion_FeaturedEntry,
		Fashion_Photo,
		RewardNode,
		OnDemandItem,
		Petkin_Park,
		EditApartment,
		InspectApartment,
		ShopItemDeeplink,
		LightningSale,
		GatedSpaces,
		Shop_QuickPurchase,
		EditAvakin_Clothes,
		EditAvakin_AnimationSets,
		DanceItemPicker_Items,
		DanceItemPicker_Filter,
		Profile,
		Profile_Edit,
		ClientProxy,
		/// <summary>Shop, under the name the shop's states also use.</summary>
		ShopShop = Shop
	};

	/// <summary>
	/// Describes where a purchase was started; PurchaseItem exports it with the single-item
	/// purchase request. Because it is a struct, SetMetricData changes the copy stored in
	/// m_MetricData in place, and a default instance has a null Additional, which Export tolerates.
	/// </summary>
	public struct MetricData
	{
		public eScope m_Scope;
		public string m_Data;
		public Dictionary<string, object> Additional;
		
		public MetricData(eScope scope, string data = null)
		{
			m_Scope = scope;
			m_Data = data;
			Additional = new Dictionary<string, object>();
		}

		/// <summary>
		/// Builds the metric dictionary: "scope" always, "scope_id" only when m_Data is non-empty,
		/// then every Additional entry. For example, scope Shop, data "abc" and Additional
		/// {"scope": "x"} export {"scope": "x", "scope_id": "abc"}.
		/// </summary>
		public Dictionary<string, object> Export()
		{
			var dictionary = new Dictionary<string, object>
			{
				{ "scope", m_Scope.ToString() }
			};

			if (!string.IsNullOrEmpty(m_Data))
			{
				dictionary.Add("scope_id", m_Data);
			}

			if (Additional != null && Additional.Count > 0)
			{
				foreach (var additional in Additional)
				{
					// Additional wins on key clashes, so it can replace scope or scope_id.
					if (dictionary.ContainsKey(additional.Key))
					{
						dictionary[additional.Key] = additional.Value;
					}
					else
					{
						dictionary.Add(additional.Key, additional.Value);
					}
				}
			}
			
			return dictionary;
		}
	}
	
	/// <summary>Whether an item may be bought for a friend, and if not, why.</summary>
	public enum eGiftable
	{
		YES,
		DISALLOWED,
		NOT_PURCHASABLE,
		LEVEL_LOCKED
	}

	/// <summary>
	/// Callbacks from this class receive Success, Cancelled, InsufficientFunds or Error;
	/// FinishPurchase folds ErrorOwned into Success, and None and InProgress are never reported.
	/// </summary>
	public enum ePurchaseState
	{
		None = 0,
		InProgress,
		Success,         // nothing went wrong
		Cancelled,       // player action
		InsufficientFunds,   // purchase failed - balance
		Error,           // purchase failed - other serious error
		ErrorOwned       // purchase failed - already have furniture
	}

	/// <summary>
	/// lShopItem is the same list held in m_CurrentItems, which HasSufficientFunds may have trimmed
	/// of items with an unrecognised cost type.
	/// </summary>
	public delegate void OnItemPurchased(ePurchaseState state, List<ShopItem> lShopItem);

	/// <summary>
	/// Items of the purchase under way, set on entry and cleared to null by FinishPurchase. The
	/// single-item request handlers read index 0 of this field when the request finishes, so the
	/// field must still hold the list then.
	/// </summary>
	private List<ShopItem> m_CurrentItems;

	/// <summary>
	/// Gift recipient; null means the player buys for themselves, which selects the purchase
	/// handlers over the gift handlers and allows the subscription discount.
	/// </summary>
	private Friend m_FriendGift;

	/// <summary>
	/// Callback of the current attempt; FinishPurchase clears it before invoking it, so it runs at
	/// most once per finished attempt.
	/// </summary>
	private OnItemPurchased m_Callback;

	/// <summary>
	/// Maps an action reference to the item IDs it waits for, or to null when any purchased item
	/// counts; NotifyPurchaseHints reads it after every finished purchase.
	/// </summary>
	private readonly Dictionary<string, List<string>> m_PurchaseHints = new ();
	
	/// <summary>
	/// Metric context of the current purchase. SetMetricData or AttemptCurrencyConvertPurchase
	/// overwrite it, and it is kept between purchases, so the four-argument AttemptPurchase reuses
	/// whatever was set last.
	/// </summary>
	private MetricData m_MetricData = new MetricData(eScope.Shop);

	/// <summary>
	/// While any object is registered through LockFlashSale, a successful purchase reply with
	/// recommendations does not open the lightning sale state.
	/// </summary>
	ObjectLock FlashSaleLock { get; set; }

	/// <summary>
	/// Signature token of a currency-convert purchase. While it is set, PurchaseItem skips the
	/// balance check and sends the token with the single-item request; FinishPurchase sets it to
	/// null.
	/// </summary>
	string m_ConvertSignature = string.Empty;

	public RecentPurchases RecentPurchases { get; private set; }

	public FlashSale FlashSale { get; private set; }

	/// <summary>
	/// Creates the helper objects. Until this runs, RecentPurchases, FlashSale and FlashSaleLock
	/// are null, yet FinishPurchase and the purchase handlers use them.
	/// </summary>
	public void Initialise()
	{
		RecentPurchases = new RecentPurchases();
		FlashSale = new FlashSale();
		FlashSaleLock = new ObjectLock();
	}


	static void PlaySuccess()
	{
		GARRAREX.Services.SFXManager.PlaySound(SFXManager.eButtonType.PurchaseSuccess);
	}

	static void PlayFailed()
	{
		GARRAREX.Services.SFXManager.PlaySound(SFXManager.eButtonType.PurchaseFail);
	}
	
	/// <summary>
	/// Registers obj on the service instance's lock; pair each call with UnLockFlashSale for the
	/// same object to allow flash sales again.
	/// </summary>
	public static void LockFlashSale(object obj)
	{
		GARRAREX.Services.PurchaseManager.FlashSaleLock.AddObject(obj);
	}

	public static void UnLockFlashSale(object obj)
	{
		GARRAREX.Services.PurchaseManager.FlashSaleLock.RemoveObject(obj);
	}
	
	/// <summary>
	/// Replaces all three metric fields; passing null for metricAdditional leaves Additional null,
	/// so Export then sends only scope and scope_id.
	/// </summary>
	public void SetMetricData(eScope scope, string scopeId = null, Dictionary<string, object> metricAdditional = null)
	{
		m_MetricData.m_Scope = scope;
		m_MetricData.m_Data = scopeId;
		m_MetricData.Additional = metricAdditional;
	}
	
	/// <summary>
	/// Goes ahead only when every item is free; any paid item reports Error at once, with no sound
	/// or prompt. It always buys for the player and never gifts. An empty list passes the loop and
	/// is then rejected by AttemptPurchase.
	/// </summary>
	public void AttemptFreePurchase(List<ShopItem> purchaseItems, OnItemPurchased callback, bool areYouSureTab, eScope scope, string scopeId = null, Dictionary<string, object> metricAdditional = null)
	{
		foreach (ShopItem item in purchaseItems)
		{
			if (!item.IsFree)
			{
				callback(ePurchaseState.Error, purchaseItems);
				return;
			}
		}

		AttemptPurchase(purchaseItems, null, callback, areYouSureTab, scope, scopeId, metricAdditional);
	}

	/// <summary>
	/// Re-enters the flow after a currency conversion. It sets the fields directly and confirms at
	/// once, skipping both the IsPurchasing guard and the prompt. The stored signature makes
	/// PurchaseItem skip HasSufficientFunds, and because the list holds one item, the
	/// single-request path carries that signature.
	/// </summary>
	public void AttemptCurrencyConvertPurchase(ShopItem purchaseItem, Friend friendToGift, OnItemPurchased callback, MetricData metricData, string signatureToken)
	{
		m_MetricData = metricData;
		m_Callback = callback;
		m_CurrentItems = new List<ShopItem> { purchaseItem };
		m_FriendGift = friendToGift;
		m_ConvertSignature = signatureToken;
		OnConfirmCallback(true);
	}
	
	/// <summary>
	/// Sets the metric data first, so the shared flow exports this scope.
	/// </summary>
	public void AttemptPurchase(List<ShopItem> currentItems, Friend friendGift, OnItemPurchased callback, bool areYouSureTab, eScope scope, string scopeId = null, Dictionary<string, object> metricAdditional = null)
	{   
		SetMetricData(scope, scopeId, metricAdditional);
		AttemptPurchase(currentItems, friendGift, callback, areYouSureTab);
	}

	/// <summary>
	/// The form the net actions call by name: confirm asks "are you sure" first.
	/// </summary>
	public void AttemptPurchase(List<ShopItem> items, Friend friend, OnItemPurchased onPurchaseCallback, bool confirm, eScope scope, string scopeID)
	{
		// Passes no extra metric fields, so Additional is null for this purchase.
		AttemptPurchase(items, friend, onPurchaseCallback, confirm, scope, scopeID, null);
	}

	/// <summary>
	/// The form the item picker calls once the player has confirmed on its buy panel (so no "are
	/// you sure"); scopePath, the scene path of a gated space, is the scope id.
	/// </summary>
	public void AttemptPurchase(List<ShopItem> items, Friend friend, OnItemPurchased callback, eScope scope, string scopePath)
	{
		AttemptPurchase(items, friend, callback, false, scope, scopePath, null);
	}

	/// <summary>
	/// Shared flow. When a purchase is already running or the list is null or empty, it plays the
	/// fail sound and reports Error. Otherwise it stores the attempt, logs each item for deep-link
	/// metrics, and either asks for confirmation or confirms at once. It does not touch the metric
	/// data, so the last value set applies.
	/// </summary>
	public void AttemptPurchase(List<ShopItem> currentItems, Friend friendGift, OnItemPurchased callback, bool areYouSureTab)
	{
		if (IsPurchasing == false && currentItems != null && currentItems.Count > 0)
		{
			m_Callback = callback;
			m_CurrentItems = currentItems;
			m_FriendGift = friendGift;

			ShopItem planetPlayItem = null;
			if (m_CurrentItems.Count > 0)
			{
				// If several items carry the tag, the last one found is used for the account check
				// and the metric.
				foreach (var shopItem in m_CurrentItems)
				{
					MetricsManager.SendMarketFeedDeepLink(shopItem.ID);
					if (shopItem.ContainsTag(ShopItemIndex.PlanetPlayTag.Index()))
					{
						planetPlayItem = shopItem;
					}
				}
				// The account check runs only when a prompt is shown and does not hold up the
				// purchase; its popup appears whenever the web reply arrives.
				if(planetPlayItem != null && areYouSureTab)
				{
					CheckPlanetPlayAccountLinked();
					var metric = new ShopExternalItemLinkPressed(planetPlayItem.ID);
					var brandItem = GARRAREX.Services.Shop.GetBrandItem(planetPlayItem.BrandID);
					metric.SetBrandItem(brandItem.Name);
					metric.Send();
				}
			}
			if (areYouSureTab)
			{
				// A single item uses the item purchase panel, which reports the player's choice to
				// OnConfirmCallback. Several items use a generic OK/Cancel popup whose keys switch
				// between buy and gift wording.
				if (currentItems.Count == 1)
				{
					GARRAREX.UI.Panels.PurchaseItemController.Start(currentItems[0], OnConfirmCallback, friendGift);
				}
				else
				{
					// lets do a pop up if we are trying to purchase multiple items
					string titleString = (friendGift == null) ? "PurchaseAll" : "GiftAll";
					string messageString = (friendGift == null) ? "AreYouSurePurchaseAll" : "AreYouSureGiftAll";
					PopupController.ShowMessage(PopupDataFactory.eButtonType.CancelOK, Localisation.GetText(titleString),
						messageString,
						delegate { OnConfirmCallback(true); }, delegate { OnConfirmCallback(false); });
				}
			}
			else
			{
				// With no prompt, the purchase starts immediately.
				OnConfirmCallback(true);
			}
		}
		else
		{
			// This rejection path leaves the stored attempt untouched, so a purchase already
			// running is unaffected.
			PlayFailed();

			if (callback != null)
			{
				callback(ePurchaseState.Error, currentItems);
			}
		}
	}

	/// <summary>
	/// Fires the check request and returns; OnCheckAccountCallback handles the reply.
	/// </summary>
	private static void CheckPlanetPlayAccountLinked()
	{
		var webRequest = WebServices.CheckPlanetPlayAccount();
		webRequest.OnFinished += OnCheckAccountCallback;
	}

	private static void LinkPlanetPlayAccount()
	{
		var webRequest = WebServices.LinkPlanetPlayAccount();
		webRequest.OnFinished += OnLinkAccountCallback;
	}

	/// <summary>
	/// Opens the returned link only when the reply is OK and carries a "url" entry; any other reply
	/// is only logged.
	/// </summary>
	static void OnLinkAccountCallback(IWebRequest request)
	{
		LogService.Log(
			ZString.Format("OnLinkAccountCallback: ResponseStatus:{0}", request.ResponseStatus));

		if (request.ResponseStatus == eResponseStatus.OK &&
		    request.ResponseData.GetValidEntry("url", out string link))
		{
			LogService.Log(ZString.Format("OnCheckAccountCallback: response data:{0}",
				link));
			Application.OpenURL(link);
		}
	}
	
	
	/// <summary>
	/// Shows the link prompt only when an OK reply reports status "failure" or "pending"; any other
	/// status, or a failed request, shows nothing.
	/// </summary>
	static void OnCheckAccountCallback(IWebRequest request)
	{
		LogService.Log(
			ZString.Format("OnCheckAccountCallback: ResponseStatus:{0}", request.ResponseStatus));

		if (request.ResponseStatus == eResponseStatus.OK &&
		    request.ResponseData.GetValidEntry("status", out string accountStatus, "empty"))
		{
			LogService.Log(ZString.Format("OnCheckAccountCallback: Account Status:{0}",
				accountStatus));
			if (accountStatus.Equals("failure") || accountStatus.Equals("pending"))
			{
				ShowPlanetPlayPopup();
			}
		}
	}
	
	/// <summary>
	/// Builds the link prompt. The confirm button starts LinkPlanetPlayAccount, and the decline
	/// button has no action, so it only closes the popup.
	/// </summary>
	private static void ShowPlanetPlayPopup()
	{
		var panelData = new PopupData
		{
			TopData = new PopupTopData_Picture()
			{
				ImageSourceType = PopupTopData_Picture.eImageSourceType.Url,
				Url = "local://Shop/planet_logo",
				ImageColor = ColorExtension.FromHexString("4B90E1"),
				ImageScale = 1.0f,
				ImageSize = new Vector2(512,64),
			},
			BodyData = new PopupBodyData_Message
			{
				Text = Localisation.GetText("PlanetPlay_Link_Account"),
			},
			BottomData = new PopupBottomData_ColoredButton
			{
				ButtonDataList = new List<PopupBottomData_ColoredButton.ColoredButtonData>
				{
					new PopupBottomData_ColoredButton.ColoredButtonData(Localisation.GetText("ConnectNow"),
						PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Confirm, LinkPlanetPlayAccount),
					new PopupBottomData_ColoredButton.ColoredButtonData(Localisation.GetText("Later"),
						PopupBottomData_ColoredButton.ColoredButtonData.eColorPreset.Decline, null),
				}
			},
			VisualStyle = PopupData.Style.eTheme.White,
			PreferedWidth = 900f,
			PreferedHeight = 640f,
		};
		PopupController.Show(panelData);
	}

	/// <summary>
	/// lSuccess true means the player confirmed. IsPurchasing is raised before PurchaseItem runs.
	/// Any result other than InProgress (an early Error, Cancelled or InsufficientFunds) is
	/// finished here at once, while InProgress leaves finishing to the request handlers. A refusal
	/// reports Cancelled without clearing the stored fields.
	/// </summary>
	void OnConfirmCallback(bool lSuccess)
	{
		if (lSuccess)
		{
			IsPurchasing = true;
			var state = PurchaseItem();
			if (state != ePurchaseState.InProgress)
			{
				FinishPurchase(state);
			}
		}
		else
		{
			m_Callback?.Invoke(ePurchaseState.Cancelled, m_CurrentItems);
		}
	}

	/// <summary>
	/// Common exit of every started purchase. Success and ErrorOwned share the bookkeeping:
	/// apartments are marked dirty, daily tasks are counted, and for the player's own purchases the
	/// recent purchases and daily bonus are updated; only true Success plays the sound and brand
	/// placements. Afterwards it pops the spinner, runs the callback, sends purchase hints and
	/// resets the fields and IsPurchasing.
	/// </summary>
	void FinishPurchase(ePurchaseState state)
	{
		switch (state)
		{
			case ePurchaseState.Success:
			case ePurchaseState.ErrorOwned:
			{
				GARRAREX.Services.User.Apartments.SetDirty();
				if (state == ePurchaseState.Success)
				{
					PlaySuccess();

					for (int i = 0; i < m_CurrentItems.Count; i++)
					{
						var brandItem = GARRAREX.Services.Shop.GetBrandItem(m_CurrentItems[i].BrandID);
						if (brandItem != null)
						{
							GARRAREX.Services.Main.OnDemandManager.ShowPlacement(
								ZString.Format("purchase_{0}", brandItem.Name), false);
						}
					}
				}


				// Buying for oneself counts towards "buy_item" and gifting towards "send_gift", by
				// number of items; for example, three items bought add 3.
				if (m_FriendGift == null)
				{
					ValidateDailyBonus();

					RecentPurchases.AddItems(m_CurrentItems);
					TaskManager.UpdateDailyTasks("buy_item", m_CurrentItems.Count);
				}
				else
				{
					TaskManager.UpdateDailyTasks("send_gift", m_CurrentItems.Count);
				}

				// ErrorOwned is reported to the callback as Success, after the same bookkeeping.
				state = ePurchaseState.Success;
				break;
			}
			// InsufficientFunds and Cancelled match no case and make no sound; the check that
			// produced them has already shown its message or state.
			case ePurchaseState.Error:
				PlayFailed();
				break;
		}

		// Passes this game object, matching the PushSpinner call in PurchaseItem.
		GARRAREX.Services.UIManager.PopSpinner(gameObject);

		if (m_Callback != null)
		{
			// Cleared before the call, so the callback runs only once; an exception from it is
			// logged and does not stop the cleanup below.
			var tempCallback = m_Callback;
			m_Callback = null;

			try
			{
				tempCallback(state, m_CurrentItems);
			}
			catch(Exception e)
			{
				LogService.LogError(ZString.Format("PurchaseManager : FinishPurchase - error in callback : {0}", e.Message));
			}
		}
        
		// Hints are sent for every finished attempt, whatever its state, using the item list
		// before it is cleared.
		NotifyPurchaseHints(m_CurrentItems);
        
		m_CurrentItems = null;
		m_FriendGift = null;
		m_ConvertSignature = null;
		IsPurchasing = false;
	}

	/// <summary>
	/// Reloads the daily bonus when any bought item is one the bonus data lists as available; the
	/// first match triggers a single reload and stops the loop.
	/// </summary>
	void ValidateDailyBonus()
	{
		// check if daily bonus item has been affected
		if (GARRAREX.Services.Main.BonusData == null || m_CurrentItems == null || m_CurrentItems.Count == 0)
			return;

		for (int j = 0; j < m_CurrentItems.Count; j++)
		{
			if (GARRAREX.Services.Main.BonusData.ItemAvailable(m_CurrentItems[j].ID))
			{
				GARRAREX.Services.Main.LoadDailyBonus();
				return;
			}
		}
	}

	/// <summary>
	/// Totals the cost per currency and checks each balance in turn: crowns, then coins, then gems.
	/// The first shortfall shows its message and returns false. Items with an unrecognised cost
	/// type are removed from m_CurrentItems, which is also the caller's list.
	/// </summary>
	bool HasSufficientFunds()
	{
		int costCrowns = 0;
		int costCoins = 0;
		int costGems = 0;

		// Walks backwards so RemoveAt keeps the unvisited indices valid: for [a, b, c] with b
		// removed, c at index 2 has already been visited.
		for (int i = m_CurrentItems.Count - 1; i > -1; --i)
		{
			ShopItem shopItem = m_CurrentItems[i];

			switch (shopItem.CostType)
			{
				case ShopItem.Types.eCostType.Crowns:
					costCrowns += shopItem.SaleCost;
					break;
				case ShopItem.Types.eCostType.Coins:
				{
					// When TryApplySubscriptionDiscount succeeds for a purchase that is not a
					// gift, its out value replaces SaleCost in the coin total.
					int costCalculatedFromDiscount;
					// Gifting doesn't have discounts currently.
					if (m_FriendGift != null || !shopItem.TryApplySubscriptionDiscount(out costCalculatedFromDiscount))
					{
						costCoins += shopItem.SaleCost;
					}
					else
					{
						costCoins += costCalculatedFromDiscount;	
					}
					break;
				}
				case ShopItem.Types.eCostType.Gems:
					costGems += shopItem.SaleCost;
					break;
				// Free items add nothing to any total.
				case ShopItem.Types.eCostType.Free:
					// continue
					break;
				default:
					m_CurrentItems.RemoveAt(i);
					break;
			}
		}

		if (!InsufficientFunds.CheckBalance(costCrowns, ShopItem.Types.eCostType.Crowns))
		{
			InsufficientFunds.Show(costCrowns, ShopItem.Types.eCostType.Crowns);
			return false;
		}

		// The coin check may start a currency conversion instead of showing the shortfall message.
		if (!CheckCoinConversion(costCoins))
		{
			return false;
		}
		if (!InsufficientFunds.CheckBalance(costGems, ShopItem.Types.eCostType.Gems))
		{
			InsufficientFunds.Show(costGems, ShopItem.Types.eCostType.Gems);
			return false;
		}

		return true;
	}

	bool HasSubscriptionItem()
	{
		return m_CurrentItems.Any(item => item.Subscription);
	}

	/// <summary>
	/// Returns true when the coin balance covers costValue. Otherwise, for a single item with an
	/// empty signature while the player holds crowns, it starts the currency-convert state with the
	/// current item, cost, friend, callback and metric data; in every other case it shows the coin
	/// shortfall. Both branches return false, so the current attempt finishes as InsufficientFunds.
	/// </summary>
	bool CheckCoinConversion(int costValue)
	{
		if (InsufficientFunds.CheckBalance(costValue))
		{
			return true;
		}
		else
		{
			if (m_CurrentItems.Count == 1 && m_CurrentItems[0].Signature.IsNullOrWhiteSpace() &&
			    GARRAREX.Services.User.Currency.Crowns > 0)
			{
				new State_CurrencyConvert.ConvertData(m_CurrentItems[0],
						costValue,
						m_FriendGift,
						m_Callback, m_MetricData)
					.ProcessData()
					.Forget();
			}
			else
			{
				InsufficientFunds.Show(costValue, ShopItem.Types.eCostType.Coins);
			}

			return false;
		}
	}

	/// <summary>
	/// Checks run in order: empty list, subscription gate, balance, then the network call. The
	/// spinner is pushed only after the first three checks pass. Returns InProgress when a request
	/// is on its way, otherwise the state to finish with.
	/// </summary>
	ePurchaseState PurchaseItem()
	{
		if (m_CurrentItems == null || m_CurrentItems.Count == 0)
		{
			return ePurchaseState.Error;
		}

		// A player who is not subscribed and buys a subscription item is sent to the subscription
		// state, and the attempt ends as Cancelled.
		if (GARRAREX.Services.User.IsSubscribed == false && HasSubscriptionItem())
		{
			GARRAREX.Services.GameStateManager.Push<State_Subscription>(new State_Subscription.AttachSubscriptionData(
				State_Subscription.eEntryLocation.PurchaseManager), PushState.Add);
			return ePurchaseState.Cancelled;
		}

		// With a conversion signature set, the local balance check is skipped and the server
		// receives the signature instead.
		if (m_ConvertSignature.IsNullOrWhiteSpace() && !HasSufficientFunds())
		{
			return ePurchaseState.InsufficientFunds;
		}

		GARRAREX.Services.UIManager.PushSpinner(gameObject);

		// One item becomes one request finished by its handler. Several items go to
		// PurchaseMultipleCoroutine, which sends them without metric data or signatures.
		if (m_CurrentItems.Count == 1)
		{
			if (m_CurrentItems[0] == null)
			{
				return ePurchaseState.Error;
			}

			// A non-null friend ID makes this a gift; the item signature, exported metrics and
			// conversion signature go with the request.
			var request = WebServices.PurchaseItem(m_CurrentItems[0], m_FriendGift?.SouqaID,
				m_CurrentItems[0].Signature, m_MetricData.Export(), m_ConvertSignature);
			if (m_FriendGift != null)
			{
				// The handlers read m_CurrentItems[0] when the request finishes, not now; true
				// tells them to finish the purchase themselves.
				request.OnFinished += (obj) => GiftSentCallback(obj, m_CurrentItems[0], true);
			}
			else
			{
				request.OnFinished += (obj) => ShopItemPurchasedCallback(obj, m_CurrentItems[0], true);
			}
		}
		else
		{
			// purchase multiple items doesn't support Coin Conversion purchases yet
			StartCoroutine(PurchaseMultipleCoroutine(m_CurrentItems, m_FriendGift?.SouqaID));
		}

		return ePurchaseState.InProgress;
	}

	/// <summary>
	/// Sends one request per item at once and counts completions from OnFinished, polling once per
	/// frame until all have reported. Each result then goes to the gift or purchase handler with
	/// finishing turned off, and the combined outcome decides the single FinishPurchase: Error if
	/// any request failed for a reason other than "owned", otherwise Success. For example, three
	/// requests with one "owned" rejection still finish as Success.
	/// </summary>
	IEnumerator PurchaseMultipleCoroutine(List<ShopItem> itemsToPurchase, string friendIDToGift, Dictionary<string, object> extraData = null)
	{
		LogService.Log("Attempting to purchase multiple items.", Color.magenta);
		IWebRequest[] requests = new IWebRequest[itemsToPurchase.Count];

		int completedRequests = 0;
		for (int i = 0; i < requests.Length; ++i)
		{
			if (itemsToPurchase[i] != null)
			{
				requests[i] = WebServices.PurchaseItem(itemsToPurchase[i], friendIDToGift, null, extraData);
				requests[i].OnFinished += (obj) => ++completedRequests;
			}
		}
		
		while (completedRequests < requests.Length)
		{
			yield return null;
		}

		// Gifting is inferred from a non-empty friend ID, matching how PurchaseItem passes
		// m_FriendGift?.SouqaID.
		bool isGifting = string.IsNullOrEmpty(friendIDToGift) == false;
		for (int i = 0; i < requests.Length; ++i)
		{
			var request = requests[i];
			var shopItem = itemsToPurchase[i];

			if (isGifting)
			{
				GiftSentCallback(request, shopItem, false);
			}
			else
			{
				ShopItemPurchasedCallback(request, shopItem, false);
			}
		}

		ePurchaseState state = ePurchaseState.Success;
		foreach (var request in requests)
		{
			if (request.ResponseStatus != eResponseStatus.OK && request.ExtractFirstResponseError() != "owned")
			{
				state = ePurchaseState.Error;
			}
		}

		FinishPurchase(state);
	}

	/// <summary>
	/// Runs the handler as a coroutine because the success path waits on flash-sale data and on
	/// shop inventory calls.
	/// </summary>
	void ShopItemPurchasedCallback(IWebRequest lRequest, ShopItem itemPurchased, bool finishPurchase)
	{
		StartCoroutine(ShopItemPurchasedCallbackCoroutine(lRequest, itemPurchased, finishPurchase));
	}

	/// <summary>
	/// On success it records metrics, may show an ad placement or the lightning sale, updates XP
	/// and adds each returned item to the shop inventory. On failure it maps the status code to a
	/// popup. With finishPurchase false, as in the multi-item coroutine, it shows no placement or
	/// popup and leaves FinishPurchase to the caller.
	/// </summary>
	IEnumerator ShopItemPurchasedCallbackCoroutine(IWebRequest lRequest, ShopItem itemPurchased, bool finishPurchase)
	{
		if (lRequest.ResponseStatus == eResponseStatus.OK)
		{
			GARRAREX.Services.GARRAREXMetrics.IncrementAppMetric(UAMetricTypes.Coins, itemPurchased.SaleCost);

			if (finishPurchase && !itemPurchased.IsFree)
			{
				// Placements appear only for purchases started from the Shop or ShopApartment
				// scope, and the item's currency chooses which one.
				if (m_MetricData.m_Scope == eScope.Shop || m_MetricData.m_Scope == eScope.ShopApartment)
				{
					switch (itemPurchased.CostType)
					{
						case ShopItem.Types.eCostType.Crowns:
							GARRAREX.Services.Main.OnDemandManager.ShowPlacement(OnDemandManager.ePlacement.PurchaseCrownItem, false);
							break;
						case ShopItem.Types.eCostType.Coins:
							GARRAREX.Services.Main.OnDemandManager.ShowPlacement(OnDemandManager.ePlacement.PurchaseCoinItem, false);
							break;
						case ShopItem.Types.eCostType.Gems:
							GARRAREX.Services.Main.OnDemandManager.ShowPlacement(OnDemandManager.ePlacement.PurchaseGemItem, false);
							break;
					}
				}
			}

			// The lightning sale needs a "recommendations" entry and no flash-sale lock, and opens
			// only if the loaded data yields a list.
			if (lRequest.ResponseData.HasValidKey("recommendations") && !FlashSaleLock.IsLocked)
			{
				FlashSaleData data = new FlashSaleData();
				yield return data.InitialiseAsync(lRequest.ResponseData, itemPurchased.ID);

				if (data.HasList)
				{
					GARRAREX.Services.GameStateManager.Push<State_LightningSale>(data);
				}
			}

			if (itemPurchased.IsNativeEComProduct())
			{
				GARRAREX.Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent("nativeecom_digital_purchase");
			}

			if (itemPurchased.OnSale)
			{
				SalesData.RefreshSaleBanners = true;
			}

            
			// Update XP
			bool processXp = ProcessXp(lRequest);
            
			// Update UserStats
			string[] itemIds;

			// Only IDs the server lists that match an item of the current attempt are processed.
			// Each is added to the shop inventory when not already present, then counted in stats.
			if (lRequest.ResponseData.GetValidEntry("items", out itemIds))
			{
				for (int i = itemIds.Length - 1; i > -1; i--)
				{
					string itemID = itemIds[i];

					// could have been a gift?
					ShopItem shopItem = m_CurrentItems.Find(x => x.ID == itemID);
					if (shopItem != null)
					{
						var containsFuture = GARRAREX.Services.Shop.ContainsAsync(shopItem);
						yield return containsFuture;
						if (!containsFuture.Get())
						{
							yield return GARRAREX.Services.Shop.AddAsync(shopItem);
						}

						PurchaseUpdateMetrics(shopItem);
						// processXp is true only when the server reply left the player's XP
						// unchanged; only then is XP awarded locally for each item.
						if (processXp)
						{
							PurchaseProcessXp(shopItem);
						}
					}
				}
			}
			else
			{
				LogService.LogError(ZString.Format("PurchaseManager : lRequest.ResponseData : Missing 'items' key : {0}", lRequest.ResponseData?.Count ?? 0));
			}
            
			if (finishPurchase)
			{
				FinishPurchase(ePurchaseState.Success);
			}
		}
		else
		{
			var localisationKeyHeader = string.Empty;
			var localisationKeyMessage = string.Empty;

			var state = ePurchaseState.Error;
			string serviceMessageError = lRequest.LogResponseError();

			// Popups are shown only for single-item purchases.
			if (finishPurchase)
			{
				switch (lRequest.StatusCode)
				{
					// A 402 refreshes the balance from the reply before reporting.
					case 402:
						localisationKeyHeader = "PurchaseError";
						localisationKeyMessage = "ShopBalanceError";
						GARRAREX.Services.User.UpdateBalance(lRequest.ResponseData);
						break;
					// A 409 becomes ErrorOwned and marks the item owned in the local inventory, so
					// FinishPurchase then reports it as Success.
					case 409:
						localisationKeyHeader = "Owned";
						localisationKeyMessage = "ShopGiftOwned";

						state = ePurchaseState.ErrorOwned;
						GARRAREX.Services.User.UpdateInventoryItems(new Dictionary<string, object>
						{ { "items", new[] { itemPurchased.ID } } });
						break;
					// A 403 with "purchasing not allowed" gets its own message; any other 403 is
					// shown as a level requirement, with the item's level filled into <LEVEL_ME>.
					case 403:
						if (serviceMessageError == "purchasing not allowed")
						{
							localisationKeyHeader = "PurchaseError";
							localisationKeyMessage = "PurchaseError_NoPurchase";
						}
						else
						{
							Localisation.AddReplacement("<LEVEL_ME>", (itemPurchased != null) ? itemPurchased.Level.ToString() : "");
							localisationKeyHeader = "ErrorLevelPurchaseHeader";
							localisationKeyMessage = "ErrorLevelPurchaseMessage";
						}
						break;
					case 412:
						localisationKeyHeader = "PurchaseError";
						localisationKeyMessage = "ShopPurchaseError";
						break;
					default:
						localisationKeyHeader = "PurchaseError";
						localisationKeyMessage = "ShopPurchaseError";
						break;
				}

				PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, Localisation.GetText(localisationKeyHeader),
				$"{Localisation.GetText(localisationKeyMessage)} ({lRequest.StatusCode})");
			}

			if (finishPurchase)
			{
				FinishPurchase(state);
			}
		}
	}

	/// <summary>
	/// Gift counterpart of the purchase handler: it records metrics and XP but adds nothing to the
	/// player's inventory. Unlike the purchase handler, it shows the error popup even when
	/// finishPayment is false, so a multi-item gift can show one popup per failed item.
	/// </summary>
	void GiftSentCallback(IWebRequest lRequest, ShopItem itemBeingGifted, bool finishPayment)
	{
		if (lRequest.ResponseStatus == eResponseStatus.OK)
		{
			if (itemBeingGifted != null)
			{
				GARRAREX.Services.GARRAREXMetrics.IncrementAppMetric(UAMetricTypes.Coins, itemBeingGifted.SaleCost);

				GiftingUpdateMetrics(itemBeingGifted);
				if (ProcessXp(lRequest))
				{
					GiftingProcessXp(itemBeingGifted);
				}

				if (itemBeingGifted.IsNativeEComProduct())
				{
					GARRAREX.Services.GARRAREXMetrics.GetAllPlatforms().SendAppEvent("nativeecom_digital_purchase");
				}

				if (finishPayment)
				{
					FinishPurchase(ePurchaseState.Success);
				}
			}
		}
		else
		{
			string serviceMessageError = lRequest.LogResponseError();

			var localisationKeyHeader = string.Empty;
			var localisationKeyMessage = string.Empty;

			// A localisation key sent in this response header overrides the status-code mapping;
			// it is used as the message under the generic error header.
			if (lRequest.ResponseHeaders.TryGetValue("x-norravik-error-localisation", out var errorHeaders))
			{
				localisationKeyHeader = "PurchaseError";
				localisationKeyMessage = errorHeaders[0];
			}
			else
			{
				switch (lRequest.StatusCode)
				{
					case 402:
						localisationKeyHeader = "PurchaseError";
						localisationKeyMessage = "ShopBalanceError";
						GARRAREX.Services.User.UpdateBalance(lRequest.ResponseData);
						break;
					case 409:
						localisationKeyHeader = "Owned";
						localisationKeyMessage = "ShopGiftOwned";
						break;
					case 403:
						// Under 403, the server message picks the text. Gift and purchase bans
						// share one message, the gifting-level case reads the level from the
						// GiftingRequirements configuration, and any other message is shown as the
						// item's level requirement.
						switch (serviceMessageError)
						{
							case "gifting not allowed":
							case "purchasing not allowed":
								localisationKeyHeader = "PurchaseError";
								localisationKeyMessage = "PurchaseError_NoGifting";
								break;
							case "user has not reached level required for gifting":
								localisationKeyHeader = "PurchaseError";
								GARRAREX.Services.Configuration.GetValue("GiftingRequirements",
									out GiftingRequirements giftingRequirements);
								// Without that configuration, the generic purchase error is used.
								if (giftingRequirements != null)
								{
									Localisation.AddReplacement("<LEVEL>", giftingRequirements.level.ToString());
									localisationKeyMessage = "PurchaseError_GiftingNotReachedLevel";
								}
								else
								{
									localisationKeyMessage = "ShopPurchaseError";
								}
								break;
							default:
								Localisation.AddReplacement("<LEVEL_GUEST>",
									(itemBeingGifted != null) ? itemBeingGifted.Level.ToString() : "");
								localisationKeyHeader = "GiftErrorLevelHeader";
								localisationKeyMessage = "GiftErrorLevelMessage";
								break;
						}
						break;
					default:
						localisationKeyHeader = "PurchaseError";
						localisationKeyMessage = "ShopPurchaseError";
						break;
				}
			}

			PopupController.ShowMessage(PopupDataFactory.eButtonType.Continue, Localisation.GetText(localisationKeyHeader),
			$"{Localisation.GetText(localisationKeyMessage)}");


			if (finishPayment)
			{
				FinishPurchase(ePurchaseState.Error);
			}
		}
	}

	/// <summary>
	/// Applies the "xp" entry of the reply and tells the caller whether to award XP locally. It
	/// returns true when there is no reply data or no "xp" entry. Otherwise it returns true only
	/// when handling the entry left CurrentXP unchanged: 100 before and 150 after returns false.
	/// </summary>
	static bool ProcessXp(IWebRequest request)
	{
		if (request?.ResponseData == null || request.ResponseData.Count == 0)
			return true;

		if (!request.ResponseData.GetValidEntry("xp", out Dictionary<string, object> xpDict))
			return true;

		int previousXp = GARRAREX.Services.XPManager.CurrentXP;
		GARRAREX.Services.XPManager.HandleXPResponse(xpDict);
		return previousXp == GARRAREX.Services.XPManager.CurrentXP;
	}

	/// <summary>
	/// Records spending for paid items, using the sale price when the item is on sale and the list
	/// cost otherwise. Coin and crown furniture also increases the furniture purchase count and
	/// adds to the set of furniture categories bought. The cost goes to the user-stats argument for
	/// its currency.
	/// </summary>
	static void PurchaseUpdateMetrics(ShopItem shopItem)
	{
		if (shopItem.CostType != ShopItem.Types.eCostType.Free)
		{
			int costValue = shopItem.OnSale ? shopItem.SalePrice : shopItem.Cost;

			string itemType = shopItem.TypeAsString;
			// An item of type "Avakin" in the "animation" category is counted under "animation"
			// rather than its type.
			if (itemType.Equals("Avakin") && shopItem.CategoryAsString.Equals("animation"))
			{
				itemType = shopItem.CategoryAsString;
			}

			if (itemType.Equals("furniture"))
			{
				if (shopItem.CostType == ShopItem.Types.eCostType.Coins ||
				    shopItem.CostType == ShopItem.Types.eCostType.Crowns)
				{
					GARRAREX.Services.Stats.Increase(Stats.eKeys.FurniturePurchases.ToString(), 1);
					GARRAREX.Services.Stats.AddToSet(Stats.eKeys.DiffCatFurniturePurchases.ToString(),
						shopItem.CategoryAsString);
				}
			}

			switch (shopItem.CostType)
			{
				case ShopItem.Types.eCostType.Coins:
					GARRAREX.Services.UserStats.UpdateItemPurchased(costValue, 0, 0);
					break;
				case ShopItem.Types.eCostType.Gems:
					GARRAREX.Services.UserStats.UpdateItemPurchased(0, costValue, 0);
					break;
				case ShopItem.Types.eCostType.Crowns:
					GARRAREX.Services.UserStats.UpdateItemPurchased(0, 0, costValue);
					break;
			}
			UpdateUserCollectionStats(shopItem);
		}
	}

	/// <summary>
	/// Marks the player's collection dirty for apartment or Petkins category items, and for
	/// Avakin-type items in the female or male category; other items leave it unchanged.
	/// </summary>
	static void UpdateUserCollectionStats(ShopItem shopItem)
	{
		if (GARRAREX.Services.User.Collection == null)
		{
			return;
		}

		if (shopItem.Category == ShopItemIndex.ApartmentCategory.Index())
		{
			GARRAREX.Services.User.Collection.SetDirty();
			return;
		}
		if (shopItem.Category == ShopItemIndex.PetkinsCategory.Index())
		{
			GARRAREX.Services.User.Collection.SetDirty();
			return;
		}
		if (shopItem.Type == ShopItemIndex.AvakinType.Index())
		{
			if (shopItem.Category == ShopItemIndex.FemaleCategory.Index()|| shopItem.Category == ShopItemIndex.MaleCategory.Index())
            {
				GARRAREX.Services.User.Collection.SetDirty();
			}
		}
	}	
	
	/// <summary>
	/// Picks one XP reward tier by currency and price, using the sale price when on sale. The
	/// bounds mix &lt; and &lt;=: coins 200 land in c2, 400 and 600 in c3, 601 in c4; gems 50 in
	/// g2; crowns 20 in cwn3. Free items get no XP.
	/// </summary>
	static void PurchaseProcessXp(ShopItem shopItem)
	{
		int costValue = shopItem.OnSale ? shopItem.SalePrice : shopItem.Cost;

		switch (shopItem.CostType)
		{
			case ShopItem.Types.eCostType.Coins:
				if (costValue < 200)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_c1);
				}
				else if (costValue < 400)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_c2);
				}
				else if (costValue <= 600)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_c3);
				}
				else if (costValue <= 1500)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_c4);
				}
				else if (costValue <= 2500)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_c5);
				}
				else if (costValue <= 5000)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_c6);
				}
				else
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_c7);
				}
				break;
			case ShopItem.Types.eCostType.Gems:
				if (costValue < 50)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_g1);
				}
				else if (costValue <= 100)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_g2);
				}
				else if (costValue <= 200)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_g3);
				}
				else
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_g4);
				}
				break;
			case ShopItem.Types.eCostType.Crowns:
				if (costValue < 10)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_cwn1);
				}
				else if (costValue < 20)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_cwn2);
				}
				else if (costValue <= 30)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_cwn3);
				}
				else if (costValue <= 75)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_cwn4);
				}
				else if (costValue <= 125)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_cwn5);
				}
				else if (costValue <= 250)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_cwn6);
				}
				else
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_buy_cwn7);
				}
				break;
		}
	}

	/// <summary>
	/// For paid items only, counts gifted furniture, except items in the "Petkins" category.
	/// </summary>
	static void GiftingUpdateMetrics(ShopItem shopItem)
	{
		if (shopItem.CostType != ShopItem.Types.eCostType.Free)
		{
			string itemType = shopItem.TypeAsString;
			if (itemType.Equals("Avakin") && shopItem.CategoryAsString.Equals("animation"))
			{
				itemType = shopItem.CategoryAsString;
			}
			
			if (itemType.Equals("furniture") && shopItem.CategoryAsString != "Petkins")
			{
				GARRAREX.Services.Stats.Increase(Stats.eKeys.FurnitureGiftings.ToString(), 1);

			}
		}
	}

	/// <summary>
	/// Uses the same price tiers as PurchaseProcessXp but with fewer top bands: coins above 2500
	/// give c6, gems above 100 give g3, and crowns above 125 give cwn6. Free items get nothing.
	/// </summary>
	static void GiftingProcessXp(ShopItem shopItem)
	{
		if (shopItem.CostType == ShopItem.Types.eCostType.Free)
			return;

		int costValue = shopItem.OnSale ? shopItem.SalePrice : shopItem.Cost;

		switch (shopItem.CostType)
		{
			case ShopItem.Types.eCostType.Coins:
				if (costValue < 200)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_c1);
				}
				else if (costValue < 400)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_c2);
				}
				else if (costValue <= 600)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_c3);
				}
				else if (costValue <= 1500)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_c4);
				}
				else if (costValue <= 2500)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_c5);
				}
				else
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_c6);
				}
				break;
			case ShopItem.Types.eCostType.Gems:
				if (costValue < 50)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_g1);
				}
				else if (costValue <= 100)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_g2);
				}
				else
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_g3);
				}
				break;
			case ShopItem.Types.eCostType.Crowns:
				if (costValue < 10)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_cwn1);
				}
				else if (costValue < 20)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_cwn2);
				}
				else if (costValue <= 30)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_cwn3);
				}
				else if (costValue <= 75)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_cwn4);
				}
				else if (costValue <= 125)
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_cwn5);
				}
				else
				{
					GARRAREX.Services.XPManager.AddXP(XPManager.eXPcat.avakinlife_xp_reward_gift_cwn6);
				}
				break;
		}
	}

	/// <summary>
	/// For each hint, collects the purchased item IDs it waits for, or all of them when its list is
	/// null, and queues a "nop" life action carrying the hint's reference and those IDs. For hints
	/// {"a": null, "b": ["x"]} and items x and y, "a" receives [x, y] and "b" receives [x]. Hints
	/// stay registered after notification.
	/// </summary>
	private void NotifyPurchaseHints(List<ShopItem> items)
	{
		foreach (var pair in m_PurchaseHints)
		{
			var purchasedItems = new List<string>(items.Count);
			foreach (var item in items)
			{
				if (pair.Value == null || pair.Value.Contains(item.ID))
				{
					// Send content ID rather than user ID
					purchasedItems.Add(item.ID);
				}
			}

			if (purchasedItems.Count > 0)
			{
				GARRAREX.Services.LifeClient.LiveAvatar.QueueAction(false, new LifeAction
					{
						m_Action = "nop",
						m_Ref = pair.Key,
						m_Params = new Dictionary<string, object>
						{
							{"purchased_items", purchasedItems}
						}
					});
			}
		}
	}

	/// <summary>
	/// The first call for a reference stores the given list itself, so later calls append to that
	/// same list; a null list means any item. Once a reference maps to null, later lists are
	/// ignored, and duplicate IDs are kept.
	/// </summary>
	public void AddPurchaseHint(string actionRef, List<string> itemIDs)
	{
		if (!m_PurchaseHints.ContainsKey(actionRef))
		{
			m_PurchaseHints.Add(actionRef, itemIDs);
		}
		else if (itemIDs != null)
		{
			m_PurchaseHints[actionRef]?.AddRange(itemIDs);
		}
	}

	public void RemovePurchaseHint(string actionRef)
	{
		m_PurchaseHints.Remove(actionRef);
	}


	/// <summary>
	/// Removing a reference that is not registered does nothing.
	/// </summary>
	public void RemovePurchaseHints(List<string> actionRefs)
	{
		for (int i = 0; i < actionRefs.Count; i++)
		{
			m_PurchaseHints.Remove(actionRefs[i]);
		}
	}
}
