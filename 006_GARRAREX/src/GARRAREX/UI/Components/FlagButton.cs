using System;
using Brivator;
using UnityEngine;

namespace GARRAREX.UI.Components
{
	/// <summary>
	/// A country or language flag; pressing it hands its flag to the callback. A display-only
	/// flag cannot be pressed.
	/// </summary>
	public class FlagButton : MonoBehaviour
	{
		private const string FlagSpritePath = "local://Flags/{0}";

		[SerializeField] private GARRAREXImage m_Image = null;
		[SerializeField] private GARRAREXButton m_Button = null;

		private Action<eFlagNames> m_OnPressed;

		public eFlagNames Flag { get; private set; }

		public void Initialise(eFlagNames flag, Action<eFlagNames> onPressed, bool displayOnly = false)
		{
			Flag = flag;
			m_OnPressed = onPressed;
			if (m_Image != null)
			{
				m_Image.LoadImage(string.Format(FlagSpritePath, flag));
			}

			if (m_Button != null)
			{
				m_Button.interactable = !displayOnly && onPressed != null;
			}
		}

		/// <summary>
		/// Hooked to the button in the prefab.
		/// </summary>
		public void OnPressed()
		{
			m_OnPressed?.Invoke(Flag);
		}
	}
}
