using System;
using System.Collections.Generic;
using Cysharp.Text;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using UnityEngine;

/// <summary>
/// The boot's error screen (Panel_BootupError). Each boot step that fails pushes an ErrorInfo and
/// waits for its callback; Retry hands control back to the step, which retries and, on success,
/// pushes its type name to mark the error settled. The screen stays while any error is unsettled
/// and pops itself once all are. After more failures of one step than its Max, Retry is withdrawn
/// and only Exit is left.
/// </summary>
public class State_BootupError : GameState
{
	/// <summary>
	/// One failed boot step: its type name, the message shown, how many failures still offer
	/// Retry, and the callback that lets the step go on.
	/// </summary>
	public struct ErrorInfo
	{
		public string Type;
		public string Message;
		public int Max;
		public Action Callback;
		public bool DisplayDiscord;
		public bool DisplayStatus;

		public ErrorInfo(string type, string message, int max, Action callback)
		{
			Type = type;
			Message = message;
			Max = max;
			Callback = callback;
			DisplayDiscord = false;
			DisplayStatus = false;
		}
	}

	private sealed class Entry
	{
		public ErrorInfo Info;
		public int Failures;
		public bool Settled;
	}

	private const string IdKey = "State_BootupError";

	/// <summary>
	/// In order of first report, so each step keeps its place on the screen.
	/// </summary>
	private readonly List<Entry> m_Entries = new List<Entry>();
	private Entry m_Current;
	private Panel_BootupError m_Panel;

	public State_BootupError()
	{
		Id = IdKey;
	}

	public override void AttachData(object obj)
	{
		if (obj is ErrorInfo lInfo)
		{
			Entry lEntry = Find(lInfo.Type);
			if (lEntry == null)
			{
				lEntry = new Entry();
				m_Entries.Add(lEntry);
			}
			lEntry.Info = lInfo;
			lEntry.Failures++;
			lEntry.Settled = false;
			m_Current = lEntry;
		}
		else if (obj is string lType)
		{
			Entry lEntry = Find(lType);
			if (lEntry == null)
			{
				lEntry = new Entry { Info = new ErrorInfo(lType, null, 0, null) };
				m_Entries.Add(lEntry);
			}
			lEntry.Settled = true;
			if (m_Current == lEntry)
			{
				m_Current = null;
			}
		}
	}

	protected override void OnEnter()
	{
		Refresh();
	}

	protected override void OnReset()
	{
		Refresh();
	}

	protected override void OnExit()
	{
		if (m_Panel != null)
		{
			Services.UIManager.Pop<Panel_BootupError>();
			m_Panel = null;
		}
	}

	/// <summary>
	/// Shows the error being waited on, or leaves once nothing is unsettled.
	/// </summary>
	private void Refresh()
	{
		if (m_Entries.TrueForAll(e => e.Settled))
		{
			m_OwningManager.PopExact<State_BootupError>();
			return;
		}

		if (m_Current == null)
		{
			// A step is retrying; the screen waits for its outcome with Retry disabled.
			m_Panel?.SetButtonInteractability(false);
			return;
		}

		if (m_Panel == null)
		{
			m_Panel = Services.UIManager.Push<Panel_BootupError>();
			m_Panel.OnRetryPressed = OnRetry;
			m_Panel.OnExitPressed = OnExit_Pressed;
			m_Panel.OnDiscordPressed = Brivator.Hub.OpenDiscordPage;
			m_Panel.OnAvakinStatusPressed = Brivator.Hub.OpenAvakinStatusPage;
		}

		ErrorInfo lInfo = m_Current.Info;
		bool lCanRetry = m_Current.Failures <= lInfo.Max;
		m_Panel.SetText(ZString.Format("{0}\n\n{1}", lInfo.Message, Summary()));
		m_Panel.SetRetry(lCanRetry);
		m_Panel.SetExit(!lCanRetry);
		m_Panel.SetDiscordButton(lInfo.DisplayDiscord);
		m_Panel.SetStatusButton(lInfo.DisplayStatus);
		m_Panel.SetButtonInteractability(true);
	}

	/// <summary>
	/// One line per reported step, in order: its type and whether it is settled.
	/// </summary>
	private string Summary()
	{
		using (var lBuilder = ZString.CreateStringBuilder())
		{
			foreach (Entry lEntry in m_Entries)
			{
				lBuilder.AppendFormat("{0}: {1}\n", lEntry.Info.Type, lEntry.Settled ? "ok" : ZString.Format("failed ({0})", lEntry.Failures));
			}
			return lBuilder.ToString().TrimEnd('\n');
		}
	}

	private void OnRetry()
	{
		if (m_Current == null)
		{
			return;
		}

		Action lCallback = m_Current.Info.Callback;
		m_Current.Info.Callback = null;
		m_Current = null;
		m_Panel?.SetButtonInteractability(false);
		lCallback.AttemptInvoke();
	}

	private static void OnExit_Pressed()
	{
		Application.Quit();
	}

	private Entry Find(string type)
	{
		return m_Entries.Find(e => e.Info.Type == type);
	}
}
