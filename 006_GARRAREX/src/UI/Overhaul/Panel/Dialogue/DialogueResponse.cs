using GARRAREX.UI.Components;
using UnityEngine;

namespace UI.Overhaul.Panel.Dialogue
{
	/// <summary>
	/// One answer the player can give in a dialogue; pressing it tells the dialogue its id and
	/// whether the answer ends the dialogue.
	/// </summary>
	public class DialogueResponse : MonoBehaviour
	{
		[SerializeField] private GARRAREXTextMeshProUGUI m_Text = null;

		private string m_Id;
		private bool m_Close;
		private Panel_Dialogue.ResponseDelegate m_OnRespond;

		public void Initialise(string text, string id, bool close, Panel_Dialogue.ResponseDelegate onRespond)
		{
			m_Text.text = text;
			m_Id = id;
			m_Close = close;
			m_OnRespond = onRespond;
		}

		/// <summary>
		/// Hooked to the response's button in the prefab.
		/// </summary>
		public void OnPressed()
		{
			m_OnRespond?.Invoke(m_Id, m_Close);
		}
	}
}
