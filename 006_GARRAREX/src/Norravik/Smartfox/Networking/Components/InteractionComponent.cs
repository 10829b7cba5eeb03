using System.Collections.Generic;
using GARRAREX;
using UnityEngine;

namespace Norravik.Smartfox.Networking.Components
{
	/// <summary>
	/// The contextual interactions of an actor's model (the ItemInteractions under it) and the
	/// spinners its triggers show while the server works on them.
	/// </summary>
	public class InteractionComponent : MonoBehaviour
	{
		private const string SPINNER_TEXT = "PleaseWait";

		private readonly HashSet<string> m_SpinningTriggers = new HashSet<string>();

		/// <summary>Enables or disables every action of every interaction under the actor.</summary>
		public void SetAllContextualInteractionsEnabled(bool enable)
		{
			foreach (ItemInteraction interaction in GetComponentsInChildren<ItemInteraction>(true))
			{
				foreach (BaseInteractionEvent interactionEvent in interaction.Events)
				{
					interactionEvent.SetEnabled(enable);
				}
			}
		}

		/// <summary>Shows the trigger's spinner, or takes it down (the server's client_clear_trigger_spinner).</summary>
		public void UpdateTriggerSpinner(string triggerId, bool show)
		{
			if (string.IsNullOrEmpty(triggerId))
				return;

			if (show)
			{
				if (m_SpinningTriggers.Add(triggerId))
					Services.UIManager.PushSpinner(triggerId, SPINNER_TEXT);
			}
			else if (m_SpinningTriggers.Remove(triggerId))
			{
				Services.UIManager.PopSpinner(triggerId);
			}
		}

		private void OnDestroy()
		{
			foreach (string triggerId in m_SpinningTriggers)
			{
				Services.UIManager.PopSpinner(triggerId);
			}
			m_SpinningTriggers.Clear();
		}
	}
}
