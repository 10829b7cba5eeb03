using System;
using GARRAREX;
using GARRAREX.UI.Components;
using UnityEngine;

namespace Adverts
{
	/// <summary>
	/// A "watch a video" button: it can be pressed only while an advert is loaded, and a press
	/// plays the advert of its placement. OnAdStateChanged passes on every advert state, so the
	/// owner can reward the player when the advert reports REWARD.
	/// </summary>
	public class AdvertButton : MonoBehaviour
	{
		[SerializeField] private GARRAREXButton m_Button = null;
		[SerializeField] private string m_PlacementName = string.Empty;

		public Action<Advert.eAdState> OnAdStateChanged;

		public string PlacementName
		{
			get => m_PlacementName;
			set => m_PlacementName = value;
		}

		private void OnEnable()
		{
			if (!Services.Ref.AdvertManager.Exists)
			{
				m_Button.interactable = false;
				return;
			}

			Services.AdvertManager.AddObserver(AdStateChanged);
			m_Button.interactable = Services.AdvertManager.IsAdLoaded();
			if (!m_Button.interactable)
			{
				Services.AdvertManager.Load();
			}
		}

		private void OnDisable()
		{
			if (Services.Ref.AdvertManager.Exists)
			{
				Services.AdvertManager.RemoveObserver(AdStateChanged);
			}
		}

		private void AdStateChanged(Advert.eAdState state)
		{
			m_Button.interactable = state == Advert.eAdState.LOADED;
			OnAdStateChanged?.Invoke(state);
		}

		/// <summary>
		/// Hooked to the button's click in the prefab.
		/// </summary>
		public void OnPressed()
		{
			if (!Services.Ref.AdvertManager.Exists || !Services.AdvertManager.IsAdLoaded())
			{
				return;
			}

			m_Button.interactable = false;
			Services.AdvertManager.Play(m_PlacementName);
		}
	}
}
