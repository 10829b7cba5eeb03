using System;
using System.Collections.Generic;
using GARRAREX.Snapshot;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;

namespace GARRAREX.Fashion
{
	/// <summary>
	/// The photo screen of a contest entry: the outfit's items in a strip (any not owned can be
	/// bought), then the photo, shown on the submit panel to be entered into the contest. Back
	/// returns to the dressing room; once the entry is in, the flow's Back action runs.
	/// </summary>
	public class State_FashionCompetitionPhoto : State
	{
		private const string IdKey = "State_FashionCompetitionPhoto";

		private FashionData m_Data;
		private FashionSubmissionData m_Submission;
		private Panel_FashionCompetitionPhoto m_Panel;
		private Panel_FashionCompetitionSubmit m_SubmitPanel;
		private readonly List<ShopItem> m_Items = new List<ShopItem>();
		private ShopItem m_Selected;
		private bool m_Submitting;

		public State_FashionCompetitionPhoto()
		{
			Id = IdKey;
		}

		public override void AttachData(object obj)
		{
			m_Data = obj as FashionData;
			m_Submission = m_Data?.Data as FashionSubmissionData;
		}

		protected override void OnEnter()
		{
			if (m_Submission == null || m_Submission.Contest == null)
			{
				LogService.LogError("State_FashionCompetitionPhoto - no submission data.");
				m_OwningManager.PopExact<State_FashionCompetitionPhoto>();
				return;
			}

			// Items the shop does not know are left out of the strip; they are still entered.
			m_Items.Clear();
			foreach (string id in m_Submission.Items ?? new List<string>())
			{
				ShopItem item = Services.Shop.GetItemSync(id);
				if (item != null)
				{
					m_Items.Add(item);
				}
			}
			m_Selected = m_Items.Count > 0 ? m_Items[0] : null;

			m_Panel = Services.UIManager.Push<Panel_FashionCompetitionPhoto>();
			m_Panel.OnItemSelected = OnItemSelected;
			m_Panel.OnBackPressed = OnBackPressed;
			m_Panel.OnPhotoPressed = OnPhotoPressed;
			m_Panel.OnPurchasePressed = OnPurchasePressed;
			m_Panel.OnExpressionDialPressed = null;
			m_Panel.ReloadItems(m_Items, m_Selected);
			m_Panel.TogglePurchasing(m_Selected);
			// No expressions are offered here, so the dial stays hidden.
			m_Panel.InitialiseExpressionDialButton(0, 0);

			Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBackPressed);
		}

		protected override void OnExit()
		{
			PopSubmitPanel();
			if (m_Panel != null)
			{
				Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
				Services.UIManager.Pop(m_Panel, true);
				m_Panel = null;
			}
		}

		private void OnBackPressed()
		{
			if (m_SubmitPanel != null)
			{
				PopSubmitPanel();
				return;
			}

			m_OwningManager.PopExact<State_FashionCompetitionPhoto>();
		}

		private void OnItemSelected(ItemPickerItemCell cell)
		{
			if (!(cell?.Data is ShopItem item))
			{
				return;
			}

			m_Selected = item;
			m_Panel.RefreshCells(m_Selected);
			m_Panel.TogglePurchasing(m_Selected);
			m_Panel.JumpToIndex(m_Items.IndexOf(m_Selected));
		}

		private void OnPurchasePressed()
		{
			if (m_Selected == null)
			{
				return;
			}

			Services.PurchaseManager.AttemptPurchase(new List<ShopItem> { m_Selected }, null, (state, items) =>
			{
				if (m_Panel != null)
				{
					m_Panel.RefreshCells(m_Selected);
					m_Panel.TogglePurchasing(m_Selected);
				}
			}, true, PurchaseManager.eScope.Fashion_Photo);
		}

		#region Photo and submission

		private void OnPhotoPressed()
		{
			Texture2D photo = CaptureSnapshot.GenerateSnapshot(State_PhotoSnapshot.ePhotoState.Screenshot,
				CaptureSnapshot.eCameraPostProcessFX.PPFX_0, CaptureSnapshot.eCameraToUse.World);
			if (photo == null)
			{
				PopupController.ShowErrorPopup(LocalisationKeys.Error, LocalisationKeys.GenericError);
				return;
			}

			m_Panel.Hide();
			m_SubmitPanel = Services.UIManager.Push<Panel_FashionCompetitionSubmit>();
			m_SubmitPanel.Initialise(photo, m_Submission.Contest);
			m_SubmitPanel.OnSubmitPressed = OnSubmitPressed;
			m_SubmitPanel.OnCancelPressed = PopSubmitPanel;
			m_SubmitPanel.OnContinuePressed = OnContinuePressed;
			m_SubmitPanel.OnSharePressed = () => CaptureHelper.ShareImage(m_SubmitPanel.ImageTexture);
			m_SubmitPanel.ToggleShare(true);
			m_SubmitPanel.ToggleInspect(false);
		}

		private void PopSubmitPanel()
		{
			if (m_SubmitPanel == null)
			{
				return;
			}

			Services.UIManager.Pop(m_SubmitPanel, true);
			m_SubmitPanel = null;
			m_Panel?.Show();
		}

		/// <summary>
		/// Sends the outfit and the photo (as PNG) into the contest. Once it is in, the contest
		/// keeps the entry and only Continue is offered.
		/// </summary>
		private void OnSubmitPressed()
		{
			if (m_Submitting || m_SubmitPanel == null)
			{
				return;
			}

			Texture2D photo = m_SubmitPanel.ImageTexture;
			byte[] png = photo != null ? photo.EncodeToPNG() : null;
			if (png == null || png.Length == 0)
			{
				PopupController.ShowErrorPopup(LocalisationKeys.Error, LocalisationKeys.GenericError);
				return;
			}

			m_Submitting = true;
			Services.UIManager.PushSpinner(IdKey);
			WebServices.FashionContestSubmit(m_Submission.Contest.ContestID, m_Submission.Items, png).OnFinished = request =>
			{
				m_Submitting = false;
				Services.UIManager.PopSpinner(IdKey);
				if (!request.IsSuccess || request.ResponseData == null ||
					!request.ResponseData.GetValidEntry("entry", out Dictionary<string, object> entry))
				{
					PopupController.ShowErrorPopup(LocalisationKeys.Error, LocalisationKeys.GenericError);
					return;
				}

				m_Submission.Contest.UserEntry = new Contests.ContestEntry(entry);
				// The fee is taken: the answer's "balance" is the player's balance after it.
				if (request.ResponseData.GetValidEntry("balance", out Dictionary<string, object> balance))
				{
					Services.User.UpdateBalance(balance);
				}
				if (m_SubmitPanel != null)
				{
					m_SubmitPanel.HideAllButtons();
					m_SubmitPanel.ShowContinue();
				}
			};
		}

		private void OnContinuePressed()
		{
			m_OwningManager.PopExact<State_FashionCompetitionPhoto>();
			m_Data.Back.AttemptInvoke();
		}

		#endregion
	}
}
