/*
 * Base panel for mini-game UI. At setup it records an ID and an opened-action ID, and it can
 * register a temporary localisation bucket keyed by them. It also holds the server variables and
 * visibility tags its owner supplies. Before each show it restarts a coroutine that waits one
 * frame and then hides and destroys the panel if those tags fail ClientProxyComponent.CheckTags.
 * If SetHideOnGameModeActive was called, starting or ending VR or photo mode hides the panel
 * (optionally destroying it) or shows it again. On destroy it runs the destroyed callback, drops
 * the temporary bucket and disposes each non-null server variable.
 */
using System;
using System.Collections;
using Norravik.Smartfox;
using Cysharp.Text;
using DG.Tweening;
using Brivator;
using Smartfox.Networking.Components;
using UnityEngine;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI.Panels
{
	public class Panel_BaseMiniGame : Panel
	{
		public enum GameModePanelEventTypes
		{
			VRMode,
			PhotoMode
		}

		protected bool m_hideOnGameModeActive;
		protected bool m_destroyOnGameModeActive;
		private string m_tempLocalisationBucketId;

		private Coroutine m_checkServerVarsCoroutine;
		private string[] m_serverVisibilityVars;
		private ServerVariable[] m_serverVariables;

		public string ID { get; private set; }
		public int OpenedActionID { get; private set; }
		public Action OnPanelDestroyedCallback { get; set; }

		[Header("Tween Variables")]
		[SerializeField] private CanvasGroup m_CanvasGroup;

		public virtual bool SetupPanel(string panelID, int openedActionID, params object[] settings)
		{
			this.ID = panelID;
			this.OpenedActionID = openedActionID;

			return true;
		}

		public void AddTempLocalisation(System.Collections.Generic.Dictionary<string, string> localisationMap)
		{
			if (localisationMap != null)
			{
				// The bucket id joins ID and OpenedActionID, so ID "quiz" with action 7 gives
				// "temp_quiz_7"; SetupPanel must run first for the id to carry them. A null map
				// creates no bucket, and OnBeforeDestroy then skips the drop.
				m_tempLocalisationBucketId = ZString.Format("temp_{0}_{1}", ID, OpenedActionID);
				Localisation.AddLocalizationBucket(m_tempLocalisationBucketId, localisationMap);
			}
		}

		public virtual bool UpdatePanel(System.Collections.Generic.Dictionary<string, object> settings)
		{
			return false;
		}

		public void SetupPanelServerVariables(ServerVariable[] serverVariables)
		{
			m_serverVariables = serverVariables;
		}

		public void SetupServerVisibilityVars(string[] visibilityVars)
		{
			m_serverVisibilityVars = visibilityVars;
		}

		public bool HasServerVisibilityVars()
		{
			if (m_serverVisibilityVars == null || m_serverVisibilityVars.Length == 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// This is the opt-in for game-mode handling: without it, UpdatePanelOnGameModeStateChanged
		/// ignores every mode change, and nothing shown here clears the flag again.
		/// </summary>
		public void SetHideOnGameModeActive(bool destroy)
		{
			m_hideOnGameModeActive = true;
			m_destroyOnGameModeActive = destroy;
		}

		public virtual void NotifyGameModeActiveStateChanged(bool modeIsActive, GameModePanelEventTypes modeType)
		{
			switch (modeType)
			{
				case GameModePanelEventTypes.VRMode:
				case GameModePanelEventTypes.PhotoMode:
					UpdatePanelOnGameModeStateChanged(modeIsActive);
					break;
				default:
					LogService.LogWarning(ZString.Format("Unsupported game mode panel event type. Mode {0} is not implemented.", modeType));
					break;
			}
		}

		protected override void OnTweenShow(Action finishedCallback)
		{
			if (m_CanvasGroup == null)
			{
				finishedCallback.AttemptInvoke();
				return;
			}

			// Alpha is reset to 0 before the half-second fade to 1, so each show starts from
			// invisible; the callback runs only when the tween completes.
			m_CanvasGroup.alpha = 0.0f;

			m_CanvasGroup.DOFade(1.0f, 0.5f).OnComplete(delegate
			{ finishedCallback.AttemptInvoke(); });
		}

		protected override void OnTweenHide(Action finishedCallback)
		{
			if (m_CanvasGroup == null)
			{
				base.OnTweenHide(finishedCallback);
				return;
			}

			base.OnTweenHide(() => { finishedCallback.AttemptInvoke(); });
		}

		protected override void OnBeforeShow(bool showAnimation)
		{
			base.OnBeforeShow(showAnimation);

			// Any check left from an earlier show is stopped first, so at most one check coroutine
			// runs at a time.
			StopCheckServerVarsCoroutine();
			if (HasServerVisibilityVars())
			{
				m_checkServerVarsCoroutine = StartCoroutine(CheckServerVisibilityVars());
			}
		}

		protected override void OnAfterHide()
		{
			if (gameObject.activeInHierarchy)
				StopCheckServerVarsCoroutine();
		}

		protected override void OnBeforeDestroy()
		{
			base.OnBeforeDestroy();

			OnPanelDestroyedCallback?.Invoke();

			if (!String.IsNullOrEmpty(m_tempLocalisationBucketId))
			{
				Localisation.DropLocalizationBucket(m_tempLocalisationBucketId);
			}

			if (m_serverVariables == null)
			{
				return;
			}

			for (int i = 0; i < m_serverVariables.Length; i++)
			{
				if (m_serverVariables[i] != null)
					m_serverVariables[i].Dispose();
			}

		}

		protected virtual void UpdatePanelOnGameModeStateChanged(bool modeIsActive)
		{
			if (!m_hideOnGameModeActive)
				return;
			
			if (modeIsActive)
			{
				// IsDestroying keeps a panel already being torn down from being hidden again. When
				// m_destroyOnGameModeActive is set, the hide also destroys the panel, so it cannot
				// be shown when the mode ends.
				if(!IsDestroying)
				{
					Hide(showAnimation: true, m_destroyOnGameModeActive);
				}
			}
			else
			{
				if (!IsVisible)
				{
					Show(showAnimation: true);
				}
			}
		}

		private IEnumerator CheckServerVisibilityVars()
		{
			if (HasServerVisibilityVars())
			{
				if (!ClientProxyComponent.CheckTags(m_serverVisibilityVars))
				{
					// StartCoroutine runs synchronously up to the first yield, so this one-frame
					// wait moves the hide out of OnBeforeShow and into the next frame.
					yield return null;

					InternalHide(showAnimation: true, shouldDestroy: true, null);
				}
			}
		}

		private void StopCheckServerVarsCoroutine()
		{
			if (m_checkServerVarsCoroutine != null)
			{
				StopCoroutine(m_checkServerVarsCoroutine);
				m_checkServerVarsCoroutine = null;
			}
		}
	}
}
