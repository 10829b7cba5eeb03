using System;
using GARRAREX.UI.Components;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// A chosen recipient of a new mail, shown as a tile with his name; pressing it hands the
/// recipient back (to take him off the list).
/// </summary>
public class MessageRecipientTile : MonoBehaviour
{
	[SerializeField] private GARRAREXTextMeshProUGUI m_TxtName;

	private SelectablePersonScrollData m_Data;
	private Action<SelectablePersonScrollData> m_OnPressed;

	public SelectablePersonScrollData Data => m_Data;

	public void Initialise(SelectablePersonScrollData data, Action<SelectablePersonScrollData> onPressed)
	{
		m_Data = data;
		m_OnPressed = onPressed;
		if (m_TxtName == null || data?.Person == null)
		{
			return;
		}

		if (!string.IsNullOrEmpty(data.Person.Nickname))
		{
			m_TxtName.text = data.Person.Nickname;
			return;
		}

		m_TxtName.text = "...";
		Brivator.Friend person = data.Person;
		person.GetNickname(() =>
		{
			if (m_TxtName != null && m_Data != null && m_Data.Person == person)
			{
				m_TxtName.text = person.Nickname ?? string.Empty;
			}
		});
	}

	public void OnBtnPressed()
	{
		m_OnPressed.AttemptInvoke(m_Data);
	}
}
