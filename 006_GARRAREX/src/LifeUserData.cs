using System;
using System.Collections;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils.Extensions;

/// <summary>
/// What the client knows of a user in the room, read from their SmartFox user variables: "dn"
/// display name, "lvl" level, "badge" selected badge, "sub" subscription tier, "subv" whether it
/// is shown, "pm" and "fr" who may message them or befriend them (PrivacySettings options),
/// "bot", "mod" moderator, "mood". HasChanged tells which of them the last Update changed.
/// </summary>
public class LifeUserData
{
	/// <summary>The values an Update can change, for HasChanged.</summary>
	[Flags]
	public enum eUserDataBitMask
	{
		None = 0,
		DisplayName = 1 << 0,
		Level = 1 << 1,
		Badge = 1 << 2,
		Subscription = 1 << 3,
		PrivateMessages = 1 << 4,
		FriendRequestFrom = 1 << 5,
		Bot = 1 << 6,
		Moderator = 1 << 7,
		Mood = 1 << 8,
		All = ~0
	}

	public readonly string SouqaId;
	public string DisplayName;
	public int Level;
	public string SelectedBadgeId;
	public int SubscriptionTier;
	public bool VisibleSubscriptionInfo;
	public PrivacySettings.eOptions PrivateMessages = PrivacySettings.eOptions.Everyone;
	public PrivacySettings.eOptions FriendRequestsFrom = PrivacySettings.eOptions.Everyone;
	public bool IsBot;
	/// <summary>Non-zero for a moderator.</summary>
	public int Moderator;
	/// <summary>The mood the user shows (set locally as soon as the player picks one).</summary>
	public int MoodState;
	/// <summary>The avatar is being changed (e.g. in the editor) and should not be interacted with.</summary>
	public bool AvakinBusy;

	private eUserDataBitMask m_Changed;

	/// <summary>The avatar's controller in the room, once it has one.</summary>
	public ActionController Controller;

	public string SouqaID => SouqaId;

	/// <summary>1 for a bot, else 0.</summary>
	public int Bot => IsBot ? 1 : 0;

	public LifeUserData(string lSouqaId)
	{
		SouqaId = lSouqaId;
		DisplayName = lSouqaId;
	}

	/// <summary>Whether the last Update changed any of these values.</summary>
	public bool HasChanged(eUserDataBitMask lMask = eUserDataBitMask.All)
	{
		return (m_Changed & lMask) != 0;
	}

	/// <summary>Takes the variables that are set; the others keep their values.</summary>
	public void Update(Hashtable lVariables)
	{
		if (lVariables == null)
			return;

		m_Changed = eUserDataBitMask.None;
		if (lVariables["dn"] is string name && name.Length > 0)
			Set(ref DisplayName, name, eUserDataBitMask.DisplayName);
		Set(ref Level, Read(lVariables, "lvl", Level), eUserDataBitMask.Level);
		if (lVariables["badge"] != null)
			Set(ref SelectedBadgeId, lVariables["badge"].ToString(), eUserDataBitMask.Badge);
		Set(ref SubscriptionTier, Read(lVariables, "sub", SubscriptionTier), eUserDataBitMask.Subscription);
		Set(ref VisibleSubscriptionInfo, Read(lVariables, "subv", VisibleSubscriptionInfo ? 1 : 0) != 0, eUserDataBitMask.Subscription);
		Set(ref PrivateMessages, (PrivacySettings.eOptions)Read(lVariables, "pm", (int)PrivateMessages), eUserDataBitMask.PrivateMessages);
		Set(ref FriendRequestsFrom, (PrivacySettings.eOptions)Read(lVariables, "fr", (int)FriendRequestsFrom), eUserDataBitMask.FriendRequestFrom);
		if (lVariables["bot"] is bool bot)
			Set(ref IsBot, bot, eUserDataBitMask.Bot);
		Set(ref Moderator, Read(lVariables, "mod", Moderator), eUserDataBitMask.Moderator);
		Set(ref MoodState, Read(lVariables, "mood", MoodState), eUserDataBitMask.Mood);
	}

	private void Set<T>(ref T lField, T lValue, eUserDataBitMask lBit)
	{
		if (!Equals(lField, lValue))
		{
			lField = lValue;
			m_Changed |= lBit;
		}
	}

	private static int Read(Hashtable lVariables, string lKey, int lDefault)
	{
		object value = lVariables[lKey];
		if (value == null)
			return lDefault;
		try
		{
			return System.Convert.ToInt32(value);
		}
		catch (System.Exception)
		{
			return lDefault;
		}
	}
}
