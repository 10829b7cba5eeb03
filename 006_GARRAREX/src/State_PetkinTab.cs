/*
 * Shows one pet's care screen. Entry checks the owner and pet ids, pushes a hidden panel with a
 * spinner and loads the pet's attributes asynchronously; the load callback fills the panel and
 * subscribes to attribute updates. The water, feed and affection buttons raise attributes, and
 * sliders, timers and mood refresh through OnAttributeUpdated. A rename is held locally until
 * Back, which saves it and waits for the response before leaving, restoring the old name if the
 * server rejects it. Notification handlers are detached while the state is suspended and
 * reattached on resume.
 */
using System;
using GARRAREX;
using Brivator;
using static GARRAREX.Services;
using GARRAREX.UI.Panels;
using GARRAREX.Utils;
using GARRAREX.WebService;
using Brivator.Utils;

// ReSharper disable once CheckNamespace
public class State_PetkinTab : GameState
{
	private Panel_PetkinTab m_Panel;
	private StateData m_Data;
	private PetkinAttributeData m_PetkinAttributeData;
	/// <summary>
	/// Name typed by the user; empty means no rename is pending.
	/// </summary>
	private string m_NewName;
	/// <summary>
	/// Name before the pending save, restored if the save fails.
	/// </summary>
	private string m_RevertName;

	public State_PetkinTab()
	{
		Id = GetType().Name;
	}

	public override void AttachData(object obj)
	{
		base.AttachData(obj);

		if (obj is StateData data)
		{
			m_Data = data;
		}
	}

	#region State

	protected override void OnEnter()
	{
		// Missing data or ids leave at once through OnBack, which pops because no rename is
		// pending yet.
		if (m_Data?.m_Petkin == null || string.IsNullOrEmpty(m_Data.m_SouqaID) || string.IsNullOrEmpty(m_Data.m_Petkin.ID))
		{
			OnBack();
			return;
		}

		if (Services.Ref.UIManager.Exists)
		{
			// Pushed hidden; it is shown only after a successful load.
			m_Panel = UIManager.Push<Panel_PetkinTab>(null, eShowType.HIDE);
		}

		if (m_Panel == null)
		{
			OnBack();
			return;
		}
		
		m_Panel.OnBackPressedEvent = OnBack;
		m_Panel.OnInfoPressedEvent = OnInfo;
		m_Panel.OnWaterPressedEvent = OnWater;
		m_Panel.OnFeedPressedEvent = OnFeed;
		m_Panel.OnAffectionPressedEvent = OnAffection;
		m_Panel.OnNameEndEditEvent = OnPetkinRenamed;

		UIManager.PushSpinner(m_Panel.gameObject);

		if (UIManager.NotificationManager != null)
		{
			UIManager.NotificationManager.OnNotificationPressedEvent += OnNotificationPressed;
		}

		Services.ApplicationBackHandler.RegisterBackDelegate(m_Panel.gameObject, OnBack);
		
		// The load is asynchronous; the spinner stays up until OnPetkinLoadComplete.
		Petkin.LoadPetkin(m_Data.m_SouqaID, m_Data.m_Petkin.ID, OnPetkinLoadComplete);
	}

	protected override void OnExit()
	{
		if (UIManager.NotificationManager != null)
		{
			UIManager.NotificationManager.OnNotificationPressedEvent -= OnNotificationPressed;
		}		

		// Unsubscribes from attribute updates so the data no longer calls into this state.
		DisposePetkinAttributeData();

		if (m_Panel != null)
		{
			UIManager.PopSpinner(m_Panel.gameObject);
			Services.ApplicationBackHandler.DeregisterBackDelegate(m_Panel.gameObject, false);
			UIManager.Pop(m_Panel, true);
			m_Panel = null;
		}
	}

	protected override void OnResume()
	{
		if (UIManager.NotificationManager != null)
		{
			UIManager.NotificationManager.OnNotificationPressedEvent += OnNotificationPressed;
		}

		if (m_Panel != null)
		{
			m_Panel.Show(false);
		}
	}

	protected override void OnSuspend()
	{
		if (UIManager.NotificationManager != null)
		{
			UIManager.NotificationManager.OnNotificationPressedEvent -= OnNotificationPressed;
		}

		if (m_Panel != null)
		{
			m_Panel.Hide();
		}
	}

	#endregion

	#region Private Methods

	private void IncreaseAttribute(PetkinAttributeData.eAttribute attribute)
	{
		if (m_PetkinAttributeData != null)
		{
			m_PetkinAttributeData.IncreaseActiveAttribute(attribute);
		}
	}

	private void UpdateSlider(PetkinAttributeData.eAttribute attribute, bool immediate = false)
	{
		float val =  m_PetkinAttributeData.GetAttributeValue01(attribute);
		m_Panel.SetSlider(attribute, val, immediate);
	}

	private void DisposePetkinAttributeData()
	{
		if (m_PetkinAttributeData != null)
		{
			m_PetkinAttributeData.AttributesUpdatedEventHandler -= OnAttributeUpdated;
			m_PetkinAttributeData = null;
		}
	}

	#endregion

	#region Callbacks

	private void OnPetkinLoadComplete(bool success, PetkinAttributeData attribute)
	{
		// The state may have exited before the load finished, in which case OnExit has already
		// cleared the panel.
		if (m_Panel == null)
		{
			return;
		}

		UIManager.PopSpinner(m_Panel.gameObject);

		if (success)
		{
			// Releases any data held earlier, and its subscription, before taking the new data, so
			// a repeated load does not subscribe twice.
			DisposePetkinAttributeData();

			m_PetkinAttributeData = attribute;
			m_Panel.Show(true);
			
			// The info button keeps tweening until the player opens the info once; OnInfo sets
			// this key.
			if (!PlayerPrefManager.HasKey(PlayerPrefKeys.PetkinInfo))
			{
				m_Panel.TweenBtnInfo(true);
			}

			m_Panel.SetName(m_PetkinAttributeData.Name);

			// The adoption date is stored as seconds after the seed date, and the cast drops
			// fractions, so 86400.7 gives exactly one day after the seed.
			DateTime date = UnixTime.DateTimeSeed;
			date = date.AddSeconds((int)m_PetkinAttributeData.DateOfAdoption);
			m_Panel.SetDOB(new DateTime(date.Ticks).OrderDateTimeBasedOnLocation());

			m_Panel.LoadPetkinModel(m_Data.m_Petkin);

			// Called once directly to fill the panel, then again on each later update.
			OnAttributeUpdated(m_PetkinAttributeData);
			m_PetkinAttributeData.AttributesUpdatedEventHandler += OnAttributeUpdated;
		}
	}

	private void OnPetkinSaveComplete(bool success, PetkinAttributeData attribute)
	{
		// Only while online: finds the pet's actor by its generated name and refreshes its name
		// tag and attributes.
		if (success && Services.LifeClient.IsOnline)
		{
			ActorController actor = Services.LifeClient.GetActorController(Petkin.GeneratePetkinName(attribute.OwnerSouqaId, attribute.PetkinDbId));

			if (actor is PetActionController controller)
			{
				controller.NameTag.SetNameLabel(attribute.Name);
				controller.RequestAttributeRefresh();
			}
		}
	}

	private void OnPetkinSaveData(IWebRequest request)
	{
		// Cleared first so that the OnBack call on success finds no pending rename and pops the
		// state instead of saving again.
		m_NewName = string.Empty;

		if (m_PetkinAttributeData == null)
		{
			return;
		}

		// On failure the state stays open; if the first value of the error header is "avapet name
		// is not valid", the name is flagged as censored and a notice is shown.
		if (request.ResponseStatus == eResponseStatus.Failed)
		{
			// Revert name incase server couldn't save it.
			m_PetkinAttributeData.Name = m_RevertName;
			m_RevertName = string.Empty;
			string error = string.Empty;
			if (request.ResponseHeaders != null && request.ResponseHeaders.ContainsKey("x-norravik-error"))
			{
				if (request.ResponseHeaders.TryGetValue("x-norravik-error", out var errorList))
				{
					if (errorList != null && errorList.Count > 0)
					{
						error = errorList[0];
					}
				}
			}

			if (error == "avapet name is not valid")
			{
				m_Panel.SetCensoredName(true);
				Services.NUXManager.OpenNUX(new string[] { Localisation.GetText("PetkinCensored") });
			}
		}
		else
		{
			OnBack();
		}
	}

	private void OnAttributeUpdated(PetkinAttributeData attribute)
	{
		UpdateSlider(PetkinAttributeData.eAttribute.Thirst);
		UpdateSlider(PetkinAttributeData.eAttribute.Hunger);
		UpdateSlider(PetkinAttributeData.eAttribute.Affection);
		UpdateSlider(PetkinAttributeData.eAttribute.Attention);

		// Attention gets a slider but no timer.
		m_Panel.SetTimer(PetkinAttributeData.eAttribute.Thirst, attribute.GetCurrentCooldown);
		m_Panel.SetTimer(PetkinAttributeData.eAttribute.Hunger, attribute.GetCurrentCooldown);
		m_Panel.SetTimer(PetkinAttributeData.eAttribute.Affection, attribute.GetCurrentCooldown);

		m_Panel.SetMood(attribute.MoodType);
	}

	#endregion

	#region Button Handlers

	private void OnBack()
	{
		// Saves only when the typed name is non-blank and differs ordinally from the current one;
		// the name is applied to the data before the request, and leaving waits for
		// OnPetkinSaveData.
		if (!string.IsNullOrWhiteSpace(m_NewName) && !string.Equals(m_NewName, m_PetkinAttributeData.Name, StringComparison.Ordinal))
		{
			m_RevertName = m_PetkinAttributeData.Name;
			m_PetkinAttributeData.Name = m_NewName;
			IWebRequest webRequest = Petkin.SavePetkin(m_PetkinAttributeData, true, OnPetkinSaveComplete);
			webRequest.OnFinished += OnPetkinSaveData;
		}
		else
		{
			m_OwningManager.PopExact<State_PetkinTab>(null);
		}
	}

	private void OnInfo()
	{
		if (!PlayerPrefManager.HasKey(PlayerPrefKeys.PetkinInfo))
		{
			// The stored key marks the info as seen; its value is not read here.
			PlayerPrefManager.Set(PlayerPrefKeys.PetkinInfo, 0);
			m_Panel.TweenBtnInfo(false);
		}

		m_Panel.OpenTutorial();
	}

	private void OnPetkinRenamed(string name)
	{
		m_NewName = name;
		m_Panel.SetName(m_NewName);
		m_Panel.SetCensoredName(false);
	}

	private void OnWater()
	{
		IncreaseAttribute(PetkinAttributeData.eAttribute.Thirst);
	}

	private void OnFeed()
	{
		IncreaseAttribute(PetkinAttributeData.eAttribute.Hunger);
	}

	private void OnAffection()
	{
		IncreaseAttribute(PetkinAttributeData.eAttribute.Affection);
	}

	private void OnNotificationPressed(NotificationData data)
	{
		// Leaves for any non-general notification or any notification carrying a deeplink; a plain
		// general notification keeps the screen open.
		if (data.Type != NotificationData.eNotificationType.General || !string.IsNullOrEmpty(data.Deeplink))
		{
			m_OwningManager.PopExact<State_PetkinTab>(null);
		}
	}

	#endregion

	public class StateData
	{
		public string m_SouqaID;
		public ShopItem m_Petkin;
	}
}
