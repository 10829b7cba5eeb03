using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using EnhancedUI.EnhancedScroller;
using Brivator;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Components;
using UnityEngine;
using UnityEngine.UI;
using Cysharp.Text;

using static GARRAREX.LogService;
using static GARRAREX.Wallet;

using Object = UnityEngine.Object;

/// <summary>
/// Inbox panel for a subscription message. Rewards are added as currencies, then items, then the XP
/// boost, and cells show them in that order.
/// </summary>
public class SubscriptionMessagePanel : MessageBasePanel {
	[Header("Message Components")] 
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtContent;
	[SerializeField] private LayoutElement m_TxtLayoutElement;
	
	[Header("Reward Components")]
	[SerializeField] private GARRAREXEnhancedScroller m_Scroller;

	private const float MaxRewardTextHeight = 350f;

	private readonly List<Data_IAPReward> m_Rewards = new List<Data_IAPReward>();
	private SubscriptionMessage m_subscriptionMessage;

	private RectTransform m_containerRect;
	private RectTransform m_elementRect;
	
	#region Interface

	public override void Initialise(MessageCellBaseData data, List<MessageCellBaseData> multi) {
		base.Initialise(data, multi);

		if (m_Data != null) {
			SetupTopBar();
			SetRewardItemRectTransforms();
			m_TxtContent.text = Regex.Unescape(m_Data.Message.SenderMessage);
			// Initialise can run more than once on the same panel, so the list is emptied first;
			// otherwise rewards from the previous message would stay.
			m_Rewards.Clear();

			// The cast throws if the message payload is not a SubscriptionMessage.
			m_subscriptionMessage = (SubscriptionMessage)m_Data.Message.Object;
			SetRewardValues();
			SetItemRewards();
			TryAddBoosterRewardData();
			// This must come after every reward is added, because the text sizing depends on
			// whether any rewards exist.
			CalculateTextVerticalSize();

			bool hasRewards = m_Rewards.Count > 0;
			
			//Reset inset on rect
			m_containerRect.offsetMin = Vector2.zero;

			// The reload runs before CalculateRewardSize, which reads the container width produced
			// by the new cells.
			RefreshScroll();
			m_Scroller.gameObject.SetActive(hasRewards);
			
			if (hasRewards) {
				CalculateRewardSize();
			}
		}
	}

	private void TryAddBoosterRewardData() {
		if (m_subscriptionMessage.XpBoostEnabled) {
			m_Rewards.Add(new Data_IAPXPBoostReward(m_subscriptionMessage.XpBoostFactor));
		}
	}
	
	/// <summary>
	/// Only the item ids are used. Order follows the dictionary's enumeration.
	/// </summary>
	private void SetItemRewards() {
		var itemIds = m_subscriptionMessage.ItemsIDToNames.Keys.ToArray();

		for (int i = 0; i < itemIds.Length; i++) {
			AddItemReward(itemIds[i]);
		}
	}

	/// <summary>
	/// With rewards, the text height is capped at 350 so the scroller keeps room below it. Without
	/// rewards, the text takes all flexible space. A value of -1 switches that LayoutElement
	/// setting off.
	/// </summary>
	private void CalculateTextVerticalSize() {
		if (m_Rewards.Count > 0) {
			var preferredTextHeight = m_TxtContent.GetPreferredHeight(m_TxtContent.rectTransform.rect.size, m_TxtContent.text);
			preferredTextHeight = Mathf.Min(preferredTextHeight, MaxRewardTextHeight);

			m_TxtLayoutElement.flexibleHeight = -1;
			m_TxtLayoutElement.preferredHeight = preferredTextHeight;
		}
		else {
			m_TxtLayoutElement.preferredHeight = -1;
			m_TxtLayoutElement.flexibleHeight = 1;
		}
	}

	private void SetRewardItemRectTransforms() {
		//Container rect = the parent object that contains all of our rewards elements.
		if (m_containerRect == null) {
			m_containerRect = m_Scroller.EnhancedScrollerComponent.GetComponent<RectTransform>();
		}

		//Element rect = the parent object of the viewing window, that holds the 'EnhancedScrollerCellView' script.
		if (m_elementRect == null) {
			m_elementRect = m_Scroller.EnhancedScrollerComponent.ContainerRect;
		}
	}
	
	/// <summary>
	/// Example: container 600 wide and view 400 wide gives insetX = 100, so the left edge moves in
	/// by 100.
	/// </summary>
	private void CalculateRewardSize() {
		if (m_containerRect == null || m_elementRect == null) {
			return;
		}
		
		//Required size not larger than our available space, don't do anything.
		if (m_containerRect.rect.width <= m_elementRect.rect.width) {
			return;
		}
		
		//Can't expand beyond the available space, so use 'Inset' on the transforms to indent both sides of the scroller.
		//The inset will then force the content to match the scroller (view area) size.
		float insetX = (m_containerRect.rect.width - m_elementRect.rect.width) * 0.5f;
		//Change only the left property not right, because changing the right property will always include a scroll offset (even if we're at the far left, hence it not working).
		m_containerRect.offsetMin = new Vector2(insetX, 0);
	}

	/// <summary>
	/// A null map adds nothing. Zero amounts and unknown currency keys are dropped by
	/// CreateRewardData.
	/// </summary>
	private void SetRewardValues() {
		if (m_subscriptionMessage.MonetaryValues == null) {
			return;
		}
		
		foreach (var item in m_subscriptionMessage.MonetaryValues.Keys) {
			var rewardData = CreateRewardData(item, m_subscriptionMessage.MonetaryValues[item]);
			if (rewardData != null) {
				m_Rewards.Add(rewardData);
			}
		}
	}

	private void RefreshScroll() {
		m_Scroller.CellHandling = OnCellHandling;
		var iEnhancedScrollerCellInformationList = GARRAREXAbstractScrollData.CastToInterface(m_Rewards);
		m_Scroller.ScrollData<GARRAREXSingleScrollData>().AddCellInformation(iEnhancedScrollerCellInformationList);
		m_Scroller.Reload(m_Rewards.Count);
	}
	
	/// <summary>
	/// Items the shop cannot resolve are skipped without a log.
	/// </summary>
	private void AddItemReward(string itemId) {
		ShopItem item = Services.Shop.GetItemSync(itemId);
		if (item != null) {
			Data_IAPReward rewardData = new Data_IAPItemReward(item);
			m_Rewards.Add(rewardData);
		}
	}

	private static Data_IAPCurrencyReward CreateRewardData(string currencyKey, int value) {
		if (value == 0) {
			return null;
		}
		CurrencyDefinition definition = GetDefinition(currencyKey);

		if (definition != null) {
			Data_IAPCurrencyReward result = new Data_IAPCurrencyReward(definition, value) { SubText = definition.Localisation };
			return result;
		}
		LogError(ZString.Format("Unable to find currency definition for {0}", currencyKey));
		return null;
	}
	
	#endregion
	
	/// <summary>
	/// Every cell view in this scroller must be an OnDemand_IAPReward, or the cast throws.
	/// </summary>
	private void OnCellHandling(EnhancedScrollerCellView cell, int index) {
		var cav = (OnDemand_IAPReward)cell;
		cav.Initialise(m_Rewards[index]);
	}
}
