/*
 * A selection button that carries an enum value; Initialise sets the value along with the title,
 * and a press passes it to OnButtonAction.
 */
using System;
using UnityEngine;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI
{
	public class GroupSelectionButton : FriendSelectionButton
	{
		public Action<Enum> OnButtonAction;

		public Enum Selection { get; private set; }

		public void Initialise(string title, Enum selection)
		{
			m_TxtTitle.text = title;
			Selection = selection;
		}

		public void OnBtnPressed()
		{
			OnButtonAction.AttemptInvoke(Selection);
		}

	}
}
