/*
 * Prepares everything the new-user flow needs before avatar selection, driving a linear chain of
 * stages: asset database, frontend scene, default avatar configs, avatar creation and avatar
 * readiness. PushState is the single transition point, and each stage ends by pushing the next, so
 * the stages run strictly in order while the shared loading screen percentage rises. On enter, if
 * NewUserData flags both the avatars and the frontend scene as loaded, it jumps straight to
 * Complete. A failed scene load pops this state and triggers the launch failure, while database
 * and config failures show an error popup and retry. Once all avatars are ready, the list is
 * stored in NewUserData and the state pops itself.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX.Async;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Metrics;
using GARRAREX.UI;
using GARRAREX.UI.Panels;
using GARRAREX.Utils.Extensions;
using Brivator;
using Cysharp.Text;
using UnityEngine;
using Theme;

namespace GARRAREX
{
    public class State_NewUserCreate : State_NewUserBase
    {
        private const string IdKey = nameof(State_NewUserCreate);

        /// <summary>
        /// Stages in execution order; None is the field's default, so the first PushState call
        /// always proceeds.
        /// </summary>
        private enum State
        {
            None,

            AssetDBLoaded,
            FrontendScene,
            DefaultConfig,
            UIAvakin,
            AvakinIsReady,
            Complete
        }

        private State m_CurrentState;

        private GARRAREX.UI.Panels.Panel_LoadingScreen m_LoadingScreen;
        /// <summary>
        /// Filled by StateCreateUIAvakin and handed to NewUserData only after every entry reports
        /// ready.
        /// </summary>
        private List<NewAccountAvakin> AvakinList = new List<NewAccountAvakin>();

        public State_NewUserCreate() => Id = IdKey;

        protected override void OnEnter()
        {
            base.OnEnter();

            // On this shortcut m_LoadingScreen is never acquired, which is why the Complete case
            // uses a null-conditional call.
            if (m_NewUserData.HasLoadedAvakin && m_NewUserData.HasLoadedFrontendScene)
            {
                PushState(State.Complete);
                return;
            }

            m_LoadingScreen = Panel_LoadingScreen.GetOrPush(true, LoadProgress.LoadingType.none);
            PushState(State.AssetDBLoaded);
        }

        private void PushState(State nextState)
        {
            // Pushing the current stage again is ignored, so no stage starts twice in a row.
            if (m_CurrentState == nextState)
                return;
            
            m_CurrentState = nextState;

            switch (m_CurrentState)
            {
                case State.AssetDBLoaded:
                    StateAssetDBLoaded().Forget();
                    break;
                case State.FrontendScene:
                    StateLoadFrontendScene().Forget();
                    break;
                case State.DefaultConfig:
                    // Progress runs 10 after the DB, 20 while loading the scene, 40 for configs,
                    // 60 for avatar creation, 80 to 100 while waiting on avatars, and 100 at
                    // completion.
                    m_LoadingScreen.UpdatePercent(40.0f);
                    StateLoadDefaultConfigs(m_LoadingScreen, OnLoadDefaultConfigsCallback).Forget();
                    break;
                case State.UIAvakin:
                    m_LoadingScreen.UpdatePercent(60.0f);
                    StateCreateUIAvakin();
                    break;
                case State.AvakinIsReady:
                    m_LoadingScreen.UpdatePercent(80.0f);
                    StateAvakinWait().Forget();
                    break;
                case State.Complete:
                    m_LoadingScreen?.UpdatePercent(100.0f);
                    StateComplete();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private async UniTask StateAssetDBLoaded()
        {
            // If the DB is already ready, it skips the timeline and polling and goes straight to
            // the scene stage.
            if (DatabaseLoader.IsReady())
            {
                m_LoadingScreen.UpdatePercent(10.0f);
                PushState(State.FrontendScene);
                return;
            }

            IDisposable timeline = global::State_NewUser.NewEvent("Load.WaitForAssetDB");
            int retryCount = 1;
            m_LoadingScreen.UpdatePercent("LoadingDatabase", 0);
            while (!DatabaseLoader.IsReady())
            {
                // Polls every 5 Update frames and nudges the bar according to the loader's phase.
                await UniTask.DelayFrame(5, PlayerLoopTiming.Update);

                switch (DatabaseLoader.State)
                {
                    case DatabaseLoader.eState.LOADING_SDB:
                        m_LoadingScreen.UpdatePercent(1.0f);
                        break;
                    case DatabaseLoader.eState.DECODING_SDB:
                        m_LoadingScreen.UpdatePercent(3.0f);
                        break;
                    case DatabaseLoader.eState.FINALIZING:
                        m_LoadingScreen.UpdatePercent(9.0f);
                        break;
                }

                // On failure it logs, shows an error panel with the attempt count (starting at 1),
                // waits until the panel reports dismissal, then restarts the DB load and keeps
                // polling.
                if (DatabaseLoader.HasFailed())
                {
                    Debug.LogException(new Exception("DB load failed."));
                    bool hasPopup = true;
                    Services.UIManager.Push<Panel_InitialisationError>(new PanelRelationships(m_LoadingScreen)).Initialise("Unable to load DB.", retryCount, () => hasPopup = false);
                    await UniTask.WaitUntil(() => hasPopup == false);
                    retryCount++;
                    // The load callback is ignored; completion is detected by the IsReady polling
                    // loop.
                    DatabaseLoader.Load(success => { });
                }
            }

            timeline.Dispose();
            m_LoadingScreen.UpdatePercent(10.0f);
            PushState(State.FrontendScene);
        }

        private async UniTask StateLoadFrontendScene()
        {
            FrontendController.AttachScene(m_NewUserData.FrontEndScene);

            DressingRoomData dressingRoomData = null;
            // If getting the config throws, the exception is logged and dressingRoomData stays
            // null, which is still passed to the scene loader.
            try
            {
                dressingRoomData = SignUpFlow.GetConfig().GetDressingRoomData();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            IDisposable timeline = global::State_NewUser.NewEvent("Load.FrontendScene");
            Future<AssetBundle> request = FrontendController.LoadNewUserSceneAsync(dressingRoomData);
            // A null request is handled like a failed load: the state pops itself and the launch
            // failure is triggered.
            if (request != null)
            {
                m_LoadingScreen.UpdatePercent("LoadingDressingRoom", 20.0f);
                m_LoadingScreen.AddToLoadingQueue("LoadingDressingRoom", 0.4f, request);
                await request.ToUniTask();

                if (request.IsSuccess)
                {
                    m_NewUserData.HasLoadedFrontendScene = true;
                    PushState(State.DefaultConfig);
                }
                else
                {
                    m_OwningManager.PopExact<State_NewUserCreate>();
                    m_LaunchData.TriggerFailure();
                }
            }
            else
            {
                m_OwningManager.PopExact<State_NewUserCreate>();
                m_LaunchData.TriggerFailure();
            }
            timeline.Dispose();
        }

        /// <summary>
        /// Static and public, it needs the loading screen only as the popup parent. The loop exits
        /// only on success; each failure logs, shows the progress text and attempt count, waits for
        /// dismissal, then tries again.
        /// </summary>
        public static async UniTask StateLoadDefaultConfigs(Panel loadingScreen, Action callback)
        {
            IDisposable timeline = global::State_NewUser.NewEvent("Load.DefaultConfigs");
            SignUpFlow signUpFlow = SignUpFlow.GetConfig();
            bool sortConfigs = signUpFlow.SortDefaultAvakinData;
            int attemptCount = 0;

            // Attempt to load default Avakin configurations until successful, with retry on failure
            while (true)
            {
                var (isComplete, progress) = await Services.DefaultAvakinData.LoadNewConfigurationsAsync(sortConfigs);
                if (isComplete)
                    break; // Exit loop on success

                // Handle failure with popup and retry logic
                bool hasPopup = true;
                attemptCount++;
                Debug.LogException(new Exception(ZString.Format("Failed to load Default Avakin configs: {0}", progress)));
                Services.UIManager.Push<Panel_InitialisationError>(new PanelRelationships(loadingScreen))
                    .Initialise(progress.ToString(), attemptCount, () => hasPopup = false);

                await UniTask.WaitUntil(() => hasPopup == false);
            }

            timeline.Dispose();
            // For this state the callback advances to the UIAvakin stage.
            callback.AttemptInvoke();
        }

        private void OnLoadDefaultConfigsCallback()
        {
            PushState(State.UIAvakin);
        }

        /// <summary>
        /// Avatar entries are built synchronously; a missing config or missing display data logs
        /// and returns without advancing, leaving the bar at 60.
        /// </summary>
        private void StateCreateUIAvakin()
        {
            IDisposable timeline = global::State_NewUser.NewEvent("Load.CreateUI");
            SignUpFlow signUpFlow = SignUpFlow.GetConfig();
            if (signUpFlow == null)
            {
                LogService.LogError("Error: SignUpFlow config not found");
                timeline.Dispose();
                return;
            }

            // Pre V2 refactor, there is only a single avatar to set up.
            if (!signUpFlow.IsV2SignupFlow)
            {
                AvakinList.Add(new NewAccountAvakin(true, m_NewUserData.FrontEndScene.transform));
                PushState(State.AvakinIsReady);
                timeline.Dispose();
                return;
            }

            if (signUpFlow.AvatarDisplayData == null)
            {
                LogService.LogError("Error: AvatarDisplayData is missing from SignUpFlow config.");
                timeline.Dispose();
                return;
            }

            // The avatar offset multiplier needs to be calculated before the avatars are created so that the offset values are correct
            NewAccountAvakin.CalculateOffsetMultiplier();

            // Sets up the avatars by setting up each NewAccountAvakin instance with an AvatarDisplayData instance for their individual config
            foreach (SignUpFlow.AvakinDataConfig config in signUpFlow.AvatarDisplayData)
            {
                // A null entry logs and falls back to the single-avatar constructor, so the list
                // still gets one avatar per display config.
                if (config == null)
                {
                    LogService.LogError("Error: AvatarDisplayData is missing from SignUpFlow config.");
                    AvakinList.Add(new NewAccountAvakin(true, m_NewUserData.FrontEndScene.transform));
                    continue;
                }

                AvakinList.Add(new NewAccountAvakin(config, m_NewUserData.FrontEndScene.transform));
            }

            timeline.Dispose();
            PushState(State.AvakinIsReady);
        }

        private async UniTask StateAvakinWait()
        {
            using IDisposable timeline = global::State_NewUser.NewEvent("Load.WaitForAvatars");
            // This uses integer division: 4 avatars give 5 each, so the bar reaches 80 + 5×4 =
            // 100; 3 avatars give 6 each, topping at 98 until Complete sets 100.
            int increment = 20 / AvakinList.Count;
            while (true) 
            {
                // Counts are rebuilt on each pass because readiness changes between polls.
                bool allComplete = true;
                int completedAvatars = 0;
                foreach (NewAccountAvakin avatar in AvakinList)
                {
                    if (avatar.IsReady)
                    {
                        completedAvatars++;
                    }
                    else
                    {
                        allComplete = false;
                    }
                }

                m_LoadingScreen.UpdatePercent(80 + (increment * completedAvatars));

                if (allComplete)
                {
                    break;
                }
                else
                {
                    // Not all avatars are ready yet, so it checks again 5 Update frames later,
                    // with no timeout.
                    await UniTask.DelayFrame(5, PlayerLoopTiming.Update);
                }
            }

            // The list reaches NewUserData only once every avatar is ready.
            m_NewUserData.SetAvakinList(AvakinList);
            PushState(State.Complete);
        }

        private void StateComplete()
        {
            // Completion just removes this exact state from its owning manager.
            m_OwningManager.PopExact<State_NewUserCreate>();
        }
    }
}
