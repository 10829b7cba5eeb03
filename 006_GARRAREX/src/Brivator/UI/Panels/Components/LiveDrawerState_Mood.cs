/*
 * Drives the mood page of the live drawer as a state. Its nested data class builds a list of
 * square buttons, a Back cell followed by eight moods, and routes their presses through an event
 * that the state sets on enter. On enter the state asks the host for a squared-button view, marks
 * the avatar's current mood, fills the view and subscribes to mood changes. On exit it removes the
 * press hook, the subscription and the back-button registration. Resume and suspend reuse enter
 * and exit, and a pressed mood is applied to the avatar, the HUD and the local user data.
 */
using System;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.UI;
using UnityEngine;

namespace Brivator.UI.Panels.Components
{
    public class LiveDrawerState_Mood : State
    {
        public class StateData: LiveDrawerController.StateData
        {
            public readonly System.Collections.Generic.List<LiveDrawerCellData_SquaredButton> List;
            public Action<string> OnPressedEvent;

            public StateData()
            {
                // Every cell, the Back one included, is bound to OnPressed, so all presses reach
                // one handler.
                var first = new LiveDrawerCellData_SquaredButton("Back", "back", 1, OnPressed);
                var list = new System.Collections.Generic.List<LiveDrawerCellData_SquaredButton>() { first };
                
                // Each mood cell takes the enum name for its first two arguments, once as written
                // and once lowercased, so "Happy" also yields "happy".
                eMood mood = eMood.Neutral;
                list.Add(new LiveDrawerCellData_SquaredButton(mood.ToString(), mood.ToString().ToLower(), 2, OnPressed));
                
                mood = eMood.Happy;
                list.Add(new LiveDrawerCellData_SquaredButton(mood.ToString(), mood.ToString().ToLower(), 3, OnPressed));
                
                mood = eMood.Ecstatic;
                list.Add(new LiveDrawerCellData_SquaredButton(mood.ToString(), mood.ToString().ToLower(), 4, OnPressed));
                
                mood = eMood.Sad;
                list.Add(new LiveDrawerCellData_SquaredButton(mood.ToString(), mood.ToString().ToLower(), 5, OnPressed));
                
                mood = eMood.Bored;
                list.Add(new LiveDrawerCellData_SquaredButton(mood.ToString(), mood.ToString().ToLower(), 6, OnPressed));
                
                mood = eMood.Angry;
                list.Add(new LiveDrawerCellData_SquaredButton(mood.ToString(), mood.ToString().ToLower(), 7, OnPressed));
                
                mood = eMood.Seductive;
                list.Add(new LiveDrawerCellData_SquaredButton(mood.ToString(), mood.ToString().ToLower(), 8, OnPressed));
                
                mood = eMood.Surprised;
                list.Add(new LiveDrawerCellData_SquaredButton(mood.ToString(), mood.ToString().ToLower(), 9, OnPressed));
                
                List = list;
            }

            /// <summary>
            /// Cells are built in the constructor, before any state exists, so they call this
            /// method; it forwards through OnPressedEvent, which the state assigns on enter and
            /// clears on exit.
            /// </summary>
            void OnPressed(string cellID)
            {
                OnPressedEvent.AttemptInvoke(cellID);
            }
        }

        private StateData _data;
        private LiveDrawerView_SquaredButton _view;
        
        private const string MoodUserEntryKey = "user_mood";
        
        public LiveDrawerState_Mood()
        {
            // The state's Id is its class name, "LiveDrawerState_Mood".
            Id = GetType().Name;
        }

        private void OnPressedHandle(string cellID)
        {
            // Back is checked before parsing because "Back" is not an eMood name.
            if (cellID == "Back")
            {
                OnBackPressed();
                return;
            }
            try
            {
                // Enum.Parse is case-sensitive here, so "Happy" parses while "happy" or any
                // unknown ID throws and ends up only in the error log.
                var mood = (eMood) Enum.Parse(typeof(eMood), cellID);
                OnMoodPressed(mood);
            }
            catch (Exception e)
            {
                LogService.LogError(e.Message);
            }
        }

        public override void AttachData(object obj)
        {
            // Data of any other type is ignored and the previous _data is kept.
            if (obj is StateData stateData)
            {
                _data = stateData;
            }
        }

        protected override void OnEnter()
        {
            // The host returns the view for the requested type; if it cannot supply a
            // squared-button view, the state leaves through the back path instead of entering.
            _view = _data.ChangeContentViewEvent.Invoke(typeof(LiveDrawerView_SquaredButton)) as LiveDrawerView_SquaredButton;
            if (_view == null)
            {
                OnBackPressed();
                return;
            } 
            // Pushes the drawer's top edge down while the top bar panel is active.
            _view.SetTopOffset(Services.UIManager.IsActive<GARRAREX.UI.Panels.Panel_TopBar>());
            _data.OnPressedEvent = OnPressedHandle;
            var avatar = Services.LifeClient.LiveAvatar;
            if (avatar != null && avatar.Avakin != null)
            {
                // Selection flags are set before Populate, so the current mood is already
                // highlighted when the cells are first built.
                UpdateMood(avatar.Avakin.Mood);
            }
            // Populate returns true only when the column count changed, and then the content view
            // event is raised again.
            if (_view.Populate(_data.List))
            {
                _data.ChangeContentViewEvent(typeof(LiveDrawerView_SquaredButton));
            }
            
            var liveAvatar = Services.LifeClient.LiveAvatar;
            if (liveAvatar != null && liveAvatar.Avakin != null)
            {
                liveAvatar.Avakin.OnMoodChanged += UpdateMood;
            }

            // The back delegate is keyed by the view's GameObject, and OnExit deregisters it with
            // the same key.
            Services.ApplicationBackHandler.RegisterBackDelegate(_view.gameObject, OnBackPressed, true);
        }

        protected override void OnExit()
        {
            _data.OnPressedEvent = null;
            var liveAvatar = Services.LifeClient.LiveAvatar;
            if (liveAvatar != null && liveAvatar.Avakin != null)
            {
                // Removing a handler that was never added is a no-op in C#, so this is harmless
                // after an early return in OnEnter.
                liveAvatar.Avakin.OnMoodChanged -= UpdateMood;
            }

            if (_view != null)
            {
                Services.ApplicationBackHandler.DeregisterBackDelegate(_view.gameObject);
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

        private void UpdateMood(eMood mood)
        {

            // eMood.None leaves the current selection untouched. For Happy, the id is "Happy":
            // only the cell whose m_CellID equals it is selected, every other cell is cleared, and
            // the view redraws.
            if (mood != eMood.None)
            {
                var id = mood.ToString();
                for (int i = 0; i < _data.List.Count; i++)
                {
                    var cellData = _data.List[i];
                    cellData.m_Selected = cellData.m_CellID == id;
                }
                    
                _view.RefreshAllPopulatedCells();      
            }
        }

        void OnMoodPressed(eMood mood)
        {
            // Pressing the mood the avatar already has does nothing, so there is no repeated save.
            if (Services.LifeClient.LiveAvatar.Avakin.Mood != mood)
            {
                Services.LifeClient.LiveAvatar.Avakin.ChangeMood(mood);
                Services.UILiveHUD.SaveMood(mood);
                
                LifeUserData data = Services.LifeClient.GetLocalUserData();
                if (data != null)
                {
                    // The local record keeps the mood as its integer enum value.
                    data.MoodState = (int) mood;
                }
            }        
        }

        private void OnBackPressed()
        {
            _data.OnBackPressedEvent.AttemptInvoke();
        }
    }
}
