/*
 * Static cache of server-suggested usernames. Initialise creates a queue and a name lookup and
 * starts the first fetch. TryGetUsername hands over the next unexpired suggestion at once, or
 * stores the callback to be answered when ProcessUsernames receives the next batch. A refill
 * starts whenever the queue drops to the threshold. PendingRequest keeps only one fetch in flight,
 * and ServiceError records whether the last response was null.
 */
using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX.WebService;
using UnityEngine;

using static GARRAREX.LogService;
using static GARRAREX.WebService.WebServices;

public class SuggestedUsernames {
	private const int SUGGESTION_THRESHOLD = 1;
		
	private static Queue<UsernameData> m_SuggestedUsernameQueue;
	private static Dictionary<string, UsernameData> m_SuggestedUsernameLookup;
	private static Action<UsernameData> m_PendingUsernameCallback;

	public static bool IsInitialised => m_SuggestedUsernameQueue != null;
	public static bool PendingRequest { get; private set; }
	public static bool ServiceError { get; private set; }

	public static void Initialise() {
		if (m_SuggestedUsernameQueue == null) {
			m_SuggestedUsernameQueue = new Queue<UsernameData>(12);
			m_SuggestedUsernameLookup = new Dictionary<string, UsernameData>(12);
			FetchUsernames();
		}
	}

	public static bool TryGetUsername(Action<UsernameData> callback) {
		UsernameData result = null;
		
		// Initialise must run first, because the queue is null until then.
		if (m_SuggestedUsernameQueue.Count > 0) {
			result = m_SuggestedUsernameQueue.Dequeue();

			var stopDequeueing = false;
			// Expired entries are skipped by dequeuing again. When the queue runs dry, Dequeue
			// throws and result becomes null, so the caller falls through to the pending path.
			while (!stopDequeueing && Time.realtimeSinceStartup > result.EpirationTime) {
				Log(ZString.Format("Discarding username suggestion '{0}' as it has expired.", result.Username));
				try {
					result = m_SuggestedUsernameQueue.Dequeue();
				} catch (InvalidOperationException e) {
					stopDequeueing = true;
					result = null;
					LogWarning("Queue is empty, handled execption: {0}", e.Message);
				}
			}
			Log(ZString.Format("Username suggestion used: {0} suggestions.", m_SuggestedUsernameQueue.Count));
			if (m_SuggestedUsernameQueue.Count <= SUGGESTION_THRESHOLD) {
				Log("Username suggestion at threshold...");
				FetchUsernames();
			}

			if (result != null) {
				m_PendingUsernameCallback = null;
				callback(result);
				return true;
			}
		}

		FetchUsernames();

		// Only one callback can wait at a time. A different one is refused while another is
		// pending, but the same callback may register again.
		if (m_PendingUsernameCallback != null && m_PendingUsernameCallback != callback) {
			LogError("TryGetUsername - There is a pending callback, waiting for a response from the backend");
			return false;
		}

		m_PendingUsernameCallback = callback;
		return false;
	}

	private static void FetchUsernames() {
		if (PendingRequest) {
			return;
		}
		Log("SuggestedUsernames - Fetching more usernames.");
		PendingRequest = true;
		WebServices.ObtainUsernameSuggestions(ProcessUsernames);
	}

	private static void ProcessUsernames(UsernameData[] newUsernames) {
		PendingRequest = false;
		if(newUsernames != null) {
			ServiceError = false;

			foreach (UsernameData username in newUsernames) {
				// Entries that fail Validate are dropped. A repeated name overwrites its earlier
				// lookup entry.
				if (username.Validate()) {
					m_SuggestedUsernameQueue.Enqueue(username);
					m_SuggestedUsernameLookup[username.Username] = username;
				}
			}
			Log(ZString.Format("Username suggestions updated: {0} suggestions.", m_SuggestedUsernameQueue.Count));
			if(m_PendingUsernameCallback != null) {
				// Retrying hands the new batch to the waiting caller, and TryGetUsername clears
				// the pending callback when it succeeds.
				TryGetUsername(m_PendingUsernameCallback);
			}
		}
		else {
			ServiceError = true;
			var callback = m_PendingUsernameCallback;
			m_PendingUsernameCallback = null;
			// The callback is cleared before it is invoked with null, so a failed fetch answers it
			// only once.
			callback?.Invoke(null);
		}
	}

	public static bool AlreadyValidated(string username, out UsernameData usernameData) {
		usernameData = null;
		// Returns false before Initialise, because the lookup is still null.
		return m_SuggestedUsernameLookup != null && m_SuggestedUsernameLookup.TryGetValue(username, out usernameData);
	}
}
