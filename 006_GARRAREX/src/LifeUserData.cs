using System.Collections;
using GARRAREX.ConfigurationClasses;
using GARRAREX.Utils.Extensions;

/// <summary>
/// What the client knows of a user in the room, read from their SmartFox user variables: "dn"
/// display name, "lvl" level, "badge" selected badge, "sub" subscription tier, "subv" whether it
/// is shown, "pm" and "fr" who may message them or befriend them (PrivacySettings options),
/// "bot". HasChanged is set by each Update that changed something.
/// </summary>
public class LifeUserData
{
	public readonly string SouqaId;
	public string DisplayName;
	public int Level;
	public string SelectedBadgeId;
	public int SubscriptionTier;
	public bool VisibleSubscriptionInfo;
	public PrivacySettings.eOptions PrivateMessages = PrivacySettings.eOptions.Everyone;
	public PrivacySettings.eOptions FriendRequestsFrom = PrivacySettings.eOptions.Everyone;
	public bool IsBot;
	public bool HasChanged;

	/// <summary>The avatar's controller in the room, once it has one.</summary>
	public ActionController Controller;

	public bool Bot => IsBot;

	public LifeUserData(string lSouqaId)
	{
		SouqaId = lSouqaId;
		DisplayName = lSouqaId;
	}

	/// <summary>Takes the variables that are set; the others keep their values.</summary>
	public void Update(Hashtable lVariables)
	{
		if (lVariables == null)
			return;

		var before = (DisplayName, Level, SelectedBadgeId, SubscriptionTier, VisibleSubscriptionInfo, PrivateMessages, FriendRequestsFrom, IsBot);
		if (lVariables["dn"] is string name && name.Length > 0)
			DisplayName = name;
		Level = Read(lVariables, "lvl", Level);
		if (lVariables["badge"] != null)
			SelectedBadgeId = lVariables["badge"].ToString();
		SubscriptionTier = Read(lVariables, "sub", SubscriptionTier);
		VisibleSubscriptionInfo = Read(lVariables, "subv", VisibleSubscriptionInfo ? 1 : 0) != 0;
		PrivateMessages = (PrivacySettings.eOptions)Read(lVariables, "pm", (int)PrivateMessages);
		FriendRequestsFrom = (PrivacySettings.eOptions)Read(lVariables, "fr", (int)FriendRequestsFrom);
		if (lVariables["bot"] is bool bot)
			IsBot = bot;
		HasChanged = before != (DisplayName, Level, SelectedBadgeId, SubscriptionTier, VisibleSubscriptionInfo, PrivateMessages, FriendRequestsFrom, IsBot);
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
