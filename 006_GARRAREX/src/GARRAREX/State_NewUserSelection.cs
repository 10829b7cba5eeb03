/*
 * Drives the new-user preset selection screen. The player picks a starting avatar from cells, can
 * open an item picker to customise it, and moves through a confirmation step with username and
 * legal links before registration. The Back and Continue handlers on the panel are swapped as the
 * player moves between the selection and confirmation steps, and the camera focus changes with
 * them. A launcher config value can override which options appear. Funnel metrics are sent on
 * select, customise, back and start whenever an avatar has been picked.
 */
using System;
using System.Collections.Generic;
using AvakinBody;
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using Brivator;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using static GARRAREX.WebService.WebServices;
using States.ItemPicker;
using UnityEngine;
using Random = UnityEngine.Random;
using UsernameData = GARRAREX.WebService.WebServices.UsernameData;

namespace GARRAREX
{
    public class State_NewUserSelection : State_NewUserBase
    {
        private const string IdKey = "State_NewUserSelection";
        
        /// <summary>
        /// The one panel instance for this state; OnReset re-enters the state when it is missing.
        /// </summary>
        private Panel_NewUserSelection m_Panel;
        private SignUpFlow m_SignUpConfig;
        private DefaultAvakin m_SelectedAvakin;
        private CameraSystem2.ICameraBase m_CameraSignUp;
        private string m_CurrentCategory;
        private string m_CurrentSubCategory;
        /// <summary>
        /// Reaction animation paths played for male presets; one is picked at random per display.
        /// </summary>
        private readonly List<string> ReactionMale = new()
        {
            "action_wave/wave_action",
            "mood/mood_ecstatic_jump",
            "action_supnod/nod_action",
            "emote_agree/agree_emote",
            "action_gunfingers/gunpoint_action"
        };
        
        /// <summary>
        /// Female counterparts; the last four entries match the male list.
        /// </summary>
        private readonly List<string> ReactionFemale = new()
        {
            "action_greeting/action_greeting",
            "mood/mood_ecstatic_jump",
            "action_supnod/nod_action",
            "emote_agree/agree_emote",
            "action_gunfingers/gunpoint_action"
        };

        public State_NewUserSelection()
        {
            Id = IdKey;
        }

        protected override void OnEnter()
        {
            base.OnEnter();

            // A new default config stands in when none is loaded, so the code below never
            // dereferences null.
            m_SignUpConfig = SignUpFlow.GetConfig() ?? new SignUpFlow();

            LauncherOverrideConfiguration();
            // Runs after the override, so an override enabling customise also loads the hierarchy.
            LoadCustomisationItemPicker();

            var canvas = GameObject.Find("UGUI(Clone)/Canvas");
            // Canvas, camera events and sign-up camera are set up only when the canvas object is
            // found; otherwise the camera focus stays unchanged here.
            if (canvas != null)
            {
                Services.UIManager.Canvas = canvas.GetComponent<Canvas>();
                Services.UIManager.Canvas.gameObject.GetOrAddComponent<GARRAREXCameraEvents>();
                Services.CameraManager.SetSignUpCamera();
                m_CameraSignUp = Services.CameraManager.GetCamera(CameraSystem2.eCameraType.SignUp);
                SetCameraMode(CameraFocusSetting.eFocus.Centered);
            }

            m_Panel = Services.UIManager.Push<Panel_NewUserSelection>();
            m_Panel.Initialise(OnCellSelected, m_NewUserData.UsernameData, m_SignUpConfig);
            m_Panel.OnBackPressed = OnBackPressed;
            m_Panel.OnCustomisePressed = OnCustomisePressed;
            m_Panel.OnTermsPressed = OnTermsPressed;
            m_Panel.OnPrivacyPressed = OnPrivacyPressed;
            m_Panel.OnContinuePressed = OnConfirmPressed;
            
            // Hardware back is tied to the panel's game object and routed through
            // OnApplicationBack.
            Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnApplicationBack);

            // The loading screen is popped one frame later, after the panel has been pushed.
            PopLoadingPanelAfterWait(1).Forget();
        }

        protected override void OnExit()
        {
            // Drops the spinner handler that OnCustomisePressed may have added to the static
            // filter event.
            BaseItemPickerDataHolder.OnItemDataFiltered -= PopFilterSpinner;
            Services.UIManager.Pop<Panel_NewUserSelection>(true);
            Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Without a prior selection there is no model to refresh.
            if (m_SelectedAvakin != null)
            {
                // We get an asset load error here if we're returning from item picker. We are calling this function because
                // we need to replay reaction animations.
                m_Panel.ChangeUIModelToConfig(m_NewUserData.GetEditableAvakin.Controller.m_AvakinConfig, GetRandomAnimationForAvakin(m_SelectedAvakin));
            }
            
            m_Panel.Show();
        }

        protected override void OnSuspend()
        {
            base.OnSuspend();
            m_Panel.Hide();
        }

        /// <summary>
        /// Rebuilds the panel and restores the selection-step Back and Continue handlers, which
        /// OnConfirmPressed may have swapped.
        /// </summary>
        protected override void OnReset()
        {
            base.OnReset();

            if (m_Panel == null)
            {
                // Somehow it seems possible that the panel is not correctly constructed on account logout without our
                // null check. We should see if the NPE is thrown again but just in case  this essentially resets the
                // account creation flow.
                OnEnter();
                return;
            }
            
            m_Panel.Initialise(OnCellSelected, m_NewUserData.UsernameData, m_SignUpConfig);
            m_Panel.OnBackPressed = OnBackPressed;
            m_Panel.OnContinuePressed = OnConfirmPressed;
            PopLoadingPanelAfterWait(1).Forget();
        }

        /// <summary>
        /// With "customise" only the customise option shows, and with "username" only the username
        /// option shows. Any other value, or a missing key, keeps the loaded config.
        /// </summary>
        private void LauncherOverrideConfiguration()
        {
            if (!Services.Configuration.GetValue("new_user.show_option", out string selectedOption))
            {
                // Don't override, keep the loaded configuration.
                return;
            }

            // Override the default configuration.
            switch (selectedOption)
            {
                case "customise":
                    m_SignUpConfig.ShowCustomise = true;
                    m_SignUpConfig.ShowUsername = false;
                    break;

                case "username":
                    m_SignUpConfig.ShowCustomise = false;
                    m_SignUpConfig.ShowUsername = true;
                    break;
            }
        }
        
        /// <summary>
        /// Parses the hierarchy only when customising is enabled; unparsable entries are logged and
        /// skipped.
        /// </summary>
        private void LoadCustomisationItemPicker()
        {
            if (!m_SignUpConfig.ShowCustomise)
                return;
            
            foreach(var raw_json in Services.Shop.HierarchyData)
            {
                Dictionary<string, object> data = null;
                try
                {
                    data = JsonFx.Json.JsonReader.Deserialize<Dictionary<string, object>>(raw_json);
                }
                catch (Exception e)
                {
                    LogService.LogError(ZString.Format("Unable to deserialize JSON hierarchy data: {0}.", e.Message));
                    continue;
                }

                ItemPickerCategoryData.Deserialise(data);
            }
        }

        /// <summary>
        /// Chooses the list from the avatar config's gender.
        /// </summary>
        private string GetRandomAnimationForAvakin(DefaultAvakin avakin)
        {
            return avakin.Holder.Config.IsFemale ? GetRandomFemaleAnimation() : GetRandomMaleAnimation();
        }

        private string GetRandomFemaleAnimation()
        {
            // Random.Range with integers excludes its upper bound, so with five entries the index
            // is 0 to 4.
            return ReactionFemale[Random.Range(0, ReactionFemale.Count)];
        }

        private string GetRandomMaleAnimation()
        {
            return ReactionMale[Random.Range(0, ReactionMale.Count)];
        }

        /// <summary>
        /// Looks up the focus setting named after the invalid slot and applies the focus to the
        /// active exclusive camera; if no setting matches, nothing changes.
        /// </summary>
        private static void SetCameraMode(CameraFocusSetting.eFocus lFocus)
        {
            var setting = EAConstants.m_CameraFocusSettings.Find(x => x.Name.Equals(AvakinEnums.GetName(AvakinEnums.eSlots._INVALID)));
            if (setting != null)
            {
                var exclusiveCeamaraType = Services.CameraManager.GetActiveExclusiveCameraType();
                setting.SetCameraFocus(exclusiveCeamaraType, lFocus);
            }
        }

        /// <summary>
        /// UniTask.DelayFrame waits the given number of Update frames before the loading screen is
        /// popped and the camera is re-centred.
        /// </summary>
        private static async UniTask PopLoadingPanelAfterWait(int delayFrame)
        {
            await UniTask.DelayFrame(delayFrame, PlayerLoopTiming.Update);
            Services.UIManager.Pop<Panel_LoadingScreen>(true);
            SetCameraMode(CameraFocusSetting.eFocus.Centered);
        }

        /// <summary>
        /// There are three cases: the first pick builds the model, a different preset swaps the
        /// model, and the same preset replays a happy animation. Each case then applies the
        /// preset's config to the editable avatar and marks the cell selected.
        /// </summary>
        private void OnCellSelected(string name, DefaultAvakin avakin, bool isInitialSelection = true)
        {
            if (m_SelectedAvakin == null)
            {
                /* First pick. Just display the avakina. */
                m_Panel.InitialiseUIModelWithConfig(avakin.Holder.Config, GetRandomAnimationForAvakin(avakin));
            }
            else if (m_SelectedAvakin.Id != avakin.Id)
            {
                // To stop selecting the same avakin again, sending wrong metrics
                SendFunnelMetricEvent("select");
                m_Panel.ChangeUIModelToConfig(avakin.Holder.Config, GetRandomAnimationForAvakin(m_SelectedAvakin));
            }
            else
            {
                /* Second pick. Already picked this one. Lets just play another animation on this avakin. */
                m_Panel.PlayNewAnimationWithMood(GetRandomAnimationForAvakin(m_SelectedAvakin), eMood.Happy);
            }

            // Changes the editable avatar to the chosen preset config, which is what later
            // customisation and registration use.
            m_NewUserData.GetEditableAvakin.ChangeAvakin(avakin.Holder.Config, false);
            m_SelectedAvakin = avakin;
            m_Panel.SelectCell(m_SelectedAvakin);
        }

        private void OnApplicationBack()
        { 
            // Uses whichever Back handler is currently assigned, so hardware back follows the
            // selection or confirmation step.
            m_Panel.OnBackPressed.AttemptInvoke();
        }
        
        /// <summary>
        /// Asks for confirmation; only the Yes action sends the back metrics and cancels the flow.
        /// </summary>
        private void OnBackPressed()
        {
            var message = Localisation.GetText("AvakinEditExitNewUser");
            var popupData = PopupDataFactory.GetMessage(PopupDataFactory.eButtonType.NoYes, null, message, 
                () =>
                {
                    SendFunnelMetricEvent("back");
                    new LoginNewConfirm("back").Send();
                    m_LaunchData.OnCancelled();
                }, null, true);
            
            popupData.VisualStyle = PopupData.Style.eTheme.White;
            popupData.TopData = null;
            popupData.AutoDismiss = true;
            popupData.SetSizeToExtraSmall();

            PopupController.Show(popupData);
        }

        /// <summary>
        /// Returns from the confirmation step: the selection-step handlers and panel are restored
        /// and the camera is re-centred.
        /// </summary>
        private void OnConfirmBackPressed()
        {
            new LoginNewConfirm("back").Send();
            m_Panel.OnBackPressed = OnBackPressed;
            m_Panel.OnContinuePressed = OnConfirmPressed;
            m_Panel.DisplaySelectionPanel(true);
            SetCameraMode(CameraFocusSetting.eFocus.Centered);
        }
        
        /// <summary>
        /// Moves to the confirmation step, where Continue now registers and Back returns to
        /// selection.
        /// </summary>
        private void OnConfirmPressed()
        {
            // This gets changed in sign up confirm.
            m_Panel.OnContinuePressed = OnRegisterPressed;

            m_Panel.OnBackPressed = OnConfirmBackPressed;
            m_Panel.DisplayLegalPanel();

            // Takes the username the panel last processed; a null value shows as an empty string
            // below.
            m_NewUserData.UsernameData = m_Panel.LastProcessedUsernameData;
            m_Panel.DisplayUsernameConfirmation(m_SignUpConfig.ShowUsername, m_NewUserData.UsernameData != null ? m_NewUserData.UsernameData.Username : string.Empty);
            SetCameraMode(CameraFocusSetting.eFocus.CenteredZoom);
        }

        /// <summary>
        /// Stores the selected preset on the new-user data before completing, so the next state can
        /// read it.
        /// </summary>
        private void OnRegisterPressed()
        {
            m_NewUserData.DefaultAvakin = m_SelectedAvakin;
            m_LaunchData.OnCompleted();
            SendFunnelMetricEvent("start");
        }

        /// <summary>
        /// Opens the item picker behind a loading transition. The "Filter" spinner pushed here is
        /// popped by PopFilterSpinner when the picker's items are filtered.
        /// </summary>
        private void OnCustomisePressed()
        {
            SendFunnelMetricEvent("customize");
            Services.UIManager.PushSpinner("Filter");

            var data = new ItemPickerData("Avakin");

            data.ChangeGender(m_NewUserData.GetEditableAvakin.ModifiableConfig.Gender.Contains("female") ? ShopItem.eGender.FEMALE : ShopItem.eGender.MALE);
            data.AddRoute(m_SignUpConfig.ItemPicker.GetCategory());

            data.PriceDisplayType = ItemPickerData.PriceDisplay.Never;
            data.TitleState = State_ItemPicker.TitleState.None;
            // All buttons except Exit and Share are hidden.
            data.ButtonsToHide = ~(ItemPickerData.ButtonTypes.Exit | ItemPickerData.ButtonTypes.Share);
            data.ExitHasItemChecks = false;
            data.IgnoreEmptyCategories = false;
            data.RequiredTags = new BaseItemPickerData.TagList(new () { m_SignUpConfig.ItemPicker.FilteredTag });
            data.Snap = ItemPickerData.SnapType.SnapToFirst;
            data.NextButtonText = LocalisationKeys.Done.Localise();
            data.NoItemsText = Localisation.GetText("ItemPicker_NoItems");
            // Removing first prevents the spinner handler from being added twice on repeated
            // presses.
            BaseItemPickerDataHolder.OnItemDataFiltered -= PopFilterSpinner;
            BaseItemPickerDataHolder.OnItemDataFiltered += PopFilterSpinner;

            var setupData = new ItemPickerSetupData
            {
                EditableAvakin = m_NewUserData.GetEditableAvakin,
                ItemPickerState = ItemPickerState.NewAccount,
                Sort = SortState.Id,
                Camera = Services.CameraManager.GetCamera(CameraSystem2.eCameraType.SignUp),
                ShowPlayerCard = false,
                SnapCamera = true,
            };
            
            if (m_SignUpConfig.ItemPicker.BlockedCategories != null)
            {
                var blockedCategories = new List<string>(m_SignUpConfig.ItemPicker.BlockedCategories);
                data.DisabledCategoryIds = blockedCategories;
            }
            
            // Back and Next behave the same: they pop the picker, show the panel and re-centre the
            // camera.
            setupData.OnBackPressed = (config, resultAction) =>
            {
                Services.GameStateManager.Pop();
                m_Panel.Show(false);
                SetCameraMode(CameraFocusSetting.eFocus.Centered);
            };
            setupData.InitialData = data;
            setupData.OnItemPressed = (item, lockedIds) =>
            {
                ItemPickerExternalHandler.EnterChanged(true);
                
                if (item != null)
                {
                    new LoginNewAvakinCustom(m_CurrentCategory, m_CurrentSubCategory, item.ID, "select").Send();
                }
            };
            setupData.OnCategoryPressed = (category) =>
            {
                // Only "Features", "Hairstyles" and their direct children are tracked. Any other
                // category leaves both fields null, and later item metrics then carry nulls.
                m_CurrentCategory = null;
                m_CurrentSubCategory = null;
                
                if (category.Id == "Features" || category.Id == "Hairstyles")
                {
                    // Top most category
                    m_CurrentCategory = category.Id;
                    new LoginNewAvakinCustom(category.Id, string.Empty, string.Empty, "navigate").Send();
                }
                else if (category.Parent.Id == "Features" || category.Parent.Id == "Hairstyles")
                {
                    // Sub category
                    m_CurrentCategory = category.Parent.Id;
                    m_CurrentSubCategory = category.Id;
                    new LoginNewAvakinCustom(category.Parent.Id, category.Id, string.Empty, "navigate").Send();
                }
            };
            setupData.OnNextPressed = (config, resultAction) =>
            {
                Services.GameStateManager.Pop();
                m_Panel.Show(false);
                SetCameraMode(CameraFocusSetting.eFocus.Centered);
            };

            var transitionPanel = Services.UIManager.Push<Panel_LoadingTransition>();
            // The picker is pushed and this panel hidden only when the transition reports ready.
            transitionPanel.OnReady = () =>
            {
                Services.GameStateManager.Push<State_ItemPicker>(setupData);
                m_Panel.Hide();
            };
            transitionPanel.Play(false);
        }

        private static void PopFilterSpinner() => Services.UIManager.PopSpinner("Filter");

        private static void OnTermsPressed()
        {
            // If LegalDefaults is absent, the null-conditional passes a null title key and URL to
            // the legal text state.
            Services.Configuration.GetValue("LegalDefaults", out LegalDefaults legalDefaults);

            var data = new Data_LegalText(legalDefaults?.terms.title_key, legalDefaults?.terms.url);
            Services.GameStateManager.Push<State_LegalText>(data);
            State_AgeGating.SendAgeVerifyMetric(isFromLogin: true, "terms");
        }

        private static void OnPrivacyPressed()
        {
            Services.Configuration.GetValue("LegalDefaults", out LegalDefaults legalDefaults);

            var data = new Data_LegalText(legalDefaults?.privacy.title_key, legalDefaults?.privacy.url);
            Services.GameStateManager.Push<State_LegalText>(data);
            State_AgeGating.SendAgeVerifyMetric(isFromLogin: true, "policy");
        }

        /// <summary>
        /// Does nothing until a preset is picked. The third value is the string form of the preset
        /// config's hash code.
        /// </summary>
        private void SendFunnelMetricEvent(string action)
        {
            if (m_SelectedAvakin != null)
            {
                new LoginNewAvakinPreset(m_SelectedAvakin.Id, action, m_SelectedAvakin.Holder.Config.GetHashCode().ToString()).Send();
            }
        }
    }
}
