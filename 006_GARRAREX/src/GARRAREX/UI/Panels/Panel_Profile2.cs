/*
 * Full-screen profile panel. It exposes its detail, avakin and stream sub-panels and a set of
 * sprites to whatever class drives it, and shows XP gains as effects while enabled. OnEnable adds
 * OnXpIncreaseCallback to the XP manager's delegate, and OnDisable removes it, but only if the
 * manager still exists. Showing selects one renderer index on the UI camera, and hiding selects
 * another. After each resize, RefreshSizeZ moves the listed transforms in front of the panel's
 * depth.
 */
using Cinemachine;
using DG.Tweening;
using GARRAREX.UI.Components;
using GARRAREX.UI.Data;
using GARRAREX.UI.Elements;
using GARRAREX.Utils.Extensions;
using Brivator;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace GARRAREX.UI.Panels
{
	public class Panel_Profile2 : Panel
	{
		[SerializeField]
		private ProfileDetailPanel m_DetailPanel;

		[SerializeField]
		private ProfileAvakinPanel m_AvakinPanel;

		[SerializeField]
		private ProfileStreamPanel m_StreamPanel;

		[Tooltip("RectTransform to be repositioned after model has loaded")]
		[SerializeField]
		private RectTransform[] m_RepositionTrans;

		public Action OnClosePressed;

		[Header("Sprite References")]
		public Sprite ApartmentSprite;

		public Sprite ClothesSprite;

		public Sprite PetkinsSprite;

		public Sprite BadgeSprite;

		public Sprite ChallengesSprite;

		public ProfileDetailPanel Detail => m_DetailPanel;

		public ProfileAvakinPanel Avakin => m_AvakinPanel;

		public ProfileStreamPanel Stream => m_StreamPanel;

		public override ePanelLocation PanelLocation => ePanelLocation.All;

		public override bool IsFullScreen => true;

		private void OnEnable()
		{
			Services.XPManager.m_XPIncreaseCallback = (XPManager.XPIncreaseCallback)Delegate.Combine(Services.XPManager.m_XPIncreaseCallback, new XPManager.XPIncreaseCallback(OnXpIncreaseCallback));
		}

		private void OnDisable()
		{
			if (Services.Ref.XPManager.Exists)
			{
				// Delegate.Remove matches on target and method, so a new delegate instance removes
				// the one added in OnEnable.
				Services.XPManager.m_XPIncreaseCallback = (XPManager.XPIncreaseCallback)Delegate.Remove(Services.XPManager.m_XPIncreaseCallback, new XPManager.XPIncreaseCallback(OnXpIncreaseCallback));
			}
		}

		protected override void OnBeforeShow(bool showAnimation)
		{
			// Selects the camera's URP renderer at index 0 before showing; OnAfterHide selects
			// index 2.
			Services.UIManager.Canvas.worldCamera.GetUniversalAdditionalCameraData().SetRenderer(0);
		}

		protected override void OnAfterHide()
		{
			Services.UIManager.Canvas.worldCamera.GetUniversalAdditionalCameraData().SetRenderer(2);
		}

		public override void RefreshSizeZ(bool includeInactive = false, bool refreshRenderers = false)
		{
			base.RefreshSizeZ(includeInactive, refreshRenderers);
			if (m_RepositionTrans != null && m_RepositionTrans.Length != 0)
			{
				// Every listed transform gets the same z. For example, a SizeZ of 40 plus padding
				// 10 at root scale 1 gives -50. Nothing moves when the list is empty.
				float z = (0f - (SizeZ + SizeZPadding)) / Services.UIManager.CachedTrans.localScale.z;
				for (int i = 0; i < m_RepositionTrans.Length; i++)
				{
					Vector3 localPosition = m_RepositionTrans[i].localPosition;
					localPosition.z = z;
					m_RepositionTrans[i].localPosition = localPosition;
				}
			}
		}

		public void OnBtnClose()
		{
			OnClosePressed.AttemptInvoke();
		}

		private void OnXpIncreaseCallback(int xp, bool visible)
		{
			// Gains that are not visible are ignored. Otherwise the effects panel is reused, or
			// pushed if absent, and spawns the XP amount.
			if (visible)
			{
				Panel_Effects panel_Effects = Services.UIManager.Get<Panel_Effects>();
				if (panel_Effects == null)
				{
					panel_Effects = Services.UIManager.Push<Panel_Effects>();
				}
				panel_Effects.SpawnXp(xp);
			}
		}
	}
}
