using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX
{
	/// <summary>
	/// The device back button (Escape). Panels and states register a delegate against one of their
	/// objects; a press goes to the top-most registration whose object is active, the most recent
	/// first, or as ReorderTransform last sorted them by the panels' drawing order. Presses are
	/// dropped while an input field holds them (PressAllowed) or a tutorial step locks them.
	/// </summary>
	public sealed class ApplicationBackHandler : IDependsOnServices, IOnServiceRegistered, IOnServiceUnregistered, IOnUpdateListener
	{
		public delegate void OnBackPressedDelegate();

		private sealed class Registration
		{
			public GameObject Owner;
			public OnBackPressedDelegate OnBack;
			public bool EnableBack;
			public bool DismissPopUps;
			public int Sequence;
		}

		private readonly List<Registration> m_Registrations = new List<Registration>();
		private int m_Sequence;
		private MonoBehaviourEventsService m_Events;

		public bool PressAllowed { get; set; } = true;

		public bool IsTutorialLock { get; set; }

		public Type[] DependsOnServices => new[] { typeof(MonoBehaviourEventsService) };

		/// <summary>
		/// Registers onBack for owner, replacing an earlier registration of the same object.
		/// enableBack and dismissPopUps are kept with the registration; a press goes to the top-most
		/// registration either way (a popup registers itself, so it is closed first).
		/// </summary>
		public void RegisterBackDelegate(GameObject owner, OnBackPressedDelegate onBack, bool enableBack = false, bool dismissPopUps = true)
		{
			if (owner == null || onBack == null)
			{
				return;
			}

			m_Registrations.RemoveAll(r => r.Owner == owner);
			m_Registrations.Add(new Registration { Owner = owner, OnBack = onBack, EnableBack = enableBack, DismissPopUps = dismissPopUps, Sequence = ++m_Sequence });
		}

		/// <summary>
		/// Registers a handler that takes the registration's enableBack with each press.
		/// </summary>
		public void RegisterBackDelegate(GameObject owner, Action<bool> onBack, bool enableBack = false, bool dismissPopUps = true)
		{
			if (onBack == null)
			{
				return;
			}

			RegisterBackDelegate(owner, () => onBack(enableBack), enableBack, dismissPopUps);
		}

		/// <summary>
		/// Removes owner's registration; the rest are re-sorted unless reorder is false (an object
		/// going away mid-teardown).
		/// </summary>
		public void DeregisterBackDelegate(GameObject owner, bool reorder = true)
		{
			m_Registrations.RemoveAll(r => r.Owner == owner || r.Owner == null);
			if (reorder)
			{
				ReorderTransform();
			}
		}

		public bool AlreadyRegistered(GameObject owner)
		{
			return m_Registrations.Exists(r => r.Owner == owner);
		}

		/// <summary>
		/// Sorts the registrations by the drawing order of their canvases, the most recent first
		/// among equals, so a press reaches the panel on top.
		/// </summary>
		public void ReorderTransform()
		{
			m_Registrations.RemoveAll(r => r.Owner == null);
			m_Registrations.Sort((a, b) =>
			{
				int lOrder = SortingOrder(a.Owner).CompareTo(SortingOrder(b.Owner));
				return lOrder != 0 ? lOrder : a.Sequence.CompareTo(b.Sequence);
			});
		}

		/// <summary>
		/// Runs the delegate of the top-most active registration; false when none took the press.
		/// </summary>
		public bool HandleBackPressed()
		{
			if (!PressAllowed || IsTutorialLock)
			{
				return false;
			}

			// A panel hidden at the last sort sorted at the bottom; sorted now, it is in its place again.
			ReorderTransform();
			for (int i = m_Registrations.Count - 1; i >= 0; --i)
			{
				Registration lRegistration = m_Registrations[i];
				if (lRegistration.Owner != null && lRegistration.Owner.activeInHierarchy)
				{
					lRegistration.OnBack();
					return true;
				}
			}
			return false;
		}

		void IOnUpdateListener.OnUpdate()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				HandleBackPressed();
			}
		}

		void IOnServiceRegistered.OnRegisteredOnServiceLocator(ServiceLocator serviceLocator)
		{
			m_Events = serviceLocator.GetInstance<MonoBehaviourEventsService>();
			m_Events?.SubscribeToUpdateLoop(this);
		}

		void IOnServiceUnregistered.OnUnregisteredFromServiceLocator(ServiceLocator serviceLocator)
		{
			if (m_Events != null)
			{
				m_Events.UnsubscribeFromUpdateLoop(this);
				m_Events = null;
			}
		}

		private static int SortingOrder(GameObject owner)
		{
			Canvas lCanvas = owner != null ? owner.GetComponentInParent<Canvas>() : null;
			return lCanvas != null ? lCanvas.sortingOrder : 0;
		}
	}
}
