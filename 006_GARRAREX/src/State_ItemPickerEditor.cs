/*
 * Lets a user edit the filter settings of a nested item picker and see the effect live. The
 * settings are required, excluded, restricted and always-include tags, plus disabled categories.
 * On enter it pushes the editor panel and wires its callbacks. It also starts building a map of
 * tags grouped by prefix, prepares an avatar config for the chosen gender, and pushes
 * State_ItemPicker with shared setup data. Each toggle changes one working list, copies it into
 * m_SetupData.InitialData, and restarts the picker by popping it and pushing it again one frame
 * later. The panel's list view is driven by m_CurrentListData, and the m_Last* fields let search
 * rebuild the last view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BrunoMikoski.AnimationSequencer;
using Brivator;
using States.ItemPicker;
using UnityEngine;
using UnityEngine.Rendering;
using GARRAREX;
using static GARRAREX.StateMachine;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using static State_ProfileEdit2;

public class State_ItemPickerEditor : GameStateWithStateMachine
{
    private const string IdKey = "State_ItemPickerEditor";
	/// <summary>
	/// Used both as the ItemPickerData id and as the id of the category route added to it.
	/// </summary>
	private const string AvakinKey = "TypeAvakin";

	/// <summary>
	/// These three tags form the required list that OnEnter resets on each entry.
	/// </summary>
	private const string BronzeTag = "FEATURE_Fashion_Game_Bronze";
	private const string SilverTag = "FEATURE_Fashion_Game_Silver";
	private const string GoldTag = "FEATURE_Fashion_Game_Gold";
	/// <summary>
	/// OnEnter resets the always-include list to this single tag on each entry.
	/// </summary>
	private const string AlwaysIncludeTag = "FEATURE_Fashion_Game_AlwaysInclude";
	/// <summary>
	/// Effect name passed to AvakinChange each time the editor swaps the avatar config.
	/// </summary>
	private const string AvakinEffect = "Change";

	private Panel_ItemPickerEditor m_Panel;

	private AvakinController m_Controller;
	private AvakinConfig m_CurrentConfig;
	/// <summary>
	/// Static, so it outlives this state instance. It is captured from the controller only while
	/// null, so later entries and gender flips start from that first captured config rather than
	/// re-reading the controller.
	/// </summary>
	private static AvakinConfig m_InitialConfig;

	/// <summary>
	/// Working filter lists. The tag lists reach the picker wrapped in new TagList objects, while
	/// m_DisabledCategories is handed over by reference.
	/// </summary>
	private List<string> m_RequiredTags = new List<string>();
	private List<string> m_RestrictedTags = new List<string>();
	private List<string> m_ExcludedTags = new List<string>();
	private List<string> m_DisabledCategories = new List<string>();
	private List<string> m_AlwaysInclude = new List<string>();

	private ShopItem.eGender m_Gender = ShopItem.eGender.NONE;

	/// <summary>
	/// Rows shown in the panel. Cell-created callbacks index into this list by position, so it must
	/// match what was last passed to Reload or ReloadAtPos.
	/// </summary>
	private List<BaseCellData> m_CurrentListData;
	/// <summary>
	/// Snapshot taken on the first search so repeated searches filter the unsearched list.
	/// OnBackPressed clears it.
	/// </summary>
	private List<BaseCellData> m_SafeListData;

	private ItemPickerSetupData m_SetupData;

	/// <summary>
	/// Maps each tag's text before its first underscore to the full tag names sharing that prefix.
	/// BuildTagMap fills it.
	/// </summary>
	private Dictionary<string, List<string>> m_Tags;

	/// <summary>
	/// Comma-joined lists built by OnOutputPressed and read by the copy handlers. They stay empty
	/// until Output is pressed.
	/// </summary>
	private string m_DisabledCategoryOutput = string.Empty;
	private string m_ExcludedTagsOutput = string.Empty;
	private string m_RestrictedTagsOutput = string.Empty;

	private bool m_Minimised = false;

	public State_ItemPickerEditor()
	{
		Id = IdKey;
	}
	
	protected override void OnEnter()
	{
		base.OnEnter();

		// Removes the "Editing" spinner pushed by UpdateItemPicker once the picker has filtered
		// its items. OnExit and OnSuspend unsubscribe, and OnResume subscribes again.
		BaseItemPickerDataHolder.OnItemDataFiltered += PopSpinner;

		m_Panel = Services.UIManager.Push<Panel_ItemPickerEditor>();
		m_Panel.OnCategoryPressed = OnCategoryPressed;
		m_Panel.OnRequiredAllPressed = OnRequiredAllPressed;
		m_Panel.OnRequiredChosenPressed = OnRequiredChosenPressed;
		m_Panel.OnRequiredCurrentPressed = OnRequiredCurrentPressed;
		m_Panel.OnExludedAllPressed = OnExcludedAllPressed;
		m_Panel.OnExludedChosenPressed = OnExcludedChosenPressed;
		m_Panel.OnExcludedCurrentPressed = OnExcludedCurrentPressed;
		m_Panel.OnRestrictedAllPressed = OnRestrictedAllPressed;
		m_Panel.OnRestrictedChosenPressed = OnRestrictedChosenPressed;
		m_Panel.OnRestrictedCurrentPressed = OnRestrictedCurrentPressed;
		m_Panel.OnAlwaysIncludeAllPressed = OnAlwaysIncludeAllPressed;
		m_Panel.OnAlwaysIncludeChosenPressed = OnAlwaysIncludeChosenPressed;
		m_Panel.OnAlwaysIncludeCurrentPressed = OnAlwaysIncludeCurrentPressed;
		m_Panel.OnClosePressed = OnClosePressed;
		m_Panel.OnBackPressed = OnBackPressed;
		m_Panel.OnMinimisePressed = OnMinimisePressed;
		m_Panel.OnGenderPressed = OnGenderPressed;
		m_Panel.OnOutputPressed = OnOutputPressed;
		m_Panel.OnOutputClosePressed = OnOutputClosePressed;
		m_Panel.OnDisabledCategoriesCopied = OnDisabledCategoriesCopied;
		m_Panel.OnExcludedTagsCopied = OnExcludedTagsCopied;
		m_Panel.OnRestrictedTagsCopied = OnRestrictedTagsCopied;
		m_Panel.OnSearchPressed = OnSearchPressed;
		// The tag map is built across several frames on the panel's coroutine runner, so an "ALL"
		// view opened early can show a partial map.
		m_Panel.StartCoroutine(BuildTagMap());

		Services.UIManager.TopBarManager.ToggleVisiblity("EditorPicker", false);
		m_Controller = FrontendController.FrontEndAvatar.Avakin;

		if(m_InitialConfig == null)
		{
			m_InitialConfig = m_Controller.m_AvakinConfig.Clone();
		}

		// "female" is tested as a substring, so any gender string without it is treated as male.
		m_Gender = m_InitialConfig.Gender.Contains("female") ? ShopItem.eGender.FEMALE : ShopItem.eGender.MALE;
		m_CurrentConfig = PrepareConfig(m_Controller, m_Gender);

		// Shows the prepared config on the avatar before the picker opens.
		m_Controller.AvakinChange(m_CurrentConfig, AvakinEffect);

		// This object is stored in m_SetupData and mutated in place by later toggles and gender
		// flips, then reused on each re-push.
		ItemPickerData initialData = new ItemPickerData(AvakinKey);
		initialData.Snap = ItemPickerData.SnapType.None;
		initialData.ChangeGender(m_Gender);
		initialData.AddRoute(ItemPickerCategoryData.GetCategory(AvakinKey));
		initialData.NextControlledExternally = true;
		initialData.NextActionHasItemChecks = true;

		// Required and always-include lists are reset here, while restricted, excluded and
		// disabled lists keep whatever this instance already held.
		m_AlwaysInclude = new List<string>() { AlwaysIncludeTag };

		m_RequiredTags = new List<string>() { BronzeTag, SilverTag, GoldTag };
		initialData.RequiredTags = new BaseItemPickerData.TagList( m_RequiredTags );
		initialData.AlwaysIncludeTags =  new BaseItemPickerData.TagList( m_AlwaysInclude );
		initialData.RestrictedTags =  new BaseItemPickerData.TagList( m_RestrictedTags );
		initialData.ExcludeTags =  new BaseItemPickerData.TagList( m_ExcludedTags );
		// Assigned by reference, so changes to m_DisabledCategories are seen by InitialData as
		// soon as they happen.
		initialData.DisabledCategoryIds =  m_DisabledCategories;
		initialData.AllowLevelLockedItems =  false;
		initialData.OwnershipCheck = BaseItemPickerData.OwnedState.All;
		
		ItemPickerExternalHandler.LastEnterState = true;

		m_SetupData = new ItemPickerSetupData()
		{
			ItemPickerState = ItemPickerState.Fashion,
			Sort = SortState.Fashion,
			InitialData = initialData,
			Camera = Services.CameraManager.GetCamera(CameraSystem2.eCameraType.Frontend),
			AvakinController = m_Controller,
			ConfigHolder = m_CurrentConfig
		};

		// The picker runs as a child state inside this state's own machine, which UpdateItemPicker
		// pops and pushes.
		m_StateMachine.Push<State_ItemPicker>(m_SetupData);
	}

	protected override void OnExit()
	{
		base.OnExit();

		BaseItemPickerDataHolder.OnItemDataFiltered -= PopSpinner;

		// Restores the top bar that OnEnter hid under the same key.
		Services.UIManager.TopBarManager.ToggleVisiblity("EditorPicker", true);

		if (m_Panel != null)
		{
			Services.UIManager.Pop( m_Panel, true );
		}
	}

	protected override void OnResume()
	{
		base.OnResume();

		BaseItemPickerDataHolder.OnItemDataFiltered += PopSpinner;
	}

	protected override void OnSuspend()
	{
		base.OnSuspend();

		BaseItemPickerDataHolder.OnItemDataFiltered -= PopSpinner;
	}

	/// <summary>
	/// Groups every tag in the lookup table by its text before the first underscore; for example
	/// "FEATURE_Fashion_Game_Gold" goes under key "FEATURE". Tags without an underscore are skipped
	/// but still counted. The loop yields after every 100 tags, so 250 tags yield twice. The
	/// spinner is popped once the loop finishes.
	/// </summary>
	private IEnumerator BuildTagMap()
	{
		int count = 0;
		m_Tags = new Dictionary<string, List<string>>();

		Google.Protobuf.Collections.RepeatedField<string> tags = ShopItem.DefaultLookupTable.TagMap;

		Services.UIManager.PushSpinner("TagHunter", "Gathering Tags");

		for(int i = 0; i < tags.Count; i++)
		{
			if( tags[i].Contains("_") )
			{
				string[] split = tags[i].Split('_');

				if (!m_Tags.ContainsKey(split[0]))
				{
					m_Tags.Add(split[0], new List<string>());
				}

				// Linear duplicate check that keeps each bucket's names distinct.
				if (!m_Tags[split[0]].Contains(tags[i]))
				{
					m_Tags[split[0]].Add(tags[i]);
				}
			}

			count++;

			if(count >= 100)
			{
				LogService.Log( "I = " + i + " / " + tags.Count );
				count = 0;

				yield return null;
			}
		}

		Services.UIManager.PopSpinner("TagHunter");
	}

	/// <summary>
	/// Works in two phases, each yielding every 100 steps. First it turns the given items' tag
	/// indices into distinct tag names through the lookup table. Then it groups those names by
	/// prefix as BuildTagMap does. The spinner is popped before the callback receives the finished
	/// map.
	/// </summary>
	private IEnumerator GetTagMap( List<Inventory.Interfaces.IItemPickerItem> items, Action<Dictionary<string, List<string>>> callback )
	{
		Services.UIManager.PushSpinner("TagHunter", "Gathering Tags");


		int count = 0;
		List<string> tags = new List<string>();
		for(int i = 0; i < items.Count; i++)
		{
			for(int j = 0; j < items[i].Tags.Count; j++)
			{
				string tag = ShopItem.DefaultLookupTable.TagMap[items[i].Tags[j]];

				if( !tags.Contains(tag) )
				{
					tags.Add( tag );
				}
			}
			count++;

			if(count >= 100)
			{
				LogService.Log( "I = " + i + " / " + tags.Count );
				count = 0;

				yield return null;
			}
		}

		Dictionary<string, List<string>> tagMap = new Dictionary<string, List<string>>();

		count = 0;
		for(int i = 0; i < tags.Count; i++)
		{
			if( tags[i].Contains("_") )
			{
				string[] split = tags[i].Split('_');

				if (!tagMap.ContainsKey(split[0]))
				{
					tagMap.Add(split[0], new List<string>());
				}

				if (!tagMap[split[0]].Contains(tags[i]))
				{
					tagMap[split[0]].Add(tags[i]);
				}
			}

			count++;

			if(count >= 100)
			{
				LogService.Log( "I = " + i + " / " + tags.Count );
				count = 0;

				yield return null;
			}
		}

		Services.UIManager.PopSpinner("TagHunter");

		callback.AttemptInvoke( tagMap );
	}

	private void OnClosePressed()
	{
		// Closes the editor itself. OnExit then unsubscribes and pops the panel.
		m_OwningManager.Pop();
	}

	private void OnBackPressed()
	{
		// The next search then snapshots whichever list is current at that time.
		m_SafeListData = null;

		m_Panel.ShowButtons();
	}

	private void OnMinimisePressed()
	{
		m_Minimised = !m_Minimised;

		if(m_Minimised)
		{
			m_Panel.Minimise();
		}
		else
		{
			m_Panel.Maximise();
		}
	}

    private void OnGenderPressed()
    {
		// Flips between male and female; a value of NONE would become MALE.
		m_Gender = m_Gender == ShopItem.eGender.MALE ? ShopItem.eGender.FEMALE : ShopItem.eGender.MALE;

		m_Controller = FrontendController.FrontEndAvatar.Avakin;
		m_CurrentConfig = PrepareConfig(m_Controller, m_Gender);

        m_Controller.AvakinChange(m_CurrentConfig, AvakinEffect);
		// Updates the shared setup so the re-pushed picker uses the new gender, controller and
		// config.
		m_SetupData.InitialData.ChangeGender(m_Gender);
		m_SetupData.AvakinController = m_Controller;
		m_SetupData.ConfigHolder = m_CurrentConfig;

		// Returns the panel to its button view, since any open list may describe the previous
		// gender's items.
		m_Panel.ShowButtons();

		m_Panel.StartCoroutine(UpdateItemPicker());
    }

	/// <summary>
	/// Joins each list with commas and no spaces; for example ["Hats","Shoes"] becomes "Hats,Shoes"
	/// and an empty list becomes an empty string. The results are cached for the copy buttons and
	/// put into the panel's inputs.
	/// </summary>
	private void OnOutputPressed()
	{
		m_Panel.ToggleOutput(true);

		m_DisabledCategoryOutput = string.Empty;
		for(int i = 0; i < m_DisabledCategories.Count; i++)
		{
			if(i > 0)
			{
				m_DisabledCategoryOutput += ",";
			}

			m_DisabledCategoryOutput += m_DisabledCategories[i];
		}

		m_ExcludedTagsOutput = string.Empty;
		for(int i = 0; i < m_ExcludedTags.Count; i++)
		{
			if(i > 0)
			{
				m_ExcludedTagsOutput += ",";
			}

			m_ExcludedTagsOutput += m_ExcludedTags[i];
		}

		m_RestrictedTagsOutput = string.Empty;
		for(int i = 0; i < m_RestrictedTags.Count; i++)
		{
			if(i > 0)
			{
				m_RestrictedTagsOutput += ",";
			}
			
			m_RestrictedTagsOutput += m_RestrictedTags[i];
		}

		m_Panel.SetDisabledCategoryInput( m_DisabledCategoryOutput );
		m_Panel.SetExcludedInput( m_ExcludedTagsOutput );
		m_Panel.SetRestrictedInput( m_RestrictedTagsOutput );
	}

    /// <summary>
    /// Each cell's Id and data are the string itself. HandleDropDownPress and the tick checks match
    /// rows by that Id.
    /// </summary>
    private static List<BaseCellData> MakeCatListFromStringList( List<string> data, Action<string> onCatPressed )
    {
        List<BaseCellData> output = new List<BaseCellData>();

        for (int i = 0; i < data.Count; i++)
        {
            TypedCellData<string> cellData = new TypedCellData<string>(data[i], 80, "Category");
            cellData.SetData(data[i]);
            cellData.OnPressed = onCatPressed;

            output.Add(cellData);
        }

        return output;
    }

	/// <summary>
	/// Returns false when the cell is not a category cell, leaving it untouched. The GameObject is
	/// named after the id.
	/// </summary>
	private static bool InitialiseCategoryCell( ItemPickerEditorBaseCell cell, string id, BaseCellData data, bool tickEnabled )
	{
        ItemPickerEditorCategory cat = cell as ItemPickerEditorCategory;
        if (cat != null)
        {
            cat.name = id;
            cat.gameObject.SetActive(true);

            cat.Initialise(data);
			cat.SetTick( tickEnabled );
            return true;
        }

		return false;
	}

	/// <summary>
	/// Returns false when the cell is not a dropdown, so callers fall back to
	/// InitialiseCategoryCell.
	/// </summary>
	private static bool InitialIseDropdownCell( ItemPickerEditorBaseCell cell, string id, BaseCellData data )
	{
        ItemPickerEditorDropdown dropdown = cell as ItemPickerEditorDropdown;
        if (dropdown != null)
        {
            dropdown.name = id;
            dropdown.gameObject.SetActive(true);

            dropdown.Initialise(data);
            return true;
        }

		return false;
	}

	/// <summary>
	/// Remember the last list view's cell maker, press handler and title so OnSearchPressed can
	/// show its results in that same view.
	/// </summary>
	private string m_LastTitle = string.Empty;
	private Action<ItemPickerEditorBaseCell, int> m_LastCellMaker; 
	private Action<string> m_LastCellPressed;

	/// <summary>
	/// Shows one collapsible dropdown per prefix group from the full tag map.
	/// </summary>
	private void OnAllPressed(Action<ItemPickerEditorBaseCell, int> cellMaker, string title, Action<string> onPressed)
	{
		m_LastCellMaker = cellMaker;
		m_LastCellPressed = onPressed;
		m_LastTitle = title;

		m_Panel.OnCellCreated = cellMaker;
		m_Panel.EnableFilter( title );
        MakeDropdown(m_Tags, onPressed);
	}

	/// <summary>
	/// Shows the chosen tags as a flat list of toggleable rows. OnSearchPressed also uses it to
	/// display search matches.
	/// </summary>
	private void OnChosenPressed(Action<ItemPickerEditorBaseCell, int> cellMaker, string title, List<string> chosen, Action<string> onPressed)
	{
		m_LastCellMaker = cellMaker;
		m_LastCellPressed = onPressed;
		m_LastTitle = title;

		m_Panel.OnCellCreated = cellMaker;
		m_Panel.EnableFilter( title );

        m_CurrentListData = new List<BaseCellData>();
        m_CurrentListData = MakeCatListFromStringList(chosen, onPressed);

		m_Panel.Reload(m_CurrentListData.CastToInterface<BaseCellData>());
	}

	/// <summary>
	/// Uses the tags on the items the picker's data holder currently returns. m_CurrentListData
	/// stays empty until the GetTagMap coroutine delivers the map and MakeDropdown reloads the
	/// view.
	/// </summary>
	private void OnCurrentPressed(Action<ItemPickerEditorBaseCell, int> cellMaker, string title, Action<string> onPressed)
	{
		m_LastCellMaker = cellMaker;
		m_LastCellPressed = onPressed;
		m_LastTitle = title;

		m_Panel.OnCellCreated = cellMaker;
		m_Panel.EnableFilter( title );

        m_CurrentListData = new List<BaseCellData>();

		List<Inventory.Interfaces.IItemPickerItem> items = ItemPickerExternalHandler.DataHolder.GetItems(true, false);
		m_Panel.StartCoroutine( GetTagMap(items, (tagMap) =>
		{
        	MakeDropdown(tagMap, onPressed); 
		}));
	}

    /// <summary>
    /// One dropdown row per prefix key. Pressing a row expands or collapses its tags through
    /// HandleDropDownPress.
    /// </summary>
    private void MakeDropdown(Dictionary<string, List<string>> tags, Action<string> onCategoryPressed)
    {
        m_CurrentListData = new List<BaseCellData>();
        foreach (var key in tags.Keys)
        {
            TypedCellData<DropDownData<List<string>>> cellData = new TypedCellData<DropDownData<List<string>>>(key, 60, "Dropdown");
            cellData.SetData(new DropDownData<List<string>>() { Id = key, Data = tags[key] });
            cellData.OnPressed = (data) => HandleDropDownPress(data, onCategoryPressed); 

            m_CurrentListData.Add(cellData);
        }

        m_Panel.Reload(m_CurrentListData.CastToInterface<BaseCellData>());
    }

    /// <summary>
    /// A group counts as expanded when its first tag is already a row. If not, its tags are
    /// inserted right after the dropdown row; [A, B] with A holding [A_x, A_y] becomes [A, A_x,
    /// A_y, B]. If the dropdown id is missing, FindIndex gives -1 and the rows go at index 0.
    /// Otherwise every row whose Id matches one of the group's tags is removed.
    /// </summary>
    private void HandleDropDownPress(DropDownData<List<string>> data, Action<string> onCatPressed)
    {
        if (data == null || data.Data == null || data.Data.Count <= 0)
        {
            return;
        }

        if (m_CurrentListData.Find((c) => c.Id == data.Data[0]) == null)
        {
            int sliceIndex = m_CurrentListData.FindIndex((c) => c.Id == data.Id) + 1;
            m_CurrentListData.InsertRange(sliceIndex, MakeCatListFromStringList(data.Data, onCatPressed));
            m_Panel.ReloadAtPos(m_CurrentListData.CastToInterface<BaseCellData>());
        }
        else
        {
            for (int i = 0; i < data.Data.Count; i++)
            {
                m_CurrentListData.RemoveAll((c) => c.Id == data.Data[i]);
            }

            m_Panel.ReloadAtPos(m_CurrentListData.CastToInterface<BaseCellData>());
        }
    }

    /// <summary>
    /// The tick means enabled, so it is set only when the id is absent from the disabled list.
    /// </summary>
    private void OnCategoryCellCreated(ItemPickerEditorBaseCell cell, int index)
    {
        InitialiseCategoryCell( cell, m_CurrentListData[index].Id, m_CurrentListData[index], !m_DisabledCategories.Contains(m_CurrentListData[index].Id) );
    }

	/// <summary>
	/// Lists all picker categories as cells. m_LastCellPressed takes a string id so that search
	/// results, which are plain strings, can be mapped back through OnCategoryIdPressed.
	/// </summary>
	private void OnCategoryPressed()
	{
		m_LastCellMaker = OnCategoryCellCreated;
		m_LastCellPressed = OnCategoryIdPressed;
		m_LastTitle = "Disabled Category";

		m_Panel.OnCellCreated = OnCategoryCellCreated;

		m_Panel.EnableFilter( "Disabled Category" );

		m_CurrentListData = new List<BaseCellData>();

		List<ItemPickerCategory> categories = ItemPickerCategoryData.GetCategories();

		for(int i = 0; i < categories.Count; i++)
		{
			TypedCellData<ItemPickerCategory> cellData = new TypedCellData<ItemPickerCategory>( categories[i].Id, 80, "Category" );
			cellData.SetData( categories[i] );
			cellData.OnPressed = OnCategoryCellPressed;

			m_CurrentListData.Add( cellData );
		}

		m_Panel.Reload( m_CurrentListData.CastToInterface<BaseCellData>() );
	}

	private void OnCategoryIdPressed( string id )
	{
		ItemPickerCategory category = ItemPickerCategoryData.GetCategory( id );
		if( category != null )
		{
			OnCategoryCellPressed( category );
		}
	}

	private void OnCategoryCellPressed( ItemPickerCategory category )
	{
		// flipEnabled is set because the list holds disabled ids while the tick shows enabled
		// ones.
		UpdateDataList( category.Id, m_DisabledCategories, true );

		m_SetupData.InitialData.DisabledCategoryIds = m_DisabledCategories;

		m_Panel.StartCoroutine(UpdateItemPicker());
	}

    /// <summary>
    /// Dropdown rows are initialised as dropdowns. Other rows become category cells ticked when
    /// their id is in the required list.
    /// </summary>
    private void OnRequiredCellMade(ItemPickerEditorBaseCell cell, int index)
    {
        if( !InitialIseDropdownCell( cell, m_CurrentListData[index].Id, m_CurrentListData[index] ) )
        {
            InitialiseCategoryCell( cell, m_CurrentListData[index].Id, m_CurrentListData[index], m_RequiredTags.Contains(m_CurrentListData[index].Id) );
        }
    }

	private void OnRequiredAllPressed()
	{
		OnAllPressed(OnRequiredCellMade, "Required Tags - ALL", OnRequiredTagPressed);
	}

	private void OnRequiredChosenPressed()
	{
		OnChosenPressed(OnRequiredCellMade, "Required Tags - CHOSEN", m_RequiredTags, OnRequiredTagPressed);
	}

	private void OnRequiredCurrentPressed()
	{
		OnCurrentPressed(OnRequiredCellMade, "Required Tags - CURRENT", OnRequiredTagPressed);
	}

	private void OnRequiredTagPressed( string tag )
	{
		UpdateDataList( tag, m_RequiredTags );

		// An empty list is passed to the picker as null rather than as an empty TagList.
		m_SetupData.InitialData.RequiredTags = m_RequiredTags.Count > 0 ? new BaseItemPickerData.TagList( m_RequiredTags ) : null;

        m_Panel.StartCoroutine(UpdateItemPicker());
	}

    private void OnExcludedCellMade(ItemPickerEditorBaseCell cell, int index)
    {
        if( !InitialIseDropdownCell( cell, m_CurrentListData[index].Id, m_CurrentListData[index] ) )
        {
            InitialiseCategoryCell( cell, m_CurrentListData[index].Id, m_CurrentListData[index], m_ExcludedTags.Contains(m_CurrentListData[index].Id) );
        }
    }

	private void OnExcludedAllPressed()
	{
		OnAllPressed(OnExcludedCellMade, "Excluded Tags - ALL", OnExcludedTagPressed);
	}

	private void OnExcludedChosenPressed()
	{
		OnChosenPressed(OnExcludedCellMade, "Excluded Tags - CHOSEN", m_ExcludedTags, OnExcludedTagPressed);
	}

	private void OnExcludedCurrentPressed()
	{
		OnCurrentPressed(OnExcludedCellMade, "Excluded Tags - CURRENT", OnExcludedTagPressed);
	}

	private void OnExcludedTagPressed( string tag )
	{
		UpdateDataList( tag, m_ExcludedTags );

		// An empty list is passed as null, as with the required tags.
		m_SetupData.InitialData.ExcludeTags = m_ExcludedTags.Count > 0 ? new BaseItemPickerData.TagList( m_ExcludedTags ) : null;

        m_Panel.StartCoroutine(UpdateItemPicker());
	}

    private void OnRestrictedCellMade(ItemPickerEditorBaseCell cell, int index)
    {
        if( !InitialIseDropdownCell( cell, m_CurrentListData[index].Id, m_CurrentListData[index] ) )
        {
            InitialiseCategoryCell( cell, m_CurrentListData[index].Id, m_CurrentListData[index], m_RestrictedTags.Contains(m_CurrentListData[index].Id) );
        }
    }

	private void OnRestrictedAllPressed()
	{
		OnAllPressed(OnRestrictedCellMade, "Restricted Tags - ALL", OnRestrictedTagPressed);
	}

	private void OnRestrictedChosenPressed()
	{
		OnChosenPressed(OnRestrictedCellMade, "Restricted Tags - CHOSEN", m_RestrictedTags, OnRestrictedTagPressed);
	}

	private void OnRestrictedCurrentPressed()
	{
		OnCurrentPressed(OnRestrictedCellMade, "Restricted Tags - CURRENT", OnRestrictedTagPressed);
	}

	private void OnRestrictedTagPressed( string tag )
	{
		UpdateDataList( tag, m_RestrictedTags );

		// An empty list is passed as null, as with the required tags.
		m_SetupData.InitialData.RestrictedTags = m_RestrictedTags.Count > 0 ? new BaseItemPickerData.TagList( m_RestrictedTags ) : null;

        m_Panel.StartCoroutine(UpdateItemPicker());
	}

    private void OnAlwaysIncludeCellMade(ItemPickerEditorBaseCell cell, int index)
    {
        if( !InitialIseDropdownCell( cell, m_CurrentListData[index].Id, m_CurrentListData[index] ) )
        {
            InitialiseCategoryCell( cell, m_CurrentListData[index].Id, m_CurrentListData[index], m_AlwaysInclude.Contains(m_CurrentListData[index].Id) );
        }
    }

	private void OnAlwaysIncludeAllPressed()
	{
		OnAllPressed(OnAlwaysIncludeCellMade, "Always Include Tags - ALL", OnAlwaysIncludeTagPressed);
	}

	private void OnAlwaysIncludeChosenPressed()
	{
		OnChosenPressed(OnAlwaysIncludeCellMade, "Always Include Tags - CHOSEN", m_AlwaysInclude, OnAlwaysIncludeTagPressed);
	}

	private void OnAlwaysIncludeCurrentPressed()
	{
		OnCurrentPressed(OnAlwaysIncludeCellMade, "Always Include Tags - CURRENT", OnAlwaysIncludeTagPressed);
	}

	private void OnAlwaysIncludeTagPressed( string tag )
	{
		UpdateDataList( tag, m_AlwaysInclude );

		// An empty list is passed as null. Removing the default always-include tag can therefore
		// clear the setting entirely.
		m_SetupData.InitialData.AlwaysIncludeTags = m_AlwaysInclude.Count > 0 ? new BaseItemPickerData.TagList( m_AlwaysInclude ) : null;

        m_Panel.StartCoroutine(UpdateItemPicker());
	}

	private void PopSpinner()
	{
		// Pairs with the "Editing" spinner pushed by UpdateItemPicker.
		Services.UIManager.PopSpinner("Editing");
	}

	/// <summary>
	/// Toggles value's membership in values and sets the tick on the cell found for value to match.
	/// If flipEnabled is set, the tick is inverted: removing "Hats" from the disabled list gives
	/// enabled false, flipped to a shown tick. If no cell is found, only the list changes.
	/// </summary>
	private void UpdateDataList( string value, List<string> values, bool flipEnabled = false )
	{
		bool enabled = false;
		if( !values.Contains( value ) )
		{
			values.Add( value );
			enabled = true;
		}
		else
		{
			values.Remove( value );
			enabled = false;
		}

		if(flipEnabled)
		{
			enabled = !enabled;
		}

		ItemPickerEditorCategory cat = m_Panel.GetCell<ItemPickerEditorCategory>( value );

		if(cat != null)
		{
			cat.SetTick( enabled );
		}
	}

	/// <summary>
	/// Restarts the child picker so it rebuilds from the mutated m_SetupData. The one-frame wait
	/// separates the pop from the push. The spinner pushed here is removed by PopSpinner when the
	/// new picker has filtered its data.
	/// </summary>
	private IEnumerator UpdateItemPicker()
	{
		Services.UIManager.PushSpinner("Editing", "");

		m_StateMachine.Pop(null, true);

		yield return null;

		m_StateMachine.Push<State_ItemPicker>(m_SetupData);
	}

	/// <summary>
	/// Clones the initial config when its gender matches the desired one, otherwise loads a config
	/// of the other gender. A gender other than male or female returns null.
	/// </summary>
	private AvakinConfig PrepareConfig( AvakinController controller, ShopItem.eGender desired )
	{
		if(desired == ShopItem.eGender.FEMALE)
		{
			return m_InitialConfig.IsFemale ? m_InitialConfig.Clone() : GetCorrectConfig( "female01" );
		}
		else if(desired == ShopItem.eGender.MALE)
		{
			return m_InitialConfig.IsFemale ? GetCorrectConfig( "male01" ) : m_InitialConfig.Clone();
		}

		return null;
	}

	/// <summary>
	/// Sorts a copy of the user's configs by RootId, so the match is the lowest RootId with that
	/// exact gender string and the service's own order is left unchanged. With no match it builds a
	/// new config from the gender string alone.
	/// </summary>
	private static AvakinConfig GetCorrectConfig( string desiredGender )
	{
		List<ConfigHolder> configs = new List<ConfigHolder>(Services.User.Configs);
		configs.Sort( (x, y) => x.RootId.CompareTo( y.RootId ) );
		for ( int i = 0; i < configs.Count; i++ )
		{
			if( configs[i].Config.Gender == desiredGender )
			{
				return configs[i].Config.Clone();
			}
		}

		return new AvakinConfig( new AvakinConfigJson( desiredGender ) );
	}

	private void OnOutputClosePressed()
	{
		m_Panel.ToggleOutput(false);
	}

	private void OnDisabledCategoriesCopied()
	{
		// Holds an empty string until Output has been pressed at least once.
		GUIUtility.systemCopyBuffer = m_DisabledCategoryOutput;
	}

	private void OnExcludedTagsCopied()
	{
		GUIUtility.systemCopyBuffer = m_ExcludedTagsOutput;
	}

	private void OnRestrictedTagsCopied()
	{
		GUIUtility.systemCopyBuffer = m_RestrictedTagsOutput;
	}

	/// <summary>
	/// Matching is a case-sensitive substring test, with duplicates skipped. Dropdown rows
	/// contribute their child tags rather than their key, string rows contribute their text, and
	/// category rows contribute their Id. Matches are shown as a flat list in the last view.
	/// Because the snapshot is kept until Back, a second search filters the original list, not the
	/// previous results.
	/// </summary>
	private void OnSearchPressed( string searchTerm )
	{
		if( m_SafeListData == null )
		{
			m_SafeListData = new List<BaseCellData>(m_CurrentListData);
		}

		List<string> matches = new List<string>();
		for(int i = 0; i < m_SafeListData.Count; i++)
		{
			TypedCellData<DropDownData<List<string>>> dropdown = m_SafeListData[i] as TypedCellData<DropDownData<List<string>>>;
			if(dropdown != null)
			{
				for(int j = 0; j < dropdown.Data.Data.Count; j++)
				{
					if(dropdown.Data.Data[j].Contains(searchTerm) && !matches.Contains(dropdown.Data.Data[j]))
					{
						matches.Add(dropdown.Data.Data[j]);
					}
				}

				continue;
			}

			TypedCellData<string> category = m_SafeListData[i] as TypedCellData<string>;
			if(category != null)
			{
				if(category.Data.Contains(searchTerm) && !matches.Contains(category.Data))
				{
					matches.Add(category.Data);
				}

				continue;
			}

			TypedCellData<ItemPickerCategory> pickerCategory = m_SafeListData[i] as TypedCellData<ItemPickerCategory>;
			if(pickerCategory != null && pickerCategory.Data != null)
			{
				if(pickerCategory.Data.Id.Contains(searchTerm) && !matches.Contains(pickerCategory.Data.Id))
				{
					matches.Add(pickerCategory.Data.Id);
				}
			}
		}

		// The title gains the search term, but m_LastTitle keeps the plain title for the next
		// search.
		OnChosenPressed( m_LastCellMaker, m_LastTitle + ": Search for " + searchTerm, matches, m_LastCellPressed );
	}
}
