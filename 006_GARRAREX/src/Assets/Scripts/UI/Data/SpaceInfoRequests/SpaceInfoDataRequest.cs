using System.Collections.Generic;

namespace Assets.Scripts.UI.Data.SpaceInfoRequests
{
	/// <summary>
	/// One look-up of spaces for the travel screens: it turns the areas an answer lists into
	/// SpaceInfoDataObjects and hands them on, unless the look-up was dropped first.
	/// </summary>
	public class SpaceInfoDataRequest
	{
		/// <summary>The spaces a look-up found, and how it ended.</summary>
		public class SpaceInfoDataResponse
		{
			public TravelManager.eSpaceInfoRequestStatus Status = TravelManager.eSpaceInfoRequestStatus.Unknown;
			public List<SpaceInfoDataObject> SpaceInfo = new List<SpaceInfoDataObject>();
		}

		private readonly UnityEngine.Events.UnityAction<SpaceInfoDataResponse> m_Callback;
		private readonly TravelManager.eSpaceInfoRequestStatus m_EmptyStatus;

		public SpaceInfoDataRequest(UnityEngine.Events.UnityAction<SpaceInfoDataResponse> callback, TravelManager.eSpaceInfoRequestStatus emptyStatus)
		{
			m_Callback = callback;
			m_EmptyStatus = emptyStatus;
		}

		/// <summary>Set when the screen that asked no longer wants the answer.</summary>
		public bool Cancelled { get; set; }

		public bool IsDone { get; private set; }

		/// <summary>
		/// Ends the look-up: with no areas the status is the empty one this request was made with,
		/// on failure Unknown.
		/// </summary>
		public void Complete(List<Area> areas, bool success)
		{
			if (IsDone)
			{
				return;
			}
			IsDone = true;
			SpaceInfoDataResponse response = new SpaceInfoDataResponse();
			if (!success)
			{
				response.Status = TravelManager.eSpaceInfoRequestStatus.Unknown;
			}
			else
			{
				if (areas != null)
				{
					foreach (Area area in areas)
					{
						if (area != null)
						{
							response.SpaceInfo.Add(new SpaceInfoDataObject(area));
						}
					}
				}
				response.Status = response.SpaceInfo.Count > 0 ? TravelManager.eSpaceInfoRequestStatus.Ok : m_EmptyStatus;
			}
			if (!Cancelled)
			{
				m_Callback?.Invoke(response);
			}
		}
	}
}
