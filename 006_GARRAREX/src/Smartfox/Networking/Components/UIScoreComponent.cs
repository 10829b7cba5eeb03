/*
 * Builds and drives a score widget inside a shared mini-game holder panel, configured from JSON
 * data when the component initializes. Initialize reads score_type to pick a timer, counter, limit
 * or text widget; counter and limit bind server user variables whose OnChanged events feed
 * OnServerVarChange, which pushes the current and max values into the widget. The widget is only
 * created when image_url is present, either straight away in an existing holder or through a
 * callback after the holder is pushed under DefaultTaskRef. Actions routed by name then show,
 * hide, relabel, glow or rewire the touch and cancel handlers. OnDestroy removes the widget, pops
 * the holder once it is empty, and unsubscribes and disposes the bindings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Norravik.Smartfox;
using Norravik.Smartfox.Networking;
using GARRAREX;
using Norravik.Smartfox.Networking.Components;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Smartfox.Networking.Components
{
    [NetActorComponent("ui_score", 1)]
    public class UIScoreComponent : NetActorComponent
    {
        /// <summary>
        /// These public action names are the keys that the NetActionProcessor attributes further
        /// down route on.
        /// </summary>
        public const string ACTION_SHOW = "score_show";
        public const string ACTION_HIDE = "score_hide";
        public const string ACTION_ENABLE_TOUCH = "score_enable_touch";
        public const string ACTION_DISABLE_TOUCH = "score_disable_touch";
        public const string ACTION_UPDATE_ICON = "score_update_icon";
        public const string ACTION_ENABLE = "score_enable";
        public const string ACTION_DISABLE = "score_disable";
        public const string ACTION_SET_LABEL = "score_set_label";
        public const string ACTION_GLOW = "score_glow";

        /// <summary>
        /// Stays null until OnCreatePanel runs, which needs image_url, so every action and handler
        /// null-checks it first.
        /// </summary>
        private Panel_UIScore _panelUIScore;

        /// <summary>
        /// _value is set only for counter and limit widgets, and _max only for limit widgets; both
        /// are null for timer and text.
        /// </summary>
        private ServerVariable _value;
        private ServerVariable _max;
        private string _labelText;
        /// <summary>
        /// When true, OnServerVarChange glows only if the new value or max differs from what the
        /// widget already holds.
        /// </summary>
        private bool _glowOnVarChange;
        /// <summary>
        /// When true, OnTouch re-enables touch clicks after notifying, so the widget can be tapped
        /// more than once.
        /// </summary>
        private bool _autoTouchEnable;
        /// <summary>
        /// Reference sent to the remote side on touch; taken from the JSON data and replaced by the
        /// enable-touch action.
        /// </summary>
        private string _touchRef;
        
        /// <summary>
        /// Task ref used both to push the holder panel when none exists and to pop it in OnDestroy
        /// once it empties.
        /// </summary>
        private const string DefaultTaskRef = "panel_minigameholder";

        /// <summary>
        /// Returns the widget's icon transform, or null before the widget has been created.
        /// </summary>
        public Transform GetComponentTransform() => _panelUIScore != null ? _panelUIScore.IconImageTransform : null;

        protected override IEnumerator Initialize(Dictionary<string, object> lJsonData, ExecutionContext context)
        {
            LifeClient lLifeClient = Services.LifeClient;
            // Without score_type the coroutine ends early, so no widget and no bindings are
            // created.
            if (!lJsonData.GetValidEntry<string>("score_type", out var lScoreType))
                yield break;

            // Lowercased so the switch below matches "Timer" or "COUNTER" as well.
            lScoreType = lScoreType.ToLower();
            // Every accepted switch case assigns lType, so this default is only the starting
            // value.
            var lType = Panel_UIScore.eScorePanelType.Limit;

            float lStartTime = 0;
            bool isCountdownTimer = false;
            Action lTouchAction = null;
            // The touch handler is only wired when touch_ref is present; otherwise null is passed
            // to SetTouchClickAction.
            if (lJsonData.GetValidEntry<string>("touch_ref", out _touchRef))
            {
                lTouchAction = OnTouch;
            }

            Action cancelAction = null;
            if (lJsonData.GetValidEntry<string>("cancel_ref", out var cancelRef))
            {
                // The lambda captures cancelRef, so the widget's cancel button notifies that ref
                // each time it is pressed.
                cancelAction = () => { Services.LifeClient.NotifyRemote(cancelRef); };
            }

            lJsonData.GetValidEntry<bool>("glow_on_var_change", out _glowOnVarChange);
            lJsonData.GetValidEntry<bool>("auto_touch_enable", out _autoTouchEnable);


            switch (lScoreType)
            {
                case "timer":
                    lType = Panel_UIScore.eScorePanelType.TimeBased;
                    // A timer needs timer_type; any value other than "countdown" is treated as a
                    // count-up timer.
                    if (!lJsonData.GetValidEntry("timer_type", out string lTimerType))
                        yield break;

                    lTimerType = lTimerType.ToLower();
                    if (lTimerType.CompareTo("countdown") == 0)
                    {
                        // A countdown takes start_time_in_seconds directly, or else derives it
                        // from end_date_time; with neither key present, no widget is built.
                        if (!lJsonData.GetValidEntry("start_time_in_seconds", out lStartTime))
                        {
                            if (!lJsonData.GetValidEntry("end_date_time", out string lEndDateTimeRaw))
                                yield break;

                            if (DateTime.TryParse(lEndDateTimeRaw, out DateTime lEndTime))
                            {
                                // Seconds remaining until the end time in local time; an end two
                                // minutes after now gives 120, and an end already past gives a
                                // negative value.
                                lStartTime = (float) lEndTime.Subtract(DateTime.Now).TotalSeconds;
                            }
                            else
                            {
                                LogService.LogError("UI Score end_date_time parse error: " + lEndDateTimeRaw);
                            }
                        }

                        // Set even when end_date_time failed to parse, which is only logged.
                        isCountdownTimer = true;
                    }
                    else
                    {
                        // A count-up timer starts from the time already elapsed since
                        // start_date_time; without the key it starts at 0.
                        if (lJsonData.GetValidEntry("start_date_time", out string lStartDateTimeRaw))
                        {
                            if (DateTime.TryParse(lStartDateTimeRaw, out DateTime lStartDateTime))
                            {
                                if (DateTime.Now > lStartDateTime)
                                {
                                    // A start time 30 seconds ago gives 30; a future start is only
                                    // logged and leaves the start time at 0.
                                    lStartTime = (float) DateTime.Now.Subtract(lStartDateTime).TotalSeconds;
                                }
                                else
                                {
                                    LogService.LogError("UI Score start_date_time cannot be in the future: " +
                                                      lStartDateTimeRaw);
                                }
                            }
                            else
                            {
                                LogService.LogError("UI Score start_date_time parse error: " + lStartDateTimeRaw);
                            }
                        }
                    }

                    break;

                case "counter":
                    lType = Panel_UIScore.eScorePanelType.Counter;

                    // A counter needs both the binding target and the variable name; missing
                    // either ends the coroutine.
                    if (!lJsonData.GetValidEntry("binding_target", out string var) ||
                        !lJsonData.GetValidEntry("server_var_value", out string val))
                    {
                        yield break;
                    }

                    _value = lLifeClient.CreateUserVariableBinding(var, val);
                    break;

                case "limit":
                    lType = Panel_UIScore.eScorePanelType.Limit;
                    if (!lJsonData.GetValidEntry("binding_target", out string limitBindingVar) ||
                        !lJsonData.GetValidEntry("server_var_value", out string limitValueVar) ||
                        !lJsonData.GetValidEntry("server_var_max", out string limitMaxVar))
                    {
                        yield break;
                    }

                    // Value and max are bound on the same binding target, under two different
                    // variable names.
                    _value = lLifeClient.CreateUserVariableBinding(limitBindingVar, limitValueVar);
                    _max = lLifeClient.CreateUserVariableBinding(limitBindingVar, limitMaxVar);
                    break;      
                
                case "text":
                    lType = Panel_UIScore.eScorePanelType.Text;

                    // label_text is optional; when it is absent, OnCreatePanel sets no label.
                    lJsonData.GetValidEntry<string>("label_text", out _labelText);


                    break;

                default:
                    // An unknown score type builds nothing.
                    yield break;
            }
            

            // Bindings are only subscribed and the widget only created when image_url is present;
            // without it the bindings exist but no widget is shown.
            if (lJsonData.GetValidEntry<string>("image_url", out string lIconRef))
            {
                if (_value != null)
                {
                    _value.OnChanged += OnServerVarChange;
                }

                if (_max != null)
                {
                    _max.OnChanged += OnServerVarChange;
                }

                OnServerVarChange();

                // Reuses a holder the UI manager already has, or else pushes a new one and creates
                // the widget in PanelCallback once it arrives.
                var uiMiniGameHolder = Services.UIManager.Get<Panel_MiniGameHolder>();
                if (uiMiniGameHolder != null)
                {
                    OnCreatePanel(uiMiniGameHolder);
                }
                else
                {
                    Services.UIManager.NetActorController.PushPanel<Panel_MiniGameHolder>(
                        DefaultTaskRef, PanelCallback);
                }

                void PanelCallback(Panel panel)
                {
                    // Panels of any other type are ignored, so no widget is created for them.
                    if (panel is Panel_MiniGameHolder uiMiniGameHolder)
                    {
                        OnCreatePanel(uiMiniGameHolder);
                    }
                }
                
                void OnCreatePanel(Panel_MiniGameHolder panel)
                {
                    // Timers pass 1 for countdown or -1 for count-up in the third argument, with
                    // lStartTime in seconds.
                    if (lType == Panel_UIScore.eScorePanelType.TimeBased)
                    {
                        if (isCountdownTimer)
                        {
                            _panelUIScore = panel.Instantiate(lType, lIconRef, 1, lStartTime, ParentActor.ID,
                                cancelAction);
                        }
                        else
                        {
                            _panelUIScore = panel.Instantiate(lType, lIconRef, -1, lStartTime, ParentActor.ID,
                                cancelAction);
                        }
                    }
                    else
                    {
                        // Non-timer widgets get the bound max, or -1 when there is no max binding,
                        // and a start time of 0.
                        _panelUIScore = panel.Instantiate(lType, lIconRef, _max?.GetInt() ?? -1, 0, ParentActor.ID,
                            cancelAction);

                        if (_value != null)
                        {
                            // Counter and limit widgets are seeded with the bound value; text
                            // widgets get the label instead.
                            _panelUIScore.SetValue(_value.GetInt());
                        }
                        else if (_labelText != null)
                        {
                            _panelUIScore.SetLabel(_labelText);
                        }
                    }

                    // Passing null here leaves the widget without a touch action when touch_ref
                    // was absent.
                    _panelUIScore.SetTouchClickAction(lTouchAction);
                }
            }
        }

        private void OnDisable()
        {
            if (_panelUIScore != null)
            {
                // Runs whenever the component is disabled, so the widget is hidden but kept.
                _panelUIScore.Hide();
            }
        }

        private void OnDestroy()
        {
            if (_panelUIScore != null)
            {
                // While the UI manager still exists, the widget is handed back to the holder;
                // otherwise its GameObject is destroyed directly.
                if (Services.Ref.UIManager.Exists)
                {
                    var uiMiniGameHolder = Services.UIManager.Get<Panel_MiniGameHolder>();
                    if (uiMiniGameHolder != null)
                    {
                        uiMiniGameHolder.Remove(_panelUIScore);
                        // The holder is popped only when this was its last widget, so other
                        // widgets sharing it stay visible.
                        if (uiMiniGameHolder.IsEmpty)
                        {
                            Services.UIManager.NetActorController.Pop(DefaultTaskRef);
                        }
                    }
                    else
                    {
                        GameObject.Destroy(_panelUIScore.gameObject);
                    }
                }
                else
                {
                    GameObject.Destroy(_panelUIScore.gameObject);
                }
            }

            if (_value != null)
            {
                // Unsubscribes before disposing, so a late change event cannot call into a
                // destroyed component.
                _value.OnChanged -= OnServerVarChange;
                _value.Dispose();
                _value = null;
            }

            if (_max != null)
            {
                _max.OnChanged -= OnServerVarChange;
                _max.Dispose();
                _max = null;
            }
        }

        private void OnServerVarChange()
        {
            // A missing binding, or one without a value, counts as 0 for both the current value
            // and the max.
            int lCurVal = 0;
            if (_value != null && _value.HasValue())
            {
                lCurVal = _value.GetInt();
            }

            int lMaxVal = 0;
            if (_max != null && _max.HasValue())
            {
                lMaxVal = _max.GetInt();
            }

            // Uses Unity's object truth test, which is false both for null and for a destroyed
            // widget.
            if (_panelUIScore)
            {
                if (_glowOnVarChange)
                {
                    // The comparison runs before the new values are written, so it compares
                    // against what the widget showed before this change.
                    if (_panelUIScore.CurrentValue != lCurVal || _panelUIScore.MaxValue != lMaxVal)
                    {
                        _panelUIScore.StartGlowAnimation();
                    }
                }

                _panelUIScore.MaxValue = lMaxVal;
                // Compared against the old widget value: 4 to 5 is a small increment, while 4 to 7
                // or 5 to 5 is not.
                bool isSmallIncrement = Math.Abs(lCurVal - _panelUIScore.CurrentValue) == 1;
                _panelUIScore.SetValue(lCurVal, isSmallIncrement);
            }
        }

        void OnTouch()
        {
            // The remote side is notified first; touch is then re-enabled only if
            // auto_touch_enable was set.
            Services.LifeClient.NotifyRemote(_touchRef);
            if (_autoTouchEnable)
            {
                _panelUIScore.EnableTouchClick();
            }
        }

        [NetActionProcessor(ACTION_SHOW)]
        private IEnumerator ActionShow(ExecutionContext context, LifeAction lAction)
        {
            if (_panelUIScore != null)
            {
                _panelUIScore.Show();
            }

            yield break;
        }

        [NetActionProcessor(ACTION_HIDE)]
        private IEnumerator ActionHide(ExecutionContext context, LifeAction lAction)
        {
            if (_panelUIScore != null)
            {
                _panelUIScore.Hide();
            }

            yield break;
        }
        
        [NetActionProcessor(ACTION_ENABLE_TOUCH)]
        private IEnumerator ActionEnableTouch(ExecutionContext a, LifeAction lAction)
        {
            // The new touch_ref is stored even before the widget exists, but only an existing
            // widget gets OnTouch rewired.
            if (lAction.m_Params.GetValidEntry<string>("touch_ref", out var lTouchRef))
            {
                _touchRef = lTouchRef;
                _panelUIScore?.SetTouchClickAction(OnTouch);
            }

            if (lAction.m_Params.GetValidEntry<string>("cancel_ref", out var cancelRef))
            {
                // The cancel lambda captures this action's cancel_ref, replacing the one set
                // during Initialize.
                _panelUIScore?.SetCancelClickAction(() =>
                {
                    Services.LifeClient.NotifyRemote(cancelRef);
                });
            }
            yield break;
        }

        [NetActionProcessor(ACTION_DISABLE_TOUCH)]
        private IEnumerator ActionDisableTouch(ExecutionContext context, LifeAction lAction)
        {
            // Without a disable_refs array nothing changes; "touch" and "cancel" clear their
            // handlers, and other strings are ignored.
            if (!lAction.m_Params.GetValidEntry<string[]>("disable_refs", out var lDisableRefs))
                yield break;

            foreach (string lRef in lDisableRefs)
            {
                switch (lRef)
                {
                    case "touch":
                        _panelUIScore?.ClearTouchClickAction();
                        break;
                    case "cancel":
                        _panelUIScore?.ClearCancelClickAction();
                        break;
                }
            }
        }

        [NetActionProcessor(ACTION_UPDATE_ICON)]
        private IEnumerator ActionUpdateIcon(ExecutionContext context, LifeAction lAction)
        {
            // The icon changes only when image_url is given and the widget exists.
            if (lAction.m_Params.GetValidEntry<string>("image_url", out var lIconRef))
                _panelUIScore?.UpdateIcon(lIconRef);

            yield break;
        }
        
        [NetActionProcessor(ACTION_ENABLE)]
        private IEnumerator ActionEnable(ExecutionContext context, LifeAction lAction)
        {
            if (_panelUIScore != null)
            {
                // Enable and disable only toggle interactivity; visibility is left to the show and
                // hide actions.
                _panelUIScore.SetInteractable(true);
            }

            yield break;
        }

        [NetActionProcessor(ACTION_DISABLE)]
        private IEnumerator ActionDisable(ExecutionContext context, LifeAction lAction)
        {
            if (_panelUIScore != null)
            {
                _panelUIScore.SetInteractable(false);
            }

            yield break;
        }

        [NetActionProcessor(ACTION_SET_LABEL)]
        private IEnumerator ActionSetLabel(ExecutionContext a, LifeAction lAction)
        {
            // The text is stored in _labelText even before the widget exists, and is applied only
            // to an existing widget.
            if (lAction.m_Params.GetValidEntry("text", out _labelText))
                _panelUIScore?.SetLabel(_labelText);

            yield break;
        }

        [NetActionProcessor(ACTION_GLOW)]
        private IEnumerator ActionGlow(ExecutionContext context, LifeAction lAction)
        {
            // Glows on demand, whatever the glow_on_var_change setting is.
            _panelUIScore?.StartGlowAnimation();
            yield break;
        }
        
    }
}
