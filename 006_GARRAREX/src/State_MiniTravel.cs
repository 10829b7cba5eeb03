/*
 * Drives a mini-travel picker screen from a loosely typed dictionary payload.
 * StateData.Deserialize turns the payload into header, button, corner-flag and entry data, and
 * AttachData converts the entries into a parallel list of cell data, resolving each entry's corner
 * key against the flag table. OnEnter pushes the panel, wires its callbacks and shows the selected
 * entry's details. Cell presses move the selection and refresh the detail view. The action and
 * close buttons only forward to the delegates supplied in StateData; the panel is popped in
 * OnExit.
 */
using GARRAREX;
using GARRAREX.IAP;
using System;
using System.Collections.Generic;
using static LifeClient;
using GARRAREX.Utils.Extensions;
using GARRAREX.UI.Panels;
using static GARRAREX.Services;
using UnityEngine;

public class State_MiniTravel : GameState
{
    public class StateData
    {
        public string HeaderIconUrl;
        public string HeaderBannerUrl;
        public string HeaderMajorText;
        public string HeaderMinorText;

        public string ActionButtonText;
        public Color ActionButtonTextColor;
        public Color ActionButtonColor;

        public Dictionary<string, CornerData> FlagDataList;
        public List<EntryData> EntryDataList;
        public string ConfirmRef;
        public string CloseRef;

        public Action OnClosePressedEvent;
        public Action<string> OnActionPressedEvent;
        public int Selected;

        public static StateData Deserialize(IDictionary<string, object> dict)
        {
            var stateData = new StateData();
            Dictionary<string, object> subDict = null;
            string value = null;

            // The selected entry is named by id here and turned into a list position once the
            // entries are parsed below.
            dict.GetValidEntry("selected", out string selectedId);

            if (dict.GetValidEntry("icon_defs", out subDict))
            {
                stateData.FlagDataList = new Dictionary<string, CornerData>();

                // Keys come from a dictionary, so Add cannot meet a duplicate key; values that are
                // not dictionaries are skipped.
                foreach(var kv in subDict)
                {
                    var valueDict = kv.Value as Dictionary<string, object>;
                    if(valueDict != null)
                        stateData.FlagDataList.Add(kv.Key, CornerData.Deserialize(valueDict));
                }
            }

            if (dict.GetValidEntry("header", out subDict))
            {
                subDict.GetValidEntry("background_url", out stateData.HeaderBannerUrl);
                subDict.GetValidEntry("icon_url", out stateData.HeaderIconUrl);
                subDict.GetValidEntry("major_text", out stateData.HeaderMajorText);
                subDict.GetValidEntry("minor_text", out stateData.HeaderMinorText);
            }

            if(dict.GetValidEntry("entries", out object[] entries))
            {
                // Capacity is only a hint: non-dictionary items are skipped, so the list can end
                // up shorter than the array.
                stateData.EntryDataList = new List<EntryData>(entries.Length);
                for (int i = 0; i < entries.Length; i++)
                {
                    subDict = entries[i] as Dictionary<string, object>;
                    if (subDict != null)
                    {
                        var entryData = EntryData.Deserialize(subDict);
                        stateData.EntryDataList.Add(entryData);
                        // Selected is a position in EntryDataList, not in the raw array. For [dict
                        // a, "x", dict b] with selected "b", Selected becomes 1, not 2. With no
                        // match it stays 0; if ids repeat, the last match wins.
                        if (selectedId == entryData.Id)
                            stateData.Selected = stateData.EntryDataList.Count - 1;
                    }
                }
            }

            if (dict.GetValidEntry("confirm_button", out subDict))
            {
                subDict.GetValidEntry("text", out string buttonText);
                stateData.ActionButtonText = buttonText;

                // The colours are only assigned when present; otherwise they keep the default
                // Color, which is all zeros (transparent black).
                if(subDict.GetValidEntry("text_color", out value))
                    stateData.ActionButtonTextColor = value.FromHexString();
                if(subDict.GetValidEntry("background_color", out value))
                    stateData.ActionButtonColor = value.FromHexString();

            }

            dict.GetValidEntry("confirm_ref", out stateData.ConfirmRef);
            dict.GetValidEntry("close_ref", out stateData.CloseRef);

            return stateData;
        }
    }

    public class EntryData
    {
        public string Id;
        public string Name;
        public string Type;
        public string Description;
        public string ThumbnailUrl;
        public string MainImageUrl;
        public string CornerDef;
        public bool Interactable;

        public static EntryData Deserialize(IDictionary<string, object> dict)
        {
            EntryData entryData = new EntryData();
            dict.GetValidEntry("id", out string id);
            entryData.Id = id;
            dict.GetValidEntry("name", out string name);
            entryData.Name = name;
            dict.GetValidEntry("type", out string itemType);
            entryData.Type = itemType;
            dict.GetValidEntry("thumbnail_url", out string iconUrl);
            entryData.ThumbnailUrl = iconUrl;
            dict.GetValidEntry("description", out string description);
            entryData.Description = description;
            dict.GetValidEntry("preview_url", out string imageUrl);
            entryData.MainImageUrl = imageUrl;
            // The trailing false is passed in as a default, so a payload without "interactable"
            // can yield a disabled action button.
            dict.GetValidEntry("interactable", out bool interactable, false);
            entryData.Interactable = interactable;
            dict.GetValidEntry("icon_def", out string iconDef);
            entryData.CornerDef = iconDef;
            return entryData;
        }
    }

    public class CornerData
    {
        public string IconUrl;
        /// <summary>
        /// Used unless the payload supplies its own "background_color".
        /// </summary>
        public Color BackgroundColor = "#FF3333".FromHexString();

        public static CornerData Deserialize(Dictionary<string, object> dict)
        {
            var data = new CornerData();

            dict.GetValidEntry("icon_url", out string iconUrl);
            data.IconUrl = iconUrl;
            if(dict.GetValidEntry("background_color", out string bgHex))
                data.BackgroundColor = bgHex.FromHexString();

            return data;
        }
    }

    private StateData m_Data;
    private Panel_MiniTravel m_Panel;
    /// <summary>
    /// Built in AttachData in the same order as EntryDataList, so a scroller index, m_Selected and
    /// an entry position all refer to the same item.
    /// </summary>
    private List<MiniTravelCell.CellData> m_CellData;
    private int m_Selected;
    private MiniTravelCell m_SelectedCell;

    public Action<string> OnActionPressedEvent;
    public Action<string> OnClosePressedEvent;

    public override void AttachData(object obj)
    {
        // A payload of any other type is ignored and leaves the earlier data in place.
        if (!(obj is StateData stateData)) return;
        m_Data = stateData;

        m_CellData = new List<MiniTravelCell.CellData>(m_Data.EntryDataList?.Count ?? 0);
        for (int j = 0; m_Data.EntryDataList != null && j < m_Data.EntryDataList.Count; j++)
        {
            var data = m_Data.EntryDataList[j];
            var cellData = new MiniTravelCell.CellData()
            {
                Name = data.Name,
                Type = data.Type,
                ThumbnailUrl = data.ThumbnailUrl,
            };

            // A corner icon is applied only when the entry names a key and that key exists in the
            // flag table; otherwise the cell's corner fields are left unset.
            if(stateData.FlagDataList != null && !string.IsNullOrEmpty(data.CornerDef)
                    && stateData.FlagDataList.TryGetValue(data.CornerDef, out var flag))
            {
                cellData.CornerIconUrl = flag.IconUrl;
                cellData.CornerColor = flag.BackgroundColor;
            }

            m_CellData.Add(cellData);
        }
    }

    protected override void OnEnter()
    {
        // With nothing to show, no panel is pushed and the close delegate fires at once. OnExit's
        // null check then makes the later exit a no-op.
        if (m_Data?.EntryDataList == null || m_Data.EntryDataList.Count == 0)
        {
            OnClose();
            return;
        }

        m_Selected = m_Data.Selected;
        m_Panel = UIManager.Push<Panel_MiniTravel>();
        // Handlers are assigned before the scroller is refreshed, so the panel already has them
        // when it builds its rows.
        m_Panel.OnCellHandleEvent = OnCellHandle;
        m_Panel.OnActionPressedEvent = OnAction;
        m_Panel.OnClosePressedEvent = OnClose;

        m_Panel.UpdateHeader(m_Data.HeaderBannerUrl, m_Data.HeaderIconUrl, m_Data.HeaderMajorText, m_Data.HeaderMinorText);
        m_Panel.UpdateButton(m_Data.ActionButtonText, m_Data.ActionButtonTextColor, m_Data.ActionButtonColor);

        RefreshEntry();
        m_Panel.RefreshScroller(m_Data.EntryDataList.Count);
        // The device back button is routed to the same close path as the panel's close button.
        Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnClose, true);
    }

    protected override void OnExit()
    {
        if (m_Panel != null)
        {
            // The back delegate is removed before the panel is popped, while m_Panel.gameObject is
            // still the key it was registered under.
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
            UIManager.Pop(m_Panel);
            m_Panel = null;
        }
    }

    protected override void OnReset()
    {
        base.OnReset();
        if (m_Data?.EntryDataList == null || m_Data.EntryDataList.Count == 0)
        {
            OnClose();
            return;
        }

        // Resetting discards the user's choice and goes back to the payload's initial selection.
        m_Selected = m_Data.Selected;
        RefreshEntry();
        m_Panel.RefreshScroller(m_Data.EntryDataList.Count);
    }

    private void RefreshEntry()
    {
        // m_Selected must be a valid position in EntryDataList; it comes from Deserialize or from
        // UpdateSelectedCell.
        var entryData = m_Data.EntryDataList[m_Selected];
        m_Panel.UpdateDetail(entryData.MainImageUrl, entryData.Name, entryData.Description);
        m_Panel.SetButtonInteractability(entryData.Interactable);
    }

    void OnCellHandle(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cell, int index)
    {
        // EnhancedScroller reuses cell views, so every call sets the content and selection state
        // again. Non-selected cells are explicitly deselected to clear state left over from
        // earlier use.
        if(cell is MiniTravelCell miniCell)
        {
            miniCell.Setup(m_CellData[index]);
            if (index == m_Selected)
                UpdateSelectedCell(miniCell);
            else
                miniCell.Select(false);
            // Plain assignment replaces any earlier handler, so a reused cell never calls
            // OnItemSelected more than once per press.
            miniCell.OnPressedEvent = OnItemSelected;
        }
    }

    void OnItemSelected(MiniTravelCell cell)
    {
        // Pressing the already selected entry does nothing.
        if (m_Selected != cell.dataIndex)
        {
            UpdateSelectedCell(cell);
            RefreshEntry();
        }
    }

    void UpdateSelectedCell(MiniTravelCell cell)
    {
        // Only one cell is highlighted at a time: the previous one is cleared before the new one
        // is marked.
        if(m_SelectedCell != null)
            m_SelectedCell.Select(false);
        m_SelectedCell = cell;
        m_SelectedCell.Select(true);
        // The index is found by looking up the cell's data in m_CellData rather than by trusting
        // the view's position.
        m_Selected = m_CellData.IndexOf(m_SelectedCell.Data);
    }

    void OnAction()
    {
        // The leave-area intention is recorded before the action delegate runs, so it is in place
        // for whatever the delegate triggers.
        LeaveAreaEvent.Set(LeaveAreaEvent.eIntention.travel_mini);
        var entryData = m_Data.EntryDataList[m_Selected];
        m_Data?.OnActionPressedEvent?.Invoke(entryData.Id);
    }

    void OnClose()
    {
        // Only notifies the owner; leaving the state and popping the panel happen in OnExit.
        m_Data?.OnClosePressedEvent?.Invoke();
    }
}
