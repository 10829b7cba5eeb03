using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

/// <summary>The requests that wait for the server's answer by request id ("rID").</summary>
public enum eSFSRequestType
{
	CREATE_NODE_CHAT_GROUP,
}

public enum eSFSCallbackResult
{
	OK,
	FAILED,
}

/// <summary>
/// A request to the server whose answer comes back with the same "rID": made before sending, it
/// waits in the table until Complete hands it the answer ("s" 1 is OK).
/// </summary>
public class SFSRequest
{
	public delegate void Callback(eSFSRequestType lRequestType, eSFSCallbackResult lResult, Dictionary<string, object> lJson);

	private static readonly Dictionary<int, SFSRequest> s_Pending = new Dictionary<int, SFSRequest>();
	private static int s_NextID;

	public readonly int requestID;
	public readonly eSFSRequestType requestType;
	private readonly Callback m_Callback;

	public SFSRequest(eSFSRequestType lRequestType, Callback lCallback)
	{
		requestID = ++s_NextID;
		requestType = lRequestType;
		m_Callback = lCallback;
		s_Pending[requestID] = this;
	}

	/// <summary>Routes an answer carrying "rID" to its request; false when none waits for it.</summary>
	public static bool Complete(Dictionary<string, object> lJson)
	{
		if (!lJson.GetValidEntry("rID", out int id) || !s_Pending.TryGetValue(id, out SFSRequest request))
			return false;
		s_Pending.Remove(id);
		lJson.GetValidEntry("s", out int success, 0);
		request.m_Callback?.Invoke(request.requestType, success == 1 ? eSFSCallbackResult.OK : eSFSCallbackResult.FAILED, lJson);
		return true;
	}

	/// <summary>Drops every waiting request (the connection is gone, no answer will come).</summary>
	public static void FailAll()
	{
		var pending = new List<SFSRequest>(s_Pending.Values);
		s_Pending.Clear();
		foreach (var request in pending)
			request.m_Callback?.Invoke(request.requestType, eSFSCallbackResult.FAILED, null);
	}
}
