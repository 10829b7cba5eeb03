/*
 * Shows a marketplace consent screen. AttachData reads texts and callbacks from a dictionary;
 * OnEnter hides the top bar, pushes the consent panel with the loading screen as its relationship
 * and fills it with the reformatted terms. Accept passes true to the continue action, while reject
 * and back pass false, and reject first shows a confirm popup with the panel text. Each outcome
 * then pops this state, and OnExit unhooks the handlers and shows the top bar again.
 */
using Ugc.Marketplace;
using Ugc.Shared;
using UI.Overhaul.Panel.Marketplace;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using System;
using System.Text.RegularExpressions;

namespace States.Marketplace
{
	public class State_MarketplaceConsent : GameState
	{
		private const string IdKey = nameof(State_MarketplaceConsent);

		private Panel_MarketplaceConsent _panel;

		private ContinueActionDelegate _continueAction = null;
		private string _panelText = null;
		private string _titleKey = null;
		private string _acceptText = null;
		private string _rejectText = null;
		private string _termsText = null;
		private Action<MarketplaceAccountLinking.AccountLinkStatus> _actionCallback;
		public State_MarketplaceConsent()
		{
			Id = IdKey;
		}

		/// <summary>
		/// All seven keys must be present, because the Dictionary indexer throws on a missing key.
		/// Each text value must also be non-null for ToString. Input that is not a dictionary is
		/// ignored.
		/// </summary>
		public override void AttachData(object obj)
		{
			var dict = obj as System.Collections.Generic.Dictionary<string, object>;
			if (dict != null)
			{
				_continueAction = dict["continueAction"] as ContinueActionDelegate;
				_actionCallback = dict["actionCallback"] as Action<MarketplaceAccountLinking.AccountLinkStatus>;
				_panelText = dict["panelText"].ToString();
				_titleKey = dict["titleKey"].ToString();
				_acceptText = dict["acceptText"].ToString();
				_rejectText = dict["rejectText"].ToString();
				_termsText = dict["termsText"].ToString();
			}
		}

		protected override void OnEnter()
		{
			Services.UIManager.TopBarManager.ToggleVisiblity(Id, false);
			Panel_LoadingScreen loadingScreen = Services.UIManager.Get<Panel_LoadingScreen>();
			var relationships = new PanelRelationships(loadingScreen);
			_panel = Services.UIManager.Push<Panel_MarketplaceConsent>(relationships);
			_panel.OnBackPressed += OnBackButton;
			_panel.OnRejectPressed += OnReject;
			_panel.OnAcceptPressed += OnAccept;

			// Null or empty reject text removes the reject button rather than showing an empty
			// one.
			if (string.IsNullOrEmpty(_rejectText))
			{
				_panel.SetActiveRejectButton(false);
			}

			Services.ApplicationBackHandler.RegisterBackDelegate(_panel.gameObject, OnBackButton);

			// Must follow Push because ResetState writes to the panel.
			ResetState();
		}

		protected override void OnResume()
		{
			_panel.Show(true);
		}

		protected override void OnSuspend()
		{
			_panel.Hide(false);
		}

		protected override void OnReset()
		{
			ResetState();
		}

		private void ResetState()
		{
			// Only the terms text is reformatted; the title and button texts are passed on as they
			// are.
			_panel.SetText(ReformatHTMLText(_termsText));
			_panel.SetAcceptText(_acceptText);
			_panel.SetRejectText(_rejectText);
			_panel.SetTitleText(_titleKey);
			_panel.SetBackButtonEnabled(true);
		}


		protected override void OnExit()
		{
			if (_panel != null)
			{
				_panel.OnBackPressed -= OnBackButton;
				_panel.OnRejectPressed -= OnReject;
				_panel.OnAcceptPressed -= OnAccept;
				Services.ApplicationBackHandler.DeregisterBackDelegate(_panel.gameObject);
				Services.UIManager.Pop<Panel_MarketplaceConsent>();
				_panel = null;
			}
			Services.UIManager.TopBarManager.ToggleVisiblity(Id, true);
		}
		private void OnAccept()
		{
			HandleResult(true);
		}

		private void OnReject()
		{
			PopupController.ShowMessage(
				PopupDataFactory.eButtonType.Confirm,
				"",
				_panelText, null, null, false);

			HandleResult(false);
		}

		private void OnBackButton()
		{
			HandleResult(false);
		}

		private void HandleResult(bool result)
		{
			// The stored status callback is forwarded unchanged with the result, and it runs
			// before the state is popped.
			_continueAction?.Invoke(result, _actionCallback);
			m_OwningManager.Pop();
		}

		private string ReformatHTMLText(string html)
		{

			// Drops each opening paragraph tag and turns each closing one into a blank line.
			// Anchors are rewritten as underlined, coloured rich-text links, so "<p>See <a
			// href="x">terms</a></p>" becomes "See
			// <u><color=#40A0FF><link="x">terms</link></color></u>" followed by two newlines.
			return Regex.Replace(html, "<p>|</p>|<a href|</a>", match =>
			{
				string ReplaceContent;

				switch (match.Value)
				{
					case "<p>":
						ReplaceContent = "";
						break;
					case "</p>":
						ReplaceContent = "\n\n";
						break;
					case "<a href":
						ReplaceContent = "<u><color=#40A0FF><link";
						break;
					case "</a>":
						ReplaceContent = "</link></color></u>";
						break;

					default:
						ReplaceContent = match.Value;
						break;
				}
				return ReplaceContent;
			});
		}

		/// <summary>
		/// Receives the accept or reject result together with the stored status callback.
		/// </summary>
		public delegate void ContinueActionDelegate(bool result, Action<MarketplaceAccountLinking.AccountLinkStatus> callback);
	}
}
