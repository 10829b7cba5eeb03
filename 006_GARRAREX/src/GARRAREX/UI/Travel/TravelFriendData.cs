/*
 * Holds one friend's travel entry. It builds the friend's button label from nickname and apartment
 * count, fetches the friend's spaces and turns them into spot cells. GetApartmentDetails must
 * finish with a non-empty list before GetCellList is called. GetCellList builds the cells once and
 * then returns the cached list, and GetFirstEntry reads from that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Linq;
using Assets.Scripts.UI.Data;
using Brivator;
using Cysharp.Text;
using GARRAREX.UI.Data;
using GARRAREX.Utils.Extensions;

namespace GARRAREX.UI.Travel
{
	public class TravelFriendData : TravelSpotBase
	{
		const string DefaultName = "...";

		List<SpaceInfoDataObject> TravelList { get; set; }
		List<TravelSpotData> CellList { get; set; }

		public Friend Friend { get; }
		public Action<string> OnButtonTextLoaded { get; set; }

		string FriendName { get; set; }
		string AptCount { get; set; } = DefaultName;
		public bool IsShowing { get; set; }

		public TravelFriendData(Friend friend) : base(friend.SouqaID)
		{
			CellIdentifier = "FriendSpot";
			CellSize = 120;
			Friend = friend;
			FriendName = Friend.ProcessedNickname;
			IsShowing = false;
		}

		public List<TravelSpotData> GetCellList(Action<TravelSpotBase> onPressed, Action<TravelSpotBase> onDoublePressed)
		{
			if (CellList != null)
			{
				return CellList;
			}

			CellList = new List<TravelSpotData>(TravelList.Count);

			foreach (var data in TravelList)
			{
				CellList.Add(new TravelSpotData(data) { OnPressed = onPressed, OnDoublePressed = onDoublePressed  });
			}

			return CellList;
		}

		public TravelSpotData GetFirstEntry()
		{
			return CellList[0];
		}

		/// <summary>
		/// Each part that is already available calls GenerateButtonText at once, and each loaded
		/// part calls it when it arrives. The callback can therefore get the label more than once,
		/// each time with the latest name and count.
		/// </summary>
		public void LoadButtonText(Action<string> callback)
		{
			OnButtonTextLoaded = callback;
			bool apartmentPending = LoadApartmentCount();
			bool namePending = LoadUserName();
			if (!apartmentPending && !namePending)
			{
				GenerateButtonText();
			}
		}

		private bool LoadApartmentCount()
		{
			if (!Friend.HasLoadedAreas)
			{
				Friend.LoadApartmentDetails(SetApartment);
				return true;
			}

			SetApartment(Friend);
			return false;

			void SetApartment( Friend friend)
			{
				int aptCount = Friend.NumberApartments;

				// A count of -1 shows the placeholder, 0 shows the localised "Empty" text, and any
				// other count shows its digits; for example, 3 gives "name (3)".
				switch (aptCount)
				{
					case -1:
					{
						AptCount = DefaultName;
						break;
					}

					case 0:
					{
						AptCount =  Brivator.Localisation.GetText("Empty");
						break;
					}

					default:
					{
						AptCount = ZString.Concat(Friend.NumberApartments);
						break;
					}
				}

				GenerateButtonText();
			}
		}

		private bool LoadUserName()
		{
			if (string.IsNullOrEmpty(Friend.Nickname))
			{
				// A placeholder name is taken to mean a nickname request is already running, so no
				// second request is sent.
				if (FriendName.Equals(DefaultName))
				{
					return true;
				}

				FriendName = DefaultName;
				Friend.GetNickname(SetNickname);
				return true;
			}

			SetNickname();
			return false;

			void SetNickname()
			{
				FriendName = Friend.ProcessedNickname;
				GenerateButtonText();
			}
		}

		private void GenerateButtonText()
		{
			var friendName = string.IsNullOrEmpty(FriendName) ? DefaultName : FriendName;
			OnButtonTextLoaded.AttemptInvoke(ZString.Format("{0} ({1})", friendName, ProcessedTextFactory.GetProcessedText(AptCount, true, false).Text));
		}

		public async UniTask<bool> GetApartmentDetails()
		{
			if (Friend == null)
			{
				LogService.LogError("Error: Friend is null");
				return false;
			}

			if (TravelList != null && TravelList.Count > 0)
			{
				return true;
			}

			// The callback clears this flag and WaitUntil polls it, which turns the callback API
			// into an awaitable call.
			bool requestWaiting = true;
			Services.TravelManager.GetFriendsApartmentByID(Friend.UserID, (response) =>
			{
				// Spaces are sorted by title with an ordinal comparison, so case and culture rules
				// don't apply.
				response.SpaceInfo.Sort(SpaceComparison);
				TravelList = response.SpaceInfo.ToList();
				requestWaiting = false;
			});

			await UniTask.WaitUntil(() => !requestWaiting);

			// An empty result returns false and leaves the list empty, so the next call fetches
			// again.
			return TravelList.Any();

			static int SpaceComparison(SpaceInfoDataObject x, SpaceInfoDataObject y)
			{
					return string.Compare(x.Title, y.Title, System.StringComparison.Ordinal);
			}
		}
	}
}
