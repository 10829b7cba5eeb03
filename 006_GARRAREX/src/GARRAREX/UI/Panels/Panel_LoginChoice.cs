/*
 * Shows the available login methods, slides the body in from the right, and reports presses
 * through public callbacks instead of acting on them. Initialise first hides every platform
 * button. It then shows those listed for the entry platform in the LoginChoiceAll configuration,
 * or shows an email-plus-guest default when the config or the entry is missing. The guest button
 * appears only when the login handler holds a guest login token. Each button handler maps its
 * press to a State_LoginChoice.eChoice value for the OnChoicePressed subscriber.
 */
using UnityEngine;
using UnityEngine.Assertions;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.UI.Elements;
using Brivator;
using GARRAREX.UI.Views;
using GARRAREX.Utils.Extensions;
using GARRAREX.Utils;
using GARRAREX.UI.UIElements;
using System;
using EvleNo;

namespace GARRAREX.UI.Panels
{
	public class Panel_LoginChoice : Panel
	{
		public Action OnBackPressed;

		public Action OnHelpshiftPressed;

		public Action<State_LoginChoice.eChoice> OnChoicePressed;

		private const float TweenTimeIn = 0.25f;

		private const float TweenTimeOut = 0.4f;

		private bool m_InitPosition = true;

		[Header("Choices")]
		[SerializeField]
		private LoginChoicePlatform[] AllPlatforms;

		[Header("Helpshift")]
		[SerializeField]
		private GameObject m_BtnHelpshift;

		[Header("Back Button")]
		[SerializeField]
		private GARRAREXButton m_BtnBack;

		[Space]
		[SerializeField]
		private RectTransform m_RectPanel;

		[SerializeField]
		private RectTransform m_BodyPanel;

		private bool m_LeftForwards;

		public void Initialise()
		{
			this.SetupPlatformLoginButtons();
			this.m_BtnHelpshift.SetActive(false);
			InviteLanding.OnLoginChoice(this);
		}

		/// <summary>
		/// Configured names are matched exactly against each platform's PlatformName, and names
		/// with no matching entry are skipped.
		/// </summary>
		private void SetupPlatformLoginButtons()
		{
			foreach (LoginChoicePlatform choicePlatform in this.AllPlatforms)
			{
				choicePlatform.PlatformGO.SetActive(false);
			}
			LoginChoiceConfig config;
			if (!Services.Configuration.GetValue<LoginChoiceConfig>("LoginChoiceAll", out config))
			{
				this.SetupDefaultLoginButtons();
				return;
			}
			string entryPlatform = LoginChoiceConfig.GetLoginRestrictedEntryPlatform();
			string[] platformNames;
			if (!config.Platforms.TryGetValue(entryPlatform, out platformNames))
			{
				this.SetupDefaultLoginButtons();
				return;
			}
			foreach (string availablePlatformName in platformNames)
			{
				LoginChoicePlatform loginPlatform;
				// The lambda captures the loop variable; C# foreach gives each iteration its own
				// copy, so every lookup uses the current name.
				if (this.AllPlatforms.TryGetElement<LoginChoicePlatform>((LoginChoicePlatform platform) => platform.PlatformName.Equals(availablePlatformName), out loginPlatform))
				{
					if (loginPlatform.PlatformName == "Guest")
					{
						loginPlatform.PlatformGO.SetActive(Services.LoginHandler.HasGuestLoginToken);
					}
					else
					{
						loginPlatform.PlatformGO.SetActive(true);
					}
				}
			}
		}

		private void SetupDefaultLoginButtons()
		{
			foreach (LoginChoicePlatform choicePlatform in this.AllPlatforms)
			{
				string platformName = choicePlatform.PlatformName;
				if (platformName == "Email")
				{
					choicePlatform.PlatformGO.SetActive(true);
				}
				else if (platformName == "Guest")
				{
					choicePlatform.PlatformGO.SetActive(Services.LoginHandler.HasGuestLoginToken);
				}
				else
				{
					choicePlatform.PlatformGO.SetActive(false);
				}
			}
		}

		/// <summary>
		/// The first show starts the body one panel width to the right; later shows slide from
		/// wherever it currently sits. Back stays non-interactive until the 0.25 s slide completes
		/// and only then does the caller's callback run, so back cannot be pressed mid-slide.
		/// </summary>
		protected override void OnTweenShow(Action finishedCallback)
		{
			if (this.m_InitPosition)
			{
				this.m_InitPosition = false;
				this.m_BodyPanel.anchoredPosition = new Vector2(this.m_RectPanel.rect.width, 0f);
			}
			this.m_BtnBack.interactable = false;
			this.m_BtnBack.gameObject.SetActive(true);
			Services.SFXManager.PlaySound(SFXManager.eButtonType.WhooshIn, 1f, 1f);
			this.m_BodyPanel.DOAnchorPosX(0f, TweenTimeIn, false).OnComplete(delegate
			{
				this.m_BtnBack.interactable = true;
				finishedCallback.AttemptInvoke();
			});
		}

		/// <summary>
		/// The help button is visible only when the count is positive.
		/// </summary>
		public void SetHelpshiftCount(int count)
		{
			this.m_BtnHelpshift.SetActive(count > 0);
		}

		public void SetAnimationDirection(bool left)
		{
			this.m_LeftForwards = left;
		}

		/// <summary>
		/// This public entry replays the same slide that a normal show uses, including the
		/// first-show offset.
		/// </summary>
		public void AnimationShow(Action callback = null)
		{
			this.OnTweenShow(callback);
		}

		public void AnimationHide(Action callback)
		{
			this.OnTweenHide(callback);
		}

		public void OnBtnBackPressed()
		{
			this.OnBackPressed.AttemptInvoke();
		}

		public void OnBtnHelpshiftPressed()
		{
			this.OnHelpshiftPressed.AttemptInvoke();
		}

		public void OnBtnApplePressed()
		{
			this.OnChoicePressed.AttemptInvoke(State_LoginChoice.eChoice.Apple);
		}

		public void OnBtnGameCenterPressed()
		{
			this.OnChoicePressed.AttemptInvoke(State_LoginChoice.eChoice.GameCenter);
		}

		public void OnBtnGooglePressed()
		{
			this.OnChoicePressed.AttemptInvoke(State_LoginChoice.eChoice.Google);
		}

		public void OnBtnSteamPressed()
		{
			this.OnChoicePressed.AttemptInvoke(State_LoginChoice.eChoice.Steam);
		}

		public void OnBtnEmailPressed()
		{
			this.OnChoicePressed.AttemptInvoke(State_LoginChoice.eChoice.Email);
		}

		public void OnBtnGuestPressed()
		{
			this.OnChoicePressed.AttemptInvoke(State_LoginChoice.eChoice.Guest);
		}
	}
}
