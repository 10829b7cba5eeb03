/*
 * Marketplace purchase panel: Initialise stores the cost type and amount, positions the panel and
 * changes its state, and SetupItem passes the stored cost to m_Cost.
 */
namespace UI.Overhaul.Panel.Marketplace
{
	using GARRAREX.UI.Panels;

	public class Panel_MarketplacePurchase : Panel_ItemPickerPurchase
	{
		private int		m_ItemCost;
		private string	m_ItemCostType;

		public void Initialise(string costType, int cost, State state, Pos pos = Pos.Center)
		{
			m_ItemCostType	= costType;
			m_ItemCost		= cost;

			PositionPanel(pos);
			ChangeState(state);
		}

		public void InitialiseOverride(string costType, int cost, State state, Pos pos, string overrideText = "")
		{
			// Set before Initialise so the text is in place when ChangeState runs.
			m_OverrideText = overrideText;
			Initialise(costType, cost, state, pos);
		}

		protected override void SetupItem() => m_Cost.InitialiseDefinition(m_ItemCostType, m_ItemCost, false, false);
	}
}
