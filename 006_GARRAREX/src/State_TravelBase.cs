using System.Collections.Generic;
using Assets.Scripts.UI.Data;
using GARRAREX;
using GARRAREX.Metrics;
using GARRAREX.UI.Travel;

/// <summary>
/// What the travel list screens share: the list they show (m_Data), the entry picked in it, the
/// TravelStateData they were opened with, and entering the picked space. A subclass sets the
/// list with SetData and says how a picked entry finds its cell.
/// </summary>
public abstract class State_TravelBase : GameState
{
	protected TravelStateData m_TravelData;
	protected List<TravelInfoDataObject> m_Data = new List<TravelInfoDataObject>();
	protected TravelInfoDataObject m_CurrentSelectedData;

	public override void AttachData(object obj)
	{
		m_TravelData = obj as TravelStateData;
	}

	protected override void OnExit()
	{
		Services.TravelManager.CancelCurrentRequest();
		ClearSelection();
	}

	/// <summary>The cell that shows this entry; null when none does.</summary>
	protected abstract TravelScrollItem GetCell(TravelInfoDataObject data);

	/// <summary>Replaces the list; a picked entry that is no longer in it is dropped.</summary>
	protected void SetData(List<TravelInfoDataObject> data)
	{
		m_Data = data ?? new List<TravelInfoDataObject>();
		if (m_CurrentSelectedData != null && !m_Data.Contains(m_CurrentSelectedData))
		{
			m_CurrentSelectedData = null;
		}
	}

	protected void ClearSelection()
	{
		m_CurrentSelectedData = null;
	}

	/// <summary>Picks the cell's entry and moves the mark from the last pick's cell to it; false when the cell has none.</summary>
	protected virtual bool OnCellSelected(TravelScrollItem selectedCell)
	{
		if (selectedCell == null || selectedCell.ItemData == null)
		{
			return false;
		}
		TravelScrollItem previousCell = GetCell(m_CurrentSelectedData);
		if (previousCell != null)
		{
			previousCell.ToggleSelected(false);
		}
		m_CurrentSelectedData = selectedCell.ItemData;
		selectedCell.ToggleSelected(true);
		return true;
	}

	/// <summary>Leaves the screen; the screen that opened it hears it through the data's OnBackPressed.</summary>
	protected virtual void OnBackPressed()
	{
		m_OwningManager.Pop(null);
		m_TravelData?.OnBackPressed?.Invoke();
	}

	/// <summary>
	/// Travels to the picked space: an open space to a random instance of its area path, any
	/// other to the space itself. Nothing happens without a pick.
	/// </summary>
	protected virtual void OnEnterPressed()
	{
		SpaceInfoDataObject space = m_CurrentSelectedData?.GetAs<SpaceInfoDataObject>();
		if (space == null)
		{
			return;
		}
		State_BeginTraveling.SceneJoinData joinData = new State_BeginTraveling.SceneJoinData
		{
			SpaceType = space.SpaceType,
			TravelIntentContext = GetTravelIntentContext(),
		};
		if (space is OpenSpaceInfoDataObject openSpace)
		{
			joinData.AreaPath = openSpace.AreaShopItem?.AreaParams?.AreaPath;
		}
		else
		{
			joinData.AreaId = space.AreaId;
			joinData.OwnerId = space.OwnerId > 0 ? space.OwnerId.ToString() : null;
		}
		OnJoinScene();
		State_BeginTraveling.PushNew(joinData);
	}

	protected void OnVerifyAgePressed()
	{
		State_TravelSocialSpots.OnAgeVerifyPressed();
	}

	/// <summary>How the travel is reported; null sends no travel intent.</summary>
	protected virtual TravelIntentUtils.Context? GetTravelIntentContext()
	{
		return null;
	}

	/// <summary>Called just before a travel from this screen starts.</summary>
	protected virtual void OnJoinScene()
	{
	}
}
