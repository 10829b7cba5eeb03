/*
 * Shows a day separator: it renames the cell to the data id and prints the data's time in the
 * localisation date format, ignoring other data types.
 */
using GARRAREX.UI.Components;
using UnityEngine;

namespace GARRAREX.LibChat
{
	public class ChatCell_NewDay : ChatCell_Base
	{
		[Header("Main Components")]
		[SerializeField]
		private GARRAREXTextMeshProUGUI m_TextDate;

		public override void Initialise(ChatBaseCellData data)
		{
			if (data != null)
			{
				if (data is ChatCellNewDayData ncd)
				{
					name = ncd.Id;
					m_TextDate.text = ncd.Time.ToString(Brivator.Localisation.DateFormat);
				}
			}
		}
	}
}
