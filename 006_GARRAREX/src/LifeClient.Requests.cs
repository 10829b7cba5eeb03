using System;
using System.Collections;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;
using UnityEngine;
using static GARRAREX.WebService.WebServices;

/// <summary>
/// LifeClient's smaller requests to the servers: a fresh SmartFox login token, telling the zone
/// an area changed, and moving the player through a room's transition node.
/// </summary>
public partial class LifeClient
{
	/// <summary>
	/// Asks the web API for a new SmartFox login token and hands it to the connection, so the
	/// next login carries what changed on the account. A failure leaves the old token.
	/// </summary>
	public static async UniTask UpdateSfsLoginTokenAsync()
	{
		IWebRequest request = await WebServices.GetSFSLoginToken().ToUniTask();
		if (request.ResponseStatus != eResponseStatus.Successful || !request.ResponseData.GetValidEntry("signature", out string token))
		{
			LogService.LogWarning("LifeClient: could not refresh the SmartFox login token");
			return;
		}
		Services.LifeClient?.Connection?.SetLoginToken(token);
	}

	public void UpdateSFSLoginToken()
	{
		UpdateSfsLoginTokenAsync().Forget();
	}

	/// <summary>[x, y] (numbers of any kind) as a vector; zero when it is not one.</summary>
	public static Vector2 GetVector2(object lValue)
	{
		if (lValue is IList list && list.Count >= 2)
		{
			try
			{
				return new Vector2(Convert.ToSingle(list[0]), Convert.ToSingle(list[1]));
			}
			catch (Exception)
			{
			}
		}
		return Vector2.zero;
	}

	/// <summary>
	/// Tells the zone the area was saved ("ru"): its id, access level, the room (-1: all) and
	/// its owner, so the players in it get the new layout.
	/// </summary>
	public void RequestSceneUpdate(int lAreaId, eAreaAccessLevel lAccessLevel, int lRoomIndex, string lOwnerId)
	{
		var data = new Hashtable
		{
			{ "id", lAreaId },
			{ "t", lAccessLevel.ToString() },
			{ "ri", lRoomIndex },
			{ "o", lOwnerId }
		};
		Services.SmartFoxWrapper.SendXt("me", "ru", data);
	}

	/// <summary>Moves the user to the room behind the transition node of this name ("tu").</summary>
	public void ActionTransitionUser(string lUserId, string lTransitionNodeName)
	{
		var data = new Hashtable
		{
			{ "u", lUserId },
			{ "n", lTransitionNodeName }
		};
		Services.SmartFoxWrapper.SendXt("me", "tu", data);
	}
}
