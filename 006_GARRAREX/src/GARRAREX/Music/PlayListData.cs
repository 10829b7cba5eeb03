using System;
using System.Collections.Generic;
using AvaBeatsDataModel;
using GARRAREX.Async;
using GARRAREX.Data.Resources;
using GARRAREX.UI;
using UnityEngine;

namespace GARRAREX.Music
{
	/// <summary>
	/// Scroller item for one playlist row: the playlist, its tracks' rows (in the playlist's
	/// order), whether it is expanded, and its icon, loaded from the CDN on first use.
	/// </summary>
	public class PlayListData : iSingleCellInformation
	{
		private const string CellId = "PlaylistCell";

		private const float CellHeight = 160f;

		private Future<Texture2D> m_IconRequest;
		private Texture2D m_Icon;
		private Action<Texture2D> m_IconCallbacks;

		public string CellIdentifier { get; set; }
		public float CellSize { get; set; }

		public Playlist Playlist { get; }

		public List<TrackData> TrackList { get; } = new List<TrackData>();

		public bool IsSelected { get; set; }

		public PlayListData(Playlist playlist)
		{
			CellIdentifier = CellId;
			CellSize = CellHeight;
			Playlist = playlist;
		}

		/// <summary>Builds the track rows from the catalog; ids the catalog lacks are skipped.</summary>
		public void GetTrackData(List<Song> tracks)
		{
			TrackList.Clear();
			foreach (string trackId in Playlist.tracks)
			{
				Song song = tracks.Find(s => s.trackId == trackId);
				if (song != null)
				{
					TrackList.Add(new TrackData(Playlist, song));
				}
			}
		}

		/// <summary>Hands the icon to callback, at once when loaded, else when it arrives (null if it fails).</summary>
		public void GetIcon(Action<Texture2D> callback)
		{
			if (m_Icon != null || string.IsNullOrEmpty(Playlist.icon))
			{
				callback?.Invoke(m_Icon);
				return;
			}
			m_IconCallbacks += callback;
			if (m_IconRequest != null)
			{
				return;
			}
			m_IconRequest = Services.ResourceManager.Get<Texture2D>(global::Globals.EvaluateCDNUrl(Playlist.icon), ResourceOptions.Default(), future =>
			{
				if (future != m_IconRequest)
				{
					return;
				}
				m_IconRequest = null;
				m_Icon = future.IsSuccess ? future.Get() : null;
				Action<Texture2D> callbacks = m_IconCallbacks;
				m_IconCallbacks = null;
				callbacks?.Invoke(m_Icon);
			});
		}

		/// <summary>Drops the icon and any pending request.</summary>
		public void UnloadIcon()
		{
			m_IconCallbacks = null;
			if (m_IconRequest != null)
			{
				m_IconRequest.AttemptCancel();
				m_IconRequest = null;
			}
			m_Icon = null;
		}
	}
}
