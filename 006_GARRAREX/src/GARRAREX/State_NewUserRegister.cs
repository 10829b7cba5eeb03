/*
 * Registers the new account using the collected new-user data. On enter it starts a timing event,
 * sends a confirm metric and begins registration without awaiting. A spinner is shown during the
 * call. On success the returned token is stored and saved before the launch data is told the flow
 * is complete. On failure a popup is shown, and confirming it pops this state and reports failure.
 */
using Cysharp.Threading.Tasks;
using GARRAREX.Metrics;
using UnityEngine;
using Logger = UnityEngine.Debug;

namespace GARRAREX
{
    public class State_NewUserRegister : State_NewUserBase
    {
        private const string IdKey = "State_NewUserRegister";
        
        /// <summary>
        /// Timing event started on enter and disposed once registration finishes.
        /// </summary>
        private System.IDisposable m_RegisterTimer;

        public State_NewUserRegister()
        {
            Id = IdKey;
        }

        protected override void OnEnter()
        {
            base.OnEnter();
            m_RegisterTimer = State_NewUser.NewEvent("Register.Start");
            
            new LoginNewConfirm("confirm").Send();
            StartRegistrationProcess().Forget();
        }

        protected override void OnExit() 
        {
        }

        private async UniTask StartRegistrationProcess()
        {
            Services.UIManager.PushSpinner(IdKey, LocalisationKeys.PleaseWait.Localise());
            Logger.Log($"[State_NewUserRegister] Starting account registration process with username: {m_NewUserData.UsernameData?.Username}");
            
            // The call returns a token and a user, and both must be present for success.
            var result = await Services.AccountRegistration.AccountRegistration(m_NewUserData);
            var accountToken = result.Item1;
            var user = result.Item2;
            
            if (!string.IsNullOrEmpty(accountToken) && user != null)
            {
                // The token is set and saved before OnCompleted, so the next step can rely on it.
                Services.LoginHandler.SetGARRAREXToken(accountToken);
                Services.LoginHandler.SaveGARRAREXTokenData();
                m_LaunchData.OnCompleted();
            }
            else
            {
                var message = Brivator.Localisation.GetText("NewSignUpFailed");
                var title = Brivator.Localisation.GetText("FailedCreateAccountTitle");
                PopupController.ShowMessage(PopupDataFactory.eButtonType.Confirm, title, message, RecoverFromLoginError, null, false);
            }

            // Runs after either branch, so the timer and spinner are cleared whether registration
            // succeeded or failed.
            m_RegisterTimer.Dispose();
            Services.UIManager.PopSpinner(IdKey);
        }
        
        private void RecoverFromLoginError()
        {
            // Removes this specific state before reporting failure to the launch data.
            m_OwningManager.PopExact<State_NewUserRegister>();
            m_LaunchData.OnFailure();
        }
    }
}
