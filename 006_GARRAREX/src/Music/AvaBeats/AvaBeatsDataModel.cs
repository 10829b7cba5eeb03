using System;
using System.Collections.Generic;
using JsonFx.Json;

namespace AvaBeatsDataModel
{
	/// <summary>
	/// The room music player's state as the owner sends it to visitors (serialised into the
	/// room's aux data): what plays, where, from which position and with which controls. A
	/// default one (Open, no station) clears the room's station.
	/// </summary>
	[Serializable]
	public class AvaBeatsSyncPoint
	{
		public enum StreamState
		{
			Open,
			PLAY,
			STOP
		}

		public StreamState streamState = StreamState.Open;
		public string songId = string.Empty;
		public int areaID = -1;
		public string stationID = string.Empty;
		/// <summary>Seconds into the song.</summary>
		public float streamPos;
		public string sender = string.Empty;
		/// <summary>Server time ticks when sent.</summary>
		public long timestamp;
		public bool repeat;
		public int shuffleSeed;
		public int volume;

		public string ToJson()
		{
			return JsonWriter.Serialize(new Dictionary<string, object>
			{
				{ "streamState", streamState.ToString() },
				{ "songId", songId },
				{ "areaID", areaID },
				{ "stationID", stationID },
				{ "streamPos", streamPos },
				{ "sender", sender },
				{ "timestamp", timestamp },
				{ "repeat", repeat },
				{ "shuffleSeed", shuffleSeed },
				{ "volume", volume }
			});
		}
	}

	/// <summary>A track of the music catalog.</summary>
	[Serializable]
	public class Song
	{
		public string trackId;
		public string name;
		public string artist;
		public string artistID;
		public string genre;
		public string url;
		/// <summary>Seconds.</summary>
		public int tracklength;

		/// <summary>The same track (by id); false against null.</summary>
		public bool Matches(Song other)
		{
			return other != null && other.trackId == trackId;
		}
	}

	/// <summary>A station of the music catalog: its track ids in play order.</summary>
	[Serializable]
	public class Playlist
	{
		public string id;
		public string playlistName;
		public string genre;
		public string colour;
		public string icon;
		public string[] tracks = new string[0];

		/// <summary>The same station (by id); false against null.</summary>
		public bool Matches(Playlist other)
		{
			return other != null && other.id == id;
		}
	}
}
