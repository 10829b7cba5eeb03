/*
 * Common row data read by the scroller cells: an id and title set at construction, plus a cell
 * size and identifier that each subclass constructor assigns. Exectute does nothing here;
 * subclasses override it to run their callbacks.
 */
using GARRAREX.UI;

public class LiveDrawerScrollerBaseData : iSingleCellInformation, iEnhancedScrollerCellInformation
{
	public string Id { get { return m_Id; } }
	public string Title { get { return m_Title; } }
	public float CellSize { get { return m_CellSize; } set { m_CellSize = value; } }
	public string CellIdentifier { get { return m_CellIdentifier; } set { m_CellIdentifier = value; } }
	
	protected string m_Id = string.Empty;
	protected string m_Title = string.Empty;
	protected float m_CellSize;
	protected string m_CellIdentifier = string.Empty;
	
	public LiveDrawerScrollerBaseData(string id, string title)
	{
		m_Id = id;
		m_Title = title;
	}

	public virtual void Exectute() { }
}
