/*
 * Takes a login or sign-up through its consent screens one at a time, then reports completion or
 * cancellation through ConsentAttachData. On entry it reads the consent set from the login
 * response's "consents" entry, or requests it from GDPRDataHandler when there is no login request.
 * ConsentIndex is the shared cursor over ConsentList: GetNextConsent advances it and shows that
 * consent, each continue advances it again, and going back pops a screen and steps it back. Extra
 * data from the screens is gathered in m_ExtraData and handed to GDPRDataHandler only on
 * completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using static GARRAREX.Services;
using StateMachine = GARRAREX.StateMachine;
using UI=GARRAREX.UI;

public class State_LoginGDPR : StateWithStateMachine
{
	const string IdKey = "State_LoginGDPR";

	public class ConsentAttachData
	{
		public Action OnComplete;
		public Action OnCancel;
		public IWebRequest LoginRequest;

		/// <summary>
		/// A missing login request counts as a new user, and OnEnter then fetches the consents
		/// instead of reading them from a response.
		/// </summary>
		public bool IsNewUser => LoginRequest == null;
	}

	public State_LoginGDPR()
	{
		Id = IdKey;
		m_ExtraData = new Dictionary<string, object>();
	}

	public override void AttachData(object obj)
	{
		if (obj is ConsentAttachData data)
		{
			m_AttachData = data;
		}
	}

	private ConsentAttachData m_AttachData;

	private readonly Dictionary<string, object> m_ExtraData;
	private int m_ConsentIndex = 0;
	List<KeyValuePair<string,Consent>> ConsentList;

	Dictionary<string, Consent> Consents ;
	int ConsentIndex = -1;

	protected override async void OnEnter()
	{
		base.OnEnter();
		if (m_AttachData.LoginRequest != null)
		{
			var responseData = m_AttachData.LoginRequest.ResponseData;
			if (responseData.HasValidKey("consents"))
			{
				var consentData = responseData["consents"] as Dictionary<string,object>[];
				if (consentData != null)
				{
					Consents = GDPRDataHandler.ParseConsentData(consentData);
				}
			}
		}
		else
		{
			var availableConsents = await GDPRDataHandler.RequestConsent();
			Consents = availableConsents;
		}
		
		// Without consent data (a failed request, or none in the response) the flow is cancelled.
		if (Consents == null)
		{
			RequestCancel();
			return;
		}

		// The index starts at -1, so the first GetNextConsent lands on 0. With an empty list it
		// moves to 0, which equals the count, so the flow completes at once.
		ConsentList = Consents.ToList() ;
		ConsentIndex = -1;
		if (!GetNextConsent())
		{
			RequestComplete();
		}
	}

	bool GetNextConsent()
	{
		ConsentIndex++;
		if (ConsentIndex >= ConsentList.Count)
		{
			return false;
		}

		ShowConsent(ConsentList[ConsentIndex]);
		return true;
	}


	void ShowConsent(KeyValuePair<string, Consent> consent)
	{
		// A consent whose key is in the config's Order, whose uuid is already accepted, or that is
		// not required is passed over without a screen. OnConsentContinue moves straight on, so a
		// run of such consents is handled in one synchronous chain.
		if (Services.Configuration.GetValue<BrivatorCMPConfig>("BrivatorCMP", out var lconfig))
		{
			if (lconfig.Order.Contains(consent.Key))
			{
				OnConsentContinue(true);
				return;
			}
		}

		if (GDPRDataHandler.ConsentsAcceptedData.ContainsKey(consent.Value.uuid) || consent.Value.required == false)
		{
			OnConsentContinue(true);
			return;
		}
		UIManager.PopSpinner("State_LoginUser");
		switch (consent.Key)
		{
			case "age":
				m_StateMachine.Push<State_AgeGating>(new Data_Consent()
					{
						ConsentTypes = Consents,
						Consent = consent,
						ContinueAction = OnConsentContinue,
						BackAction = OnConsentBack,
						IsNewUser = m_AttachData.LoginRequest==null,
					});
				return;
			case "terms":
				m_StateMachine.Push<State_Consent>(new Data_Consent()
				{
					ConsentTypes = Consents,
					Consent = consent,
					ContinueAction = OnConsentContinue,
					BackAction = OnConsentBack,
					IsNewUser = m_AttachData.LoginRequest==null,
				});
				return;
			case "cmp":
				m_StateMachine.Push<State_Vendors>(new State_Vendors.PushStateData()
				{
					Consents = Consents,
					DismissCMP = didPressCloseButton =>
					{
						Services.ConsentHandler.HandleConsentChanges();
						OnConsentContinue(didPressCloseButton);

					},
					Source =State_Vendors.PushStateData.PushSource.Launch, 
				});
				return;

		}
	}

	void OnConsentContinue(bool accepted, Dictionary<string, object> extraData = null)
	{
		if (extraData != null)
		{
			// A later screen's value replaces an earlier one for the same key.
			foreach (var key in extraData.Keys)
			{
				m_ExtraData[key] = extraData[key];
			}
		}

		if (!GetNextConsent())
		{
			RequestComplete();
		}
	}

	private void OnConsentBack()
	{
		m_StateMachine.Pop();
		// The screen just pushed is popped and the cursor steps back one place; stepping back past
		// the first consent cancels the whole flow.
		ConsentIndex--;
		if (ConsentIndex < 0)
		{
			RequestCancel();
		}
		
	}
	

	void RequestComplete()
	{
		// Extra data is copied out before OnComplete runs, so the callback can read it from
		// GDPRDataHandler.ExtraData.
		foreach (var e in m_ExtraData)
		{
			GDPRDataHandler.ExtraData[e.Key] = e.Value;
		}

		m_AttachData.OnComplete.AttemptInvoke();
		m_OwningManager.PopExact<State_LoginGDPR>();
	}

	void RequestCancel()
	{
		m_OwningManager.PopExact<State_LoginGDPR>();
		m_AttachData.OnCancel.AttemptInvoke();
	}
}
