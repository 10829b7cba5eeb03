using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// Runs the context menu of the scene's interactive objects: which object has the focus, whether
	/// the menu is minimised or locked, the icons of its entries and the cameras' culling of its layer.
	/// </summary>
	public partial class ContextInteractionManager : MonoBehaviour
	{
		/// <summary>Where the entries' icons are loaded from, by sprite name.</summary>
		private const string IconPath = "ContextInteraction/";

		private readonly Dictionary<string, Texture2D> m_Images = new Dictionary<string, Texture2D>();
		private bool m_ControlLocked;
		private bool m_Minimised;
		private bool m_HasFocus;
		private int m_LayerCullingMask = -1;

		/// <summary>Called when the server changes the registered interactions (one listener: the open menu).</summary>
		public Action OnInteractionUpdated;

		/// <summary>Raised when the focus is cleared; the argument says whether the menu is closed too.</summary>
		public event Action<bool> OnFocusCleared;

		/// <summary>Raised when the menu is forced down to its minimised form.</summary>
		public event Action OnMinimised;

		public bool IsControlLocked => m_ControlLocked;
		public bool IsMinimised => m_Minimised;
		public bool HasFocus => m_HasFocus;
		public int LayerCullingMask => m_LayerCullingMask;

		/// <summary>The manager is the game's ContextInteractionManager service while it lives.</summary>
		private void Awake()
		{
			ServiceLocator.Instance.RegisterInstance(this);
			GARRAREX.UI.Framework.UIManager.showEvent += OnPanelShown;
		}

		private void OnDestroy()
		{
			ServiceLocator.Instance.UnregisterInstance(this);
			GARRAREX.UI.Framework.UIManager.showEvent -= OnPanelShown;
		}

		/// <summary>
		/// Locks the menu while a control lock holds (ControlLockManager's ContextMenu lock); a lock
		/// also drops the current focus.
		/// </summary>
		public void SetControlLock(bool locked)
		{
			m_ControlLocked = locked;
			if (locked)
			{
				ClearFocus(false);
			}
		}

		/// <summary>The culling mask the video capture camera renders with; -1 (everything) when it stops.</summary>
		public void SetLayerCullingMask(int mask)
		{
			m_LayerCullingMask = mask;
		}

		/// <summary>Gives focus to an object of the scene, unless the menu is locked.</summary>
		public bool Focus()
		{
			if (m_ControlLocked)
			{
				return false;
			}
			m_HasFocus = true;
			m_Minimised = false;
			return true;
		}

		public void ClearFocus(bool closeMenu)
		{
			m_HasFocus = false;
			if (closeMenu)
			{
				m_Minimised = true;
			}
			OnFocusCleared?.Invoke(closeMenu);
		}

		/// <summary>Minimises the menu whatever has the focus (photo mode, travel, the live drawer).</summary>
		public void ForceMinimise()
		{
			if (m_Minimised)
			{
				return;
			}
			m_Minimised = true;
			OnMinimised?.Invoke();
		}

		/// <summary>The icon of an entry by its sprite name, loaded once; null when there is none.</summary>
		public Texture2D GetImage(string spriteName)
		{
			if (string.IsNullOrEmpty(spriteName))
			{
				return null;
			}
			if (!m_Images.TryGetValue(spriteName, out Texture2D texture))
			{
				texture = Resources.Load<Texture2D>(IconPath + spriteName);
				m_Images[spriteName] = texture;
			}
			return texture;
		}
	}
}
