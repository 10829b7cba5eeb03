/*
 * Shows the player's build machines and lets them start or collect builds. OnEnter pushes the
 * panel, subscribes to MachineChanged and calls Refresh. Refresh has the panel rebuild one cell
 * per machine, and the panel hands each cell back to OnCellCreated. There each cell is set up as
 * idle, ready to build the shop item, building or finished. ActiveUpdate re-runs Refresh about
 * once a second while a countdown is live. OnPrimary starts a build or collects one, and OnExit
 * unsubscribes and pops the panel in the reverse order.
 */
using System;
using System.Collections.Generic;
using GARRAREX;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using static GARRAREX.Services;

/// <summary>
/// The build machines screen: one cell per machine the player has, each showing what it builds
/// and the time left. Opened from the shop with the item to build, the shop's machine for it
/// shows that item with its Build button; a machine done building offers Collect; back closes it.
/// </summary>
public class State_BuildMachine : GameState
{
	private Panel_BuildMachine m_Panel;
	private ShopItem m_Item;
	/// <summary>
	/// Unscaled time of the next countdown check; it starts at zero, so the first ActiveUpdate
	/// checks at once.
	/// </summary>
	private float m_NextRefresh;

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
		// The build-time advert: with no advert to show, its button says so.
		m_Panel.SetAdvertButtonShine(false);
		if (!Adverts.AdvertManager.IsAdvertAvailable())
		{
			m_Panel.SetAdvertNotAvailable();
		}
		Services.BuildMachineManager.MachineChanged += OnMachineChanged;
		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, Close);
		Refresh();
	}

	protected override void OnExit()
	{
		// Without this unsubscribe the handler would still call Refresh after m_Panel is set to
		// null below.
		Services.BuildMachineManager.MachineChanged -= OnMachineChanged;
		if (m_Panel != null)
		{
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, false);
			UIManager.Pop(m_Panel, true);
			m_Panel = null;
		}
	}

	/// <summary>Once a second, while a machine is building, the cells show the time left again.</summary>
	protected override void ActiveUpdate()
	{
		// Unscaled time keeps the one-second cadence even when the time scale is changed or
		// paused.
		if (m_Panel == null || UnityEngine.Time.unscaledTime < m_NextRefresh)
		{
			return;
		}
		m_NextRefresh = UnityEngine.Time.unscaledTime + 1f;
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		foreach (BuildMachine machine in Services.BuildMachineManager.Machines)
		{
			// The extra second lets the cell refresh once just after the finish, so it turns to
			// Collect. With FinishAt 100, now 101 still refreshes; at now 102 this machine stops
			// triggering refreshes.
			if (!string.IsNullOrEmpty(machine.ItemId) && machine.FinishAt >= now - 1)
			{
				Refresh();
				return;
			}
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
		// The index follows the manager's Machines order, because Refresh passed its Count to the
		// panel.
		BuildMachine machine = Services.BuildMachineManager.Machines[index];
		cell.SetMachine(machine);
		cell.OnPrimary = OnPrimary;
		cell.LeftButtonSection.Setup(null);
		cell.RightButtonSection.Setup(null);
		cell.FullBannerSection.Setup(null);
		cell.LeftBannerSection.Setup(null);
		cell.RightBannerSection.Setup(null);

		ShopItem item = null;
		if (string.IsNullOrEmpty(machine.ItemId))
		{
			// Only the idle machine the shop assigns to m_Item offers it, and any other idle
			// machine stays idle.
			if (m_Item != null && machine == Services.BuildMachineManager.GetBuildMachineForShop(m_Item))
			{
				item = m_Item;
			}
		}
		else
		{
			item = Services.Shop.GetItemSync(machine.ItemId);
		}
		cell.SetItem(item);

		if (item == null)
		{
			// An idle machine with nothing to build.
			cell.SetTitle(Brivator.Localisation.GetText("BuildMachine_Idle"));
			cell.SetDescription(string.Empty);
			cell.UpdateTimers(false);
			cell.FullButtonSection.Setup(null);
			return;
		}

		cell.SetTitle(item.Name);
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		if (string.IsNullOrEmpty(machine.ItemId))
		{
			// The item from the shop, ready to be built: its build time and price.
			cell.SetDescription(BuildMachineCell.GetColouredTimeString(GARRAREX.BuildMachineManager.GetTimeRemainingText(item.BuildTime), false));
			cell.UpdateTimers(false);
			cell.UpdateProgessFill(0f);
			cell.FullButtonSection.Setup(new BuildMachineCell.ButtonSection.Data
			{
				ButtonLabel = Brivator.Localisation.GetText("BuildMachine_Build") + " " + item.Cost,
				ButtonIcon = m_Panel.GetCostSprite(item.CostType)
			});
		}
		else if (machine.IsFinished(now))
		{
			cell.SetDescription(Brivator.Localisation.GetText("BuildMachine_Built"));
			cell.UpdateTimers(false);
			cell.UpdateProgessFill(1f);
			cell.FullButtonSection.Setup(new BuildMachineCell.ButtonSection.Data
			{
				ButtonLabel = Brivator.Localisation.GetText("BuildMachine_Collect"),
				Highlights = true
			});
		}
		else
		{
			// Seconds left until FinishAt, truncated to int.
			int left = (int)(machine.FinishAt - now);
			cell.SetDescription(string.Empty);
			cell.UpdateTimers(true, GARRAREX.BuildMachineManager.GetTimeRemainingText(left), LocalisationKeys.BuildTimeRemaining.LocaliseWithReplacement(LocalisationReplacements.TIME, GARRAREX.BuildMachineManager.GetTimeRemainingText(left)));
			// The fill is the fraction done: BuildTime 600 with 150 left gives 1 - 0.25 = 0.75. A
			// zero build time gives 0 instead of dividing by zero.
			cell.UpdateProgessFill(item.BuildTime > 0 ? 1f - (float)left / item.BuildTime : 0f);
			cell.FullButtonSection.Setup(null);
		}
	}

	private void OnPrimary(BuildMachine machine)
	{
		if (string.IsNullOrEmpty(machine.ItemId))
		{
			if (m_Item == null)
			{
				return;
			}
			ShopItem item = m_Item;
			// The item is copied before the call, so the callback reports on what was pressed even
			// if m_Item changes meanwhile.
			Services.BuildMachineManager.StartBuilding(machine, item, (success, status) =>
			{
				if (success)
				{
					// After a successful start, the next refresh no longer offers Build for this
					// item.
					m_Item = null;
				}
				else
				{
					// A 402 status picks the no-funds text, and any other failure gets the generic
					// one.
					UIManager.ShowFeedback(Brivator.Localisation.GetText(status == 402 ? "BuildMachine_NoFunds" : "BuildMachine_StartFailed"));
				}
			});
		}
		else if (machine.IsFinished(DateTimeOffset.UtcNow.ToUnixTimeSeconds()))
		{
			// The item is looked up before Collect, so the award panel can name it when the
			// callback succeeds.
			ShopItem item = Services.Shop.GetItemSync(machine.ItemId);
			Services.BuildMachineManager.Collect(machine, success =>
			{
				if (success && item != null)
				{
					UIManager.Push<Panel_AwardItem>().Initialise(item.Name, new List<BaseClaimData> { new ShopClaimData(new List<ShopItem> { item }) });
				}
			});
		}
	}

	private void Close()
	{
		// Popping this state runs OnExit, which unsubscribes and removes the panel.
		m_OwningManager.PopExact<State_BuildMachine>(null);
	}
}
