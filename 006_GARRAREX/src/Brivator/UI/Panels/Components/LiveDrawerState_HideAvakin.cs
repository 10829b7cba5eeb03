/*
 * Shows a scroller page in the live drawer that lists photo-mode actors by display name so each
 * one can be hidden or shown. On enter it rebuilds the cell list from the helper's actor list,
 * wires the view's cell-creation and back callbacks, reloads the view, and registers a back-button
 * delegate. Exit clears the press callback, hides the title and deregisters that delegate. A
 * cell's selected state is read from its actor's active flag, and a toggle flips that flag on the
 * actor and its linked actors, then reloads so every cell reads it again.
 */
using System.Collections.Generic;
using GARRAREX;
using static GARRAREX.Services;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;

namespace Brivator.UI.Panels.Components
{
    public class LiveDrawerState_HideAvakin : State
    {
        /// <summary>
        /// Holds the cell list shared with the view. The list is cleared and rebuilt on each enter,
        /// and m_CellData is read by index in CellHandling.
        /// </summary>
        public class StateData : LiveDrawerController.StateData
        {
            public readonly List<LiveDrawerScrollerBaseData> m_CellData;
            public int m_GeneratedCellCount;

            public System.Action<LiveDrawerScrollerBaseData> OnPressedEvent;

            public StateData()
            {
                m_CellData = new List<LiveDrawerScrollerBaseData>();
            }

            private void OnPressed(LiveDrawerScrollerBaseData data)
            {
                data.Exectute();
            }
        }

        /// <summary>
        /// While true, the first entry of the actor list is left out of the page.
        /// </summary>
        private bool m_StopHideSelf = true;

        private StateData m_Data;
        private LiveDrawerView_Scroller m_View;

        public override void AttachData(object obj)
        {
            if (obj is StateData data)
            {
                m_Data = data;
            }
        }

        protected override void OnEnter()
        {
            m_View = m_Data.ChangeContentViewEvent(typeof(LiveDrawerView_Scroller)) as LiveDrawerView_Scroller;
            // If the view cannot be obtained, the state backs out instead of building cells.
            if (m_View == null)
            {
                OnBackPressed();
                return;
            }

            m_View.SetTitleActive(true, Localisation.GetText("HideAvakins"));

            var actors = PhotoModeHelper.Instance.GetActorList();
            
            m_Data.m_CellData.Clear();
            // The start index is 1 while m_StopHideSelf is true and 0 otherwise. With three
            // actors, only the second and third get cells.
            for (int i = m_StopHideSelf ? 1 : 0; i < actors.Count; i++)
            {
                LiveDrawerScrollerHideAvakinData cell = new LiveDrawerScrollerHideAvakinData(actors[i].Controller.DratavanID, GetUserName(actors[i].Controller.DratavanID), OnToggleAvakin);
                m_Data.m_CellData.Add(cell);
            }

            m_View.OnCellCreated = CellHandling;
            m_View.OnBackPressedEvent = OnBackPressed;
            m_View.SetShopButtonActive(false);
            m_View.SetTopOffset(UIManager.IsActive<Panel_TopBar>());
            m_View.Reload(CastToInterface(m_Data.m_CellData));
            // The back delegate is keyed to the view's game object, which is the key OnExit
            // deregisters.
            Services.ApplicationBackHandler.RegisterBackDelegate(m_View.gameObject, OnBackPressed);
        }

        protected override void OnExit()
        {
            m_Data.OnPressedEvent = null;

            if (m_View != null)
            {
                m_View.SetTitleActive(false, "");
                Services.ApplicationBackHandler.DeregisterBackDelegate(m_View.gameObject);
            }
        }

        protected override void OnResume()
        {
            OnEnter();
        }

        protected override void OnSuspend()
        {
            OnExit();
        }

        /// <summary>
        /// Copies into a new list of the interface type, because a List&lt;T&gt; cannot be passed
        /// where a list of the interface is expected.
        /// </summary>
        static List<iEnhancedScrollerCellInformation> CastToInterface<T>(List<T> data) where T : iEnhancedScrollerCellInformation
        {
            List<iEnhancedScrollerCellInformation> ieData = new List<iEnhancedScrollerCellInformation>(data.Count);
            for (int i = 0; i < data.Count; ++i)
            {
                ieData.Add(data[i]);
            }

            return ieData;
        }

        private string GetUserName(string souqaID)
        {
            return Services.LifeClient.GetUserData(souqaID).DisplayName;
        }

        /// <summary>
        /// Runs for each created cell. A null cell, missing data or an index past the list end
        /// leaves the cell untouched.
        /// </summary>
        public void CellHandling(LiveDrawerScrollerBaseCell cell, int index)
        {
            if (cell == null)
            {
                return;
            }

            if (m_Data == null)
            {
                return;
            }

            if (!(m_Data.m_CellData?.Count > index))
            {
                return;
            }

            cell.name = m_Data.m_CellData[index].Id;

            cell.Initialise(m_Data.m_CellData[index]);
            
            var actors = PhotoModeHelper.Instance.GetActorList();
            // A cell shows as selected when its actor object is inactive, meaning hidden. It also
            // shows as selected when no actor matches.
            var value = true;
            // The actor is matched by the cell's DratavanID, so a changed actor list cannot shift it.
            var id = actors.FindIndex(user => user.Controller.DratavanID == m_Data.m_CellData[index].Id);
            
            if (id >= 0 && actors[id] != null )
            {
                value = !actors[id].Controller.gameObject.activeSelf;
            }
            
            cell.ToggleSelected(value);
        }

        private void OnBackPressed()
        {
            m_Data.OnBackPressedEvent.AttemptInvoke();
        }

        protected override void ActiveUpdate()
        {
        }

        /// <summary>
        /// Flips the matching actor's active state, and every actor linked through its
        /// ActionController follows the same value.
        /// </summary>
        private void OnToggleAvakin(LiveDrawerScrollerHideAvakinData data)
        {
            var actors = PhotoModeHelper.Instance.GetActorList();
            var value = true;
            
            // Actors are matched by DratavanID, and an ID with no match changes nothing.
            var avatarController = actors.Find(user => user.Controller.DratavanID == data.Id);
            
            if (avatarController != null)
            {
                value = !avatarController.Controller.gameObject.activeSelf;
                avatarController.Controller.gameObject.SetActive(value);
                var actionController = avatarController.Controller.gameObject.GetComponent<ActionController>();
                if (actionController != null)
                {
                    foreach (var linkedActor in actionController.GetLinkedActors())
                    {
                        linkedActor.GetRootTransform().gameObject.SetActive(value);
                    }
                }

                // An actor that becomes visible again has its animation stopped by the photo mode
                // helper.
                if (value)
                {
                    PhotoModeHelper.Instance.StopAnimation(avatarController.Controller);
                }

                // Reloading from the same cell list makes CellHandling read each actor's active
                // flag again, so the toggled cell shows its new state.
                m_View.Reload(CastToInterface(m_Data.m_CellData));
            }
        }
    }
}
