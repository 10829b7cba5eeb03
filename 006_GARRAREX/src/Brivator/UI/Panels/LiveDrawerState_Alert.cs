/*
 * Runs the drawer state that shows alert buttons: a fixed interaction button, a fixed gift button
 * and remotely added alerts. On entry it points the StateData callbacks at itself. It then obtains
 * a squared-button view and fills it from CellData, and it hides the live indicator while active.
 * StateData owns every cell. Adding or removing an alert fires OnAlertCountChanged, which
 * repopulates the view while this state is entered. Presses on the gift and interaction cells
 * travel from the cell to StateData.OnPressed and on to OnPressedHandle. Each ends at the matching
 * external callback.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using Brivator.UI.Panels.Components;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Brivator.UI.Panels
{
    public class LiveDrawerState_Alert : State
    {
        private LiveDrawerState_Alert.StateData _data;
        private LiveDrawerView_SquaredButton _view;

        #region State Callbacks

        public LiveDrawerState_Alert() {
            Id = GetType().Name;
        }

        public override void AttachData(object obj) {
            if (obj is LiveDrawerState_Alert.StateData data) {
                _data = data;
            }
        }

        /// <summary>
        /// The callbacks are wired before OnResume so the initial populate and later changes reach
        /// this state.
        /// </summary>
        protected override void OnEnter() {
            _data.OnPressedEvent = OnPressedHandle;
            _data.OnAlertCountChanged = OnCellCountChanged;

            OnResume();
        }

        /// <summary>
        /// Clears the callbacks so StateData stops driving this state after exit.
        /// </summary>
        protected override void OnExit() {
            _data.OnPressedEvent = null;
            _data.OnAlertCountChanged = null;
            
            OnSuspend();
        }

        /// <summary>
        /// Asks the controller data for a squared-button view. It populates only when one is
        /// returned, and suppresses the live indicator for as long as this state is active.
        /// </summary>
        protected override void OnResume() {
            _view = _data.ChangeIconViewEvent(typeof(LiveDrawerView_SquaredButton)) as LiveDrawerView_SquaredButton;
            if (_view != null) {
                _view.gameObject.SetActive(true);
                OnCellCountChanged();
            }

            if (Services.Ref.UILiveHUD.Exists) {
                Services.UILiveHUD.OverrideLiveIndicatorVisibility(false, this);
            }
        }

        protected override void OnSuspend() {
            if (_view != null) {
                _view.gameObject.SetActive(false);
            }
            if (Services.Ref.UILiveHUD.Exists) {
                Services.UILiveHUD.OverrideLiveIndicatorVisibility(true, this);
            }
        }

        #endregion

        /// <summary>
        /// Only the fixed gift and interaction IDs are handled here; any other ID is logged.
        /// </summary>
        private void OnPressedHandle(string cellID) {
            switch (cellID) {
                case StateData.CELL_ID_GIFT:
                    OnGiftPressed();
                    break;
                case StateData.CELL_ID_INTERACTION:
                    OnInteractionPressed();
                    break;
                default:
                    LogService.LogError(ZString.Format("Unknown Cell ID: {0}", cellID));
                    break;
            }
        }

        private void OnCellCountChanged() {
            _view.Populate(_data.CellData);
        }

        private void OnInteractionPressed() {
            _data.OnInteractionPressedEvent.AttemptInvoke();
        }

        private void OnGiftPressed() {
            _data.OnGiftButtonPressedEvent.AttemptInvoke();
        }

        #region State Data

        public class StateData : LiveDrawerController.StateData
        {
            public const string CELL_ID_GIFT = "Gift";
            public const string CELL_ID_INTERACTION = "Interaction";

            /// <summary>
            /// Remote alerts keyed by cell ID; the key rules out duplicates.
            /// </summary>
            private readonly Dictionary<string, LiveDrawerCellData_SquaredButton> _alerts = new();
            private readonly LiveDrawerCellData_SquaredButton _cellDataInteraction;
            private readonly LiveDrawerCellData_SquaredButton _cellDataGift;
            private short _giftCount;
            private short _interactionCount;

            public Action OnAlertCountChanged;
            
            public Action<string> OnPressedEvent;
            public Action OnInteractionPressedEvent;
            public Action OnGiftButtonPressedEvent;

            /// <summary>
            /// Caps the total number of cells in CellData, fixed buttons included.
            /// </summary>
            private const int AlertCountLimit = 3;

            /// <summary>
            /// Builds a new list on each read, with interaction first, then gift, then visible
            /// alerts in dictionary enumeration order. The cap covers all cells. For example, with
            /// both fixed buttons visible only one alert fits, and with both hidden up to three
            /// fit.
            /// </summary>
            public List<LiveDrawerCellData_SquaredButton> CellData {
                get {
                    var list = new List<LiveDrawerCellData_SquaredButton>();
                    if (_cellDataInteraction.m_Visible) {
                        list.Add(_cellDataInteraction);
                    }
                    if (_cellDataGift.m_Visible) {
                        list.Add(_cellDataGift);
                    }
                    foreach (var btn in _alerts.Values) {
                        if (btn.m_Visible) {
                            list.Add(btn);
                            if (list.Count == AlertCountLimit) {
                                break;
                            }
                        }
                    }

                    return list;
                }
            }

            /// <summary>
            /// Counts every visible alert, including ones the CellData cap would leave out.
            /// </summary>
            public bool HasAlert {
                get {
                    if (_cellDataGift.m_Visible || _cellDataInteraction.m_Visible) {
                        return true;
                    }
                    foreach (var btn in _alerts.Values) {
                        if (btn.m_Visible) {
                            return true;
                        }
                    }

                    return false;
                }
            }
            
            /// <summary>
            /// Gift has priority 1 and interaction priority 2. Both route presses through OnPressed
            /// to whoever set OnPressedEvent.
            /// </summary>
            public StateData() {
                _cellDataGift = new LiveDrawerCellData_SquaredButton(CELL_ID_GIFT, "gift", 1, OnPressed);
                _cellDataInteraction = new LiveDrawerCellData_SquaredButton(CELL_ID_INTERACTION, "interaction", 2, OnPressed);
            }

            #region Alert Methods

            /// <summary>
            /// The dot shows as an icon, not a number. The shake runs only when the count grows,
            /// and the count is stored after Refresh so the comparison uses the previous value.
            /// </summary>
            public void UpdateInteractionButton(bool visible, short count, Action callback) {
                _cellDataInteraction.m_Visible = visible;
                _cellDataInteraction.m_DotOn = count > 0;
                _cellDataInteraction.m_DotIconOn = count > 0;
                _cellDataInteraction.m_Animate = count > _interactionCount;
                OnInteractionPressedEvent = callback;
                _cellDataInteraction.Refresh();

                _interactionCount = count;
            }

            /// <summary>
            /// Visible only while the count is positive. For example, going from 2 to 5 shakes with
            /// label "5", and going from 5 to 3 does not shake.
            /// </summary>
            public void UpdateGiftButton(short count, Action callback) {
                _cellDataGift.m_Visible = count > 0;
                _cellDataGift.m_DotOn = count > 0;
                _cellDataGift.m_DotLabel = count.ToString();
                _cellDataGift.m_Animate = count > _giftCount;
                OnGiftButtonPressedEvent = callback;
                _cellDataGift.Refresh();

                _giftCount = count;
            }

            private void OnPressed(string cellID) {
                OnPressedEvent.AttemptInvoke(cellID);
            }

            public bool GetAlert(string id, out LiveDrawerCellData_SquaredButton alert) {
                return _alerts.TryGetValue(id, out alert);
            }
            
            /// <summary>
            /// A duplicate ID is logged and rejected, and the first alert is kept.
            /// </summary>
            public bool AddAlert(LiveDrawerCellData_SquaredButton btn) {
                if (_alerts.TryAdd(btn.m_CellID, btn)) {
                    OnAlertCountChanged.AttemptInvoke();
                    return true;
                }

                LogService.LogError(ZString.Format("Could not create a remote sidebar alert as this ID '{0}' is already is use by another alert.", btn.m_CellID));
                return false;
            }

            public void RemoveAlert(string id) {
                if (_alerts.Remove(id)) {
                    OnAlertCountChanged.AttemptInvoke();
                }
            }

            /// <summary>
            /// Removes a batch but fires the change callback at most once, and only when something
            /// was actually removed.
            /// </summary>
            public void RemoveAlerts(IEnumerable<string> ids) {
                bool remove = false;
                foreach (var id in ids) {
                    if (_alerts.Remove(id)) {
                        remove = true;
                    }
                }

                if (remove) {
                    OnAlertCountChanged.AttemptInvoke();
                }
            }

            #endregion
        }

        #endregion
    }
}
