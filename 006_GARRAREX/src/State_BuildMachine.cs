using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using static GARRAREX.Services;

/// <summary>
/// The build machines screen: one cell per machine the player has, each showing what it builds
/// and the time left. Opened from the shop with the item to build, the shop's machine for it
/// shows that item; back closes it.
/// </summary>
public class State_BuildMachine : GameState
{
	private Panel_BuildMachine m_Panel;
	private ShopItem m_Item;

	public State_BuildMachine()
	{
		Id = GetType().Name;
	}

	public override void AttachData(object obj)
	{
		m_Item = obj as ShopItem;
	}

	protected override void OnEnter()
	{
		m_Panel = UIManager.Push<Panel_BuildMachine>();
		m_Panel.OnCellCreated = OnCellCreated;
		m_Panel.OnBackPressed = Close;
		m_Panel.Initialise();
		Services.BuildMachineManager.MachineChanged += OnMachineChanged;
		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, Close);
		Refresh();
	}

	protected override void OnExit()
	{
		Services.BuildMachineManager.MachineChanged -= OnMachineChanged;
		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, false);
			UIManager.Pop(m_Panel, true);
			m_Panel = null;
		}
	}

	private void Refresh()
	{
		int count = Services.BuildMachineManager.Machines.Count;
		m_Panel.SetNoItem(count == 0);
		m_Panel.Refresh(count);
	}

	private void OnMachineChanged(bool finished)
	{
		Refresh();
	}

	private void OnCellCreated(BuildMachineCell cell, int index)
	{
		BuildMachine machine = Services.BuildMachineManager.Machines[index];
		cell.SetMachine(machine);
		if (m_Item != null && machine == Services.BuildMachineManager.GetBuildMachineForShop(m_Item))
		{
			cell.SetItem(m_Item);
		}
		else if (!string.IsNullOrEmpty(machine.ItemId))
		{
			cell.SetItem(Services.Shop.GetItemSync(machine.ItemId));
		}
	}

	private void Close()
	{
		m_OwningManager.PopExact<State_BuildMachine>(null);
	}
}
