using System.Collections.Generic;

namespace Smartfox
{
	/// <summary>
	/// SmartFoxConnection's progress. The order matters: it compares with &gt;= AUTHORIZED and
	/// &lt; READY.
	/// </summary>
	public enum SfsState
	{
		DISCONNECTED,
		TOKEN_REQUESTED,
		CONNECTING,
		CONNECTED,
		AUTHORIZED,
		READY,
	}

	/// <summary>What SmartFoxConnection reports to its owner (the StatusCB).</summary>
	public enum StatusEvent
	{
		ACQUIRING_LOGIN_TOKEN,
		FAILED_TO_ACQUIRE_TOKEN,
		CONNECTING,
		FAILED_TO_CONNECT,
		CONNECTED,
		AUTHORIZED,
		LOGIN_FAILED,
		ALREADY_LOGGED_IN,
		PLATFORM_DATA,
		PLATFORM_DATA_TIMEOUT,
		REQUESTING_SCENE_LIST,
		ENTERING_SCENE,
		LEFT_SCENE,
		DISCONNECTED,
		CONNECTION_LOST,
		UNKNOWN_ERROR,
	}

	/// <summary>Another user entered the room: their SmartFox id, as text.</summary>
	public delegate void UserJoinedCB(string lUserId);

	/// <summary>Another user left the room: their SouqaID.</summary>
	public delegate void UserLeftCB(string lSouqaId);

	/// <summary>Handles one "json" extension response; the command is in lJsonData["r"].</summary>
	public delegate void Processor(Dictionary<string, object> lJsonData);

	/// <summary>The base of the connections to a play server; SmartFoxConnection is the one there is.</summary>
	public abstract class PlayServerConnection
	{
	}

	/// <summary>
	/// Where to travel: one subclass a way of joining (by area id, area tag, friend, invite or
	/// random scene). Two targets are the same when they are the same object.
	/// </summary>
	public abstract class JoinData
	{
	}
}
