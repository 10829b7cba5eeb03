using System;
using SmartFoxClientAPI.Data;

/// <summary>Why the SmartFox connection reported an error (SmartFoxWrapper.m_OnError).</summary>
public enum eSFSError
{
	Unknown,
	ConnectionFailed,
	LoginFailed,
	ConnectionLost,
	JoinFailed,
}

public class LoginEventArgs : EventArgs
{
	public readonly string UserName;
	/// <summary>The address of the server the zone hands this user ("sf://host:port").</summary>
	public readonly string SFSAddr;

	public LoginEventArgs(string lUserName, string lSFSAddr)
	{
		UserName = lUserName;
		SFSAddr = lSFSAddr;
	}
}

/// <summary>
/// A user entered a room: NewUserID is this client's own id when it is the one that joined.
/// </summary>
public class EnterRoomEventArgs : EventArgs
{
	public readonly int RoomID;
	public readonly int NewUserID;
	/// <summary>The SmartFox name (SouqaID) of the user who came in.</summary>
	public readonly string NewUserName;
	public readonly Room Room;

	public EnterRoomEventArgs(int lRoomID, int lNewUserID, Room lRoom, string lNewUserName = null)
	{
		RoomID = lRoomID;
		NewUserID = lNewUserID;
		Room = lRoom;
		NewUserName = lNewUserName;
	}
}

public class LeaveRoomEventArgs : EventArgs
{
	/// <summary>Who left: their SmartFox id and their login name, the SouqaID.</summary>
	public class PersonData
	{
		public int SmartFoxID;
		public string SouqaId;
	}

	public readonly int RoomID;
	public readonly PersonData Person;

	public LeaveRoomEventArgs(int lRoomID, int lSmartFoxID, string lSouqaId)
	{
		RoomID = lRoomID;
		Person = new PersonData { SmartFoxID = lSmartFoxID, SouqaId = lSouqaId };
	}
}

/// <summary>A public message of the room.</summary>
public class StringEventArgs : EventArgs
{
	public readonly string Message;
	public readonly User Sender;
	public readonly int RoomID;

	public StringEventArgs(string lMessage, User lSender, int lRoomID)
	{
		Message = lMessage;
		Sender = lSender;
		RoomID = lRoomID;
	}
}

public class PrivateMsgEventArgs : StringEventArgs
{
	public PrivateMsgEventArgs(string lMessage, User lSender, int lRoomID) : base(lMessage, lSender, lRoomID)
	{
	}
}

/// <summary>
/// An extension response: message is its format ("json", whose obj is a
/// Dictionary&lt;string, object&gt; with the command in "r").
/// </summary>
public class ResponseEventArgs : EventArgs
{
	public readonly string message;
	public readonly object obj;

	public ResponseEventArgs(string lMessage, object lObj)
	{
		message = lMessage;
		obj = lObj;
	}
}

public class DrainingEventArgs : EventArgs
{
	public readonly bool IsDraining;

	public DrainingEventArgs(bool lIsDraining)
	{
		IsDraining = lIsDraining;
	}
}
