using System;
using System.Collections;
using GARRAREX;
using GARRAREX.Metrics;

namespace DeepLinking.Routing
{
	/// <summary>
	/// Links to a space: avakinlife://area/&lt;area id&gt;[/&lt;room index&gt;]. As the "area" route it
	/// travels there (State_BeginTraveling); FromDeeplink turns such a link into the data to travel
	/// there; GenerateBranchLink shares the link of the space the player is in.
	/// </summary>
	public class AreaHandler : IRouteHandler
	{
		public const string AreaRoute = "area";
		private const string Scheme = "avakinlife";

		private State_BeginTraveling.SceneJoinData m_JoinData;

		public string Route => AreaRoute;

		public bool LoadParametersofURL(string[] lPathSegments, string url)
		{
			m_JoinData = FromDeeplink(url);
			return m_JoinData != null;
		}

		/// <summary>Travels to the linked space; while the game is still loading the link is dropped.</summary>
		public IEnumerator EnterCoroutine()
		{
			return Travel(m_JoinData);
		}

		/// <summary>Travels by a link's data (this route's and the scene route's); while the game is still loading the link is dropped.</summary>
		public static IEnumerator Travel(State_BeginTraveling.SceneJoinData joinData)
		{
			yield return null;

			switch (Services.Main.AppState)
			{
				case Main.eAppState.Init:
				case Main.eAppState.Loading:
					LogService.LogError("Trying to JoinGame While Loading is not possible");
					yield break;
			}

			joinData.TravelIntentContext = TravelIntentUtils.Context.deep_link;
			State_BeginTraveling.PushNew(joinData);
		}

		public void Reset()
		{
			m_JoinData = null;
		}

		/// <summary>The link of a space (and room, when not the first).</summary>
		public static string CreateLink(int areaId, int roomIndex)
		{
			return roomIndex > 0
				? string.Concat(Scheme, "://", AreaRoute, "/", areaId.ToString(), "/", roomIndex.ToString())
				: string.Concat(Scheme, "://", AreaRoute, "/", areaId.ToString());
		}

		/// <summary>The travel data of a space link, or null when url is not one.</summary>
		public static State_BeginTraveling.SceneJoinData FromDeeplink(string url)
		{
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri)
				|| !string.Equals(uri.Scheme, Scheme, StringComparison.OrdinalIgnoreCase)
				|| !string.Equals(uri.Host, AreaRoute, StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}
			string[] segments = uri.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (segments.Length == 0 || !int.TryParse(segments[0], out int areaId) || areaId < 0)
			{
				return null;
			}
			int roomIndex = 0;
			if (segments.Length > 1 && (!int.TryParse(segments[1], out roomIndex) || roomIndex < 0))
			{
				return null;
			}
			return new State_BeginTraveling.SceneJoinData { AreaId = areaId, RoomIndex = roomIndex };
		}

		/// <summary>Shares the link of the space (and room) the player is in.</summary>
		public static void GenerateBranchLink()
		{
			Apartment apartment = Services.Apartment;
			if (apartment == null || apartment.AreaId < 0)
			{
				return;
			}
			Brivator.Sharing.ShareLink(apartment.ApartmentName, CreateLink(apartment.AreaId, apartment.RoomIndex));
		}
	}
}
