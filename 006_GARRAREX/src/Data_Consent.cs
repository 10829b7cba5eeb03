using System;
using System.Collections.Generic;

/// <summary>
/// What a consent screen (State_AgeGating, State_Consent) is pushed with: every consent the
/// server asks for, the one to show, and what to do when the player answers or backs out.
/// ContinueAction is told whether he agreed and the extra data he gave ("dob" or "claimed_age").
/// </summary>
public class Data_Consent
{
	public Dictionary<string, Consent> ConsentTypes;
	public KeyValuePair<string, Consent> Consent;
	public Action<bool, Dictionary<string, object>> ContinueAction;
	public Action BackAction;
	public bool IsNewUser;
	public bool EnableBackButton = true;
}
