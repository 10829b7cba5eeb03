/*
 * Starts account registration on entry: sends a start metric, shows a spinner and times the
 * request. A non-empty token is stored and saved before OnCompleted is invoked. An empty or null
 * token makes the state pop itself and invoke OnFailure. The timer and spinner are released after
 * either outcome.
 */
using System;
using Cysharp.Threading.Tasks;
using GARRAREX.Telemetry;
using static GARRAREX.WebService.WebServices;
using GARRAREX.Metrics;

namespace GARRAREX
{
    public class State_NewUserStartRegister : State_NewUserBase
    {
        public State_NewUserStartRegister() => Id = IdKey;

        private const string IdKey = "State_NewUserStartRegister";
        
        private static readonly Timeline m_EventLog = TelemetrySystem.Timeline("State_NewUserPreRegister");

        private IDisposable m_RegisterTimer;

        protected override void OnEnter()
        {
            base.OnEnter();
            new LoginNewConfirm("start_registration").Send();
            // Forget runs the task without awaiting it, so OnEnter returns while registration is
            // still pending.
            StartRegistrationProcess().Forget();
        }

        protected override void OnExit()
        {
        }

        private async UniTask StartRegistrationProcess()
        {
            Services.UIManager.PushSpinner(IdKey, LocalisationKeys.PleaseWait.Localise());
            
            m_RegisterTimer = m_EventLog.NewEvent("RegisterAccount");
            string token = await AccountRegistrationService.StartAccountRegistration();

            if (!string.IsNullOrEmpty(token))
            {
                Services.LoginHandler.SetGARRAREXToken(token);
                Services.LoginHandler.SaveGARRAREXTokenData();
                m_LaunchData.OnCompleted.Invoke();
            }
            else
            {
                // The state removes itself from its manager before the failure is reported.
                m_OwningManager.PopExact<State_NewUserStartRegister>();
                m_LaunchData.OnFailure.Invoke();
            }
            
            m_RegisterTimer.Dispose();
            Services.UIManager.PopSpinner(IdKey);
        }
    }
}
