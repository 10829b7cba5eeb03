/*
 * Shows a confirmation dialog for buying, leaving with, or subscribing for a shop item. Initialise
 * stores the item, places the panel at the centre or the bottom-left, and calls ChangeState.
 * ChangeState sets the texts and cost display and chooses which owner callback receives the
 * answer. Both the accept/decline buttons and the device back action (which sends false) go
 * through that chosen callback while the panel is enabled.
 */
using System;
using Cysharp.Text;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using TMPro;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	public class Panel_ItemPickerPurchase : Panel
	{
		public enum Pos
		{
			Center,
			BottomLeft
		}
		
		/// <summary>
		/// The last two members are aliases that share the values of Confirm and Leaving, so
		/// switching on either name reaches the same case.
		/// </summary>
		public enum State
		{
			None,
			Confirm,
			Leaving,
			VIP,
			// The names the marketplace also uses.
			Purchase = Confirm,
			PurchaseWarning = Leaving
		}
		
		[SerializeField] protected RectTransform m_ConfirmPanel = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtInfo = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtAccept = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtDecline = null;
		[SerializeField] protected GARRAREXCost m_Cost = null;
		[SerializeField] private GameObject m_CostRoot = null;

		protected string m_OverrideText = string.Empty;
		
		private ShopItem m_Item;
		
		/// <summary>
		/// Callback chosen by the last ChangeState; it receives true or false from the buttons, and
		/// false from the back action.
		/// </summary>
		private Action<bool> m_CurrentConfirm;
		
		public Action<bool> OnBuyConfirmPressed;
		public Action<bool> OnLeaveConfirmPressed;
		
		private void OnEnable()
		{
			// The back delegate is registered on enable and removed on disable, so the back action
			// only answers while the dialog is active.
			Services.ApplicationBackHandler.RegisterBackDelegate(gameObject, (bool a) =>
			{
				m_CurrentConfirm.AttemptInvoke(false);
			});
		}

		private void OnDisable()
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(gameObject);
		}

		public void Initialise(ShopItem item, State state, Pos pos)
		{
			m_Item = item;
			
			PositionPanel(pos);

			ChangeState(state);
		}

		protected void PositionPanel(Pos pos)
		{
			switch (pos)
			{
				case Pos.Center:
					m_ConfirmPanel.anchorMin = new Vector2(0.5f, 0.5f);
					m_ConfirmPanel.anchorMax = new Vector2(0.5f, 0.5f);
					m_ConfirmPanel.pivot = new Vector2(0.5f, 0.5f);
					m_ConfirmPanel.anchoredPosition = Vector2.zero;
					break;
				
				// The panel is anchored to the bottom-left corner and pivots at its bottom centre.
				// With an AvatarScreenSize of 800, it sits 400 units right and 128 units up.
				case Pos.BottomLeft:
					m_ConfirmPanel.anchorMin = Vector2.zero;
					m_ConfirmPanel.anchorMax = Vector2.zero;
					m_ConfirmPanel.pivot = new Vector2(0.5f, 0f);
					m_ConfirmPanel.anchoredPosition = new Vector2(ItemPickerResizeHelper.AvatarScreenSize / 2f, 128f);
					break;
			}
		}
		
		/// <summary>
		/// A call that passes only three arguments picks the other overload, which leaves
		/// m_OverrideText as it was from an earlier call.
		/// </summary>
		public void Initialise(ShopItem item, State state, Pos pos, string overrideText = "")
		{
			m_OverrideText = overrideText;
			Initialise(item, state, pos);
		}
		
		/// <summary>
		/// State.None matches no case, so it leaves the panel's visibility, texts and callback
		/// unchanged.
		/// </summary>
		public void ChangeState(State state)
		{
			switch (state)
			{
				case State.Confirm:
					gameObject.SetActive(true);
					SetupItem();
					// An override text, when set, replaces the default message in every state.
					m_TxtInfo.text = string.IsNullOrEmpty(m_OverrideText) ? LocalisationKeys.ItemPickerConfirmBuy.Localise() : m_OverrideText;
					m_TxtAccept.text = LocalisationKeys.Yes.Localise();
					m_TxtDecline.text = LocalisationKeys.MaybeLater.Localise();
					m_CurrentConfirm = OnBuyConfirmPressed;
					break;

				case State.Leaving:
					gameObject.SetActive(true);
					SetupItem();
					m_TxtInfo.text = string.IsNullOrEmpty(m_OverrideText) ? LocalisationKeys.ItemPickerRemoveItem.Localise() : m_OverrideText;
					m_TxtAccept.text = LocalisationKeys.Buy.Localise();
					m_TxtDecline.text = LocalisationKeys.Remove.Localise();
					m_CurrentConfirm = OnLeaveConfirmPressed;
					break;

				case State.VIP:
					gameObject.SetActive(true);
					SetupItem();
					m_TxtInfo.text = string.IsNullOrEmpty(m_OverrideText) ? LocalisationKeys.Subscription.Localise() : m_OverrideText;
					m_TxtAccept.text = LocalisationKeys.GetVip.Localise();
					m_TxtDecline.text = LocalisationKeys.Remove.Localise();
					// VIP sends its answer to the leave callback, the same one Leaving uses.
					m_CurrentConfirm = OnLeaveConfirmPressed;
					break;
			}
		}
	
		/// <summary>
		/// With no item the cost display is hidden and left as it was. The first matching rule
		/// wins: a subscription item shown to a non-subscriber gets the VIP cost, then a free item
		/// gets the free cost, and otherwise the item's own price is shown.
		/// </summary>
		protected virtual void SetupItem()
		{
			bool itemValid = m_Item != null;
			
			if (m_CostRoot != null)
			{
				m_CostRoot.SetActive(itemValid);
			}

			if (itemValid)
			{
				if (m_Item.Subscription && !Services.User.IsSubscribed)
				{
					m_Cost.InitialiseVIP();
				}
				else if (m_Item.IsFree)
				{
					m_Cost.InitialiseFree();
				}
				else
				{
					m_Cost.Initialise(m_Item);
				}
			}
		}

		public void OnBtnConfirm(bool state)
		{
			m_CurrentConfirm.AttemptInvoke(state);
		}
	}
}
