/*
 * Checks whether login and registration are under maintenance, then either shows a maintenance
 * screen or refreshes the availability data and leaves. OnEnter first tries
 * DisplayMaintenanceMode, which pushes State_Maintenance when the login data names a maintenance
 * type that has matching availability; otherwise MaintenanceModeAsync runs. That path may call the
 * static ProcessMaintenanceMode to query the service again, which rewrites
 * WebServices.LoginAvailability and RegisterAvailability. It then copies those values into the
 * shared AvailabilityData and pops this state. The maintenance screen's retry action re-enters
 * that path with m_RecoveringFromMaintenance set.
 */
using Cysharp.Text;
using Cysharp.Threading.Tasks;
using GARRAREX;
using static GARRAREX.StateMachine;
using GARRAREX.UI.Panels;
using GARRAREX.WebService;
using UnityEngine;
using static GARRAREX.Services;
using Random = UnityEngine.Random;

public class State_LoginMaintenance : State_LoginBase
{
	/// <summary>
	/// Holds a snapshot of service availability for the login flow and keeps the jitter from the
	/// first snapshot of each kind, so later refreshes leave it unchanged.
	/// </summary>
	public class AvailabilityData
	{
		private int? LoginJitter { get; set; }
		private int? RegisterJitter { get; set; }

		public WebServices.AvailabilityData? LoginData { get; private set; }
		public WebServices.AvailabilityData? RegisterData { get; private set; }
		public bool IsLoginAvailable => LoginData.HasValue && LoginData.Value.Available;
		public bool IsRegisterAvailable => RegisterData.HasValue && RegisterData.Value.Available;

		public void SetLoginData()
		{
			// Cleared first, so that when WebServices has no availability the property is null
			// instead of keeping an old value.
			LoginData = null;
			if (!WebServices.LoginAvailability.HasValue)
			{
				DebugAssert.Message($"SetLoginData called but LoginAvailability has no value");
			}
			else
			{
				if (!LoginJitter.HasValue)
				{
					LoginJitter = WebServices.LoginAvailability.Value.AppliedJitter;
				}

				// The nullable wraps a struct, so this edits a local copy and leaves
				// WebServices.LoginAvailability as it was. Example: a first call with jitter 7
				// stores 7, and a later call whose data carries 9 still gives AppliedJitter 7.
				var data = WebServices.LoginAvailability.Value;
				data.AppliedJitter = LoginJitter.Value;
				LoginData = data;
			}
		}

		public void SetRegisterData()
		{
			RegisterData = null;
			if (!WebServices.RegisterAvailability.HasValue)
			{
				DebugAssert.Message($"SetRegisterData called but RegisterAvailability has no value");
			}
			else
			{
				if (!RegisterJitter.HasValue)
				{
					RegisterJitter = WebServices.RegisterAvailability.Value.AppliedJitter;
				}

				// The same copy-and-pin step as for login data, using the register jitter.
				var data = WebServices.RegisterAvailability.Value;
				data.AppliedJitter = RegisterJitter.Value;
				RegisterData = data;
			}
		}
	}


	private bool m_RecoveringFromMaintenance;
	protected override void OnEnter()
	{
		base.OnEnter();
		// True means a maintenance screen was pushed and this state now waits for its retry or
		// back action. False means availability is refreshed and the state leaves.
		if (!DisplayMaintenanceMode())
		{
			MaintenanceModeAsync().Forget();	
		}
	}
	private bool DisplayMaintenanceMode()
	{
		LogService.Log(ZString.Format("DisplayMaintenanceMode - MaintenanceType: {0}",m_LoginData.MaintenanceType));
		switch (m_LoginData.MaintenanceType)
		{
			case State_Login.LoginData.eMaintenanceType.None:
				return false;
			// AutoLogin sets no back action and hides the back button on iPhone, so only retry is
			// offered.
			case State_Login.LoginData.eMaintenanceType.AutoLogin:
				if (!m_LoginData.AvailabilityData.LoginData.HasValue)
				{
					return false;
				}
				{
					var loginData = m_LoginData.AvailabilityData.LoginData.Value;
					var data = new Model_Maintenance()
					{
						AvailabilityData = loginData,
						RetryAction = RecoverFromMaintenance,
						HideBackButton = Application.platform == RuntimePlatform.IPhonePlayer,
					};
					m_OwningManager.Push<State_Maintenance>(data);
				}
				return true;
				
				
			case State_Login.LoginData.eMaintenanceType.Login:
				if (!m_LoginData.AvailabilityData.LoginData.HasValue)
				{
					return false;
				}
				{
					var loginData = m_LoginData.AvailabilityData.LoginData.Value;
					var data = new Model_Maintenance()
					{
						AvailabilityData = loginData,
						RetryAction = RecoverFromMaintenance,
						BackAction = CloseMaintenance,
					};
					m_OwningManager.Push<State_Maintenance>(data);
				}
				return true;
				
				
			// Both sign-up types check register availability instead of login availability.
			case State_Login.LoginData.eMaintenanceType.SignUp:
			case State_Login.LoginData.eMaintenanceType.SignUpAgeGate:
				if (!m_LoginData.AvailabilityData.RegisterData.HasValue)
				{
					return false;
				}
				{
					var registerData = m_LoginData.AvailabilityData.RegisterData.Value;
					var data = new Model_Maintenance()
					{
						AvailabilityData = registerData,
						RetryAction = RecoverFromMaintenance,
						BackAction = CloseMaintenance,
					};
					m_OwningManager.Push<State_Maintenance>(data);
				}
				return true;
				
				
		}

		// Reached only for a value outside the listed enum cases.
		throw new System.ArgumentOutOfRangeException();
	}
	async UniTask MaintenanceModeAsync()
	{
		LogService.Log($"MaintenanceModeAsync - Checking maintenance mode: {(m_RecoveringFromMaintenance ? "Recovering from maintenance" : "Initial check")}");
		
		// When neither service has availability data, a fresh query is run even on the first
		// check.
		if (!m_RecoveringFromMaintenance && WebServices.LoginAvailability==null && WebServices.RegisterAvailability==null)
		{
			LogService.LogWarning("MaintenanceModeAsync - No availability data, forcing maintenance check.");
			m_RecoveringFromMaintenance = true;
		}

		if (m_RecoveringFromMaintenance)
		{
			// The flag is cleared before the await, so each retry runs one query.
			m_RecoveringFromMaintenance = false;
			await ProcessMaintenanceMode();
		}
		m_LoginData.AvailabilityData.SetLoginData();
		m_LoginData.AvailabilityData.SetRegisterData();

		m_OwningManager.PopExact<State_LoginMaintenance>();
	}
	public static async UniTask ProcessMaintenanceMode()
	{
		UIManager.PushSpinner("MaintenanceMode");

		// wait half a second to show the spinner
		await UniTask.Delay(500);

		IWebRequest request;
		// The recover emulation asks for both services to be available; otherwise the two
		// emulation settings are passed through.
		if(Services.Configuration.GetValue("webservices.emulate_recover_maintenance", out bool emulate) && emulate)
		{
			request = WebServices.ServiceAvailability(false, false);
		}
		else
		{
			Services.Configuration.GetValue("webservices.emulate_login_maintenance", out bool emulateLoginMaintenance);
			Services.Configuration.GetValue("webservices.emulate_register_maintenance", out bool emulateRegisterMaintenance);

			request = WebServices.ServiceAvailability(emulateLoginMaintenance, emulateRegisterMaintenance);
		}
		
		await request.ToUniTask();
		
		// Update availability data on success, to allow a different status code to be used for partial connectivity issues as no response == no maintenance
		if (request.StatusCode == 200)
		{
			// An existing jitter is kept. Otherwise one is picked with the integer Random.Range,
			// which gives 5 to 9 inclusive.
			int loginJitter = WebServices.LoginAvailability.HasValue ? WebServices.LoginAvailability!.Value.AppliedJitter : Random.Range(5, 10);
			int registerJitter = WebServices.RegisterAvailability.HasValue ? WebServices.RegisterAvailability!.Value.AppliedJitter : Random.Range(5, 10);

			WebServices.LoginAvailability = new WebServices.AvailabilityData(
					WebServices.MaintenanceType.Login,
					request.ResponseData,
					loginJitter
				);
			WebServices.RegisterAvailability = new WebServices.AvailabilityData(
					WebServices.MaintenanceType.Register,
					request.ResponseData,
					registerJitter
				);
		}
		else
		{
			// Any other status clears both, so SetLoginData and SetRegisterData then leave their
			// data null.
			WebServices.LoginAvailability = null;
			WebServices.RegisterAvailability = null;
		}
		
		UIManager.PopSpinner("MaintenanceMode");
	}

	

	private void RecoverFromMaintenance()
	{
		m_RecoveringFromMaintenance = true;
		MaintenanceModeAsync().Forget();
	}

	private void CloseMaintenance()
	{
		// With the type set to None, a later DisplayMaintenanceMode call returns false instead of
		// showing the screen again.
		m_LoginData.MaintenanceType = State_Login.LoginData.eMaintenanceType.None;
		m_LoginData.MaintenanceAction = null;
		m_OwningManager.PopExact<State_LoginMaintenance>();
	}
}
