using GARRAREX.WebService;
using UnityEngine;

namespace Assets.Scripts.UI.Data
{
	/// <summary>
	/// Finds places to travel to for the travel screens. It runs one look-up at a time: a screen
	/// that leaves while one runs cancels it, and its answer is then dropped.
	/// </summary>
	public class TravelManager : MonoBehaviour
	{
		/// <summary>How a look-up of spaces ended.</summary>
		public enum eSpaceInfoRequestStatus
		{
			Unknown,
			Ok,
			NoAreasFound,
			NoFavourites,
			UserNotFound,
		}

		private IWebRequest m_CurrentRequest;

		/// <summary>Whether a look-up is waiting for its answer.</summary>
		public bool WebRequestActive => m_CurrentRequest != null && !m_CurrentRequest.IsDone;

		/// <summary>Drops the running look-up: its answer reaches no screen.</summary>
		public void CancelCurrentRequest()
		{
			m_CurrentRequest = null;
		}
	}
}
