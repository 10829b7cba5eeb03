using GARRAREX.UI.Components;
using Norravik.Utils.EnhancedScrollerExtension;
using UnityEngine;

namespace GARRAREX.UI.Panels
{
	/// <summary>
	/// One worker on a work rota: their profile picture, role and status.
	/// </summary>
	public class WorkRotaCellView : BaseCellView<Panel_WorkRota.CellData>
	{
		[SerializeField] private GARRAREXProfilePicture m_Picture = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtRole = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtStatus = null;

		public override void Setup(Panel_WorkRota.CellData cellData)
		{
			if (m_Picture != null && !string.IsNullOrEmpty(cellData.UserID))
			{
				m_Picture.Load(cellData.UserID, ProfileImgData.eSize.x64);
			}

			m_TxtRole.text = string.IsNullOrEmpty(cellData.RoleKey) ? string.Empty : Brivator.Localisation.GetText(cellData.RoleKey);
			m_TxtStatus.text = string.IsNullOrEmpty(cellData.StatusKey) ? string.Empty : Brivator.Localisation.GetText(cellData.StatusKey);
		}
	}

	/// <summary>
	/// One worker on a career work rota: their profile picture and status; the player's own row
	/// is highlighted.
	/// </summary>
	public class CareerWorkRotaCellView : BaseCellView<Panel_CareerWorkRota.CellData>
	{
		[SerializeField] private GARRAREXProfilePicture m_Picture = null;
		[SerializeField] private GARRAREXTextMeshProUGUI m_TxtStatus = null;
		[SerializeField] private GameObject m_Highlight = null;

		public override void Setup(Panel_CareerWorkRota.CellData cellData)
		{
			if (m_Picture != null && !string.IsNullOrEmpty(cellData.UserID))
			{
				m_Picture.Load(cellData.UserID, ProfileImgData.eSize.x64);
			}

			m_TxtStatus.text = string.IsNullOrEmpty(cellData.StatusKey) ? string.Empty : Brivator.Localisation.GetText(cellData.StatusKey);
			if (m_Highlight != null)
			{
				m_Highlight.SetActive(cellData.IsHighlightedCell);
			}
		}
	}
}
