using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using GARRAREX;
using GARRAREX.Utils.Extensions;
using GARRAREX.WebService;

namespace Brivator
{
	/// <summary>
	/// Anyone the game shows: the signed-in player (User) and the others (Friend). Ids and names,
	/// when the person was last seen, and the profile's choices (mood, favourites, streams).
	/// </summary>
	public partial class Person
	{
		public enum eMood
		{
			Neutral,
			Happy,
			Sad,
			Ecstatic,
			Bored,
			Angry,
			Sexy,
			Surprised,
			/// <summary>The count of moods, not a mood.</summary>
			Max,
		}

		/// <summary>The favourites a profile offers are the groups' interests of the same category (eInterests' Music_…, Films_…, Fashion_…, Hobbies_…), as their names (FriendFinder_Music_…) tell.</summary>
		public enum eFaveMusic
		{
			None,
			Alternative,
			Ambient,
			Blues,
			Classical,
			Country,
			Disco,
			DrumBass,
			Electronic,
			Folk,
			Garage,
			Hardcore,
			HipHop,
			House,
			JPop,
			Jazz,
			Jungle,
			KPop,
			Latin,
			Metal,
			Noise,
			PlaysAndMusicals,
			Pop,
			RB,
			Reggae,
			Rock,
			Techno,
			Trance,
		}

		public enum eFaveFilm
		{
			None,
			Action,
			Adventure,
			Animation,
			Anime,
			Biopic,
			Comedy,
			Drama,
			Family,
			Fantasy,
			Horror,
			Musical,
			Romance,
			Scifi,
			Sport,
			Thriller,
			Western,
		}

		public enum eFaveFashion
		{
			None,
			Alternative,
			Bohemian,
			Bollywood,
			Casual,
			Chic,
			Classic,
			Club,
			Cosplay,
			Cute,
			Emo,
			Fantasy,
			Feminine,
			Formal,
			Geeky,
			Glamorous,
			Goth,
			Gothic,
			Grunge,
			Gym,
			HipHop,
			Hippie,
			Hipster,
			Kawaii,
			Masculine,
			Military,
			Minimalist,
			Modern,
			Preppy,
			Punk,
			Raver,
			Rocker,
			Skater,
			Smart,
			Sporty,
			Steampunk,
			Street,
			Surfer,
			Urban,
			Vintage,
			Western,
		}

		public enum eFaveHobby
		{
			None,
			Acting,
			Adventuring,
			Aikido,
			Animals,
			Archery,
			Art,
			Athletics,
			Avakin,
			BMX,
			Baking,
			Baseball,
			Basketball,
			Blogging,
			BoardGames,
			Books,
			Boxing,
			Capoeira,
			CardGames,
			Climbing,
			Coding,
			Collecting,
			Comics,
			Cooking,
			Cosplaying,
			Crafts,
			Cricket,
			Cycling,
			Dancing,
			Debating,
			Decorating,
			Drawing,
			Editing,
			Embroidery,
			Fashion,
			Filmmaking,
			Films,
			Fishing,
			Football,
			Gardening,
			Golf,
			Hiking,
			History,
			Hockey,
			Horseriding,
			JiuJitsu,
			Judo,
			Karate,
			Kickboxing,
			Knitting,
			KravMaga,
			KungFu,
			Magic,
			MartialArts,
			MuayThai,
			Music,
			Painting,
			Photography,
			Pottery,
			Rugby,
			Running,
			Scrapbooking,
			Sculpting,
			Sewing,
			Shopping,
			Singing,
			Skateboarding,
			Skating,
			Soccer,
			SocialMedia,
			Sports,
			Stargazing,
			Streaming,
			Surfing,
			Swimming,
			TV,
			Taekwondo,
			TaiChi,
			Tennis,
			Theatre,
			Travel,
			VideoGames,
			Vlogging,
			Volleyball,
			Walking,
			WorkingOut,
			Wrestling,
			Writing,
			Yoga,
		}

		/// <summary>One stream channel shown on a profile, in Priority order.</summary>
		public class ProfileStreamDetails
		{
			public string Id;
			public int Priority;
			public bool Visible = true;
			public bool CanBeToggled = true;

			/// <summary>Reads one entry of the "profile_stream_details" map (or the configuration's defaults).</summary>
			public void Deserialise(string id, Dictionary<string, object> data)
			{
				Id = id;
				if (data == null)
				{
					return;
				}
				data.GetValidEntry("priority", out Priority, Priority);
				data.GetValidEntry("visible", out Visible, Visible);
				data.GetValidEntry("can_be_toggled", out CanBeToggled, CanBeToggled);
			}

			public void ToggleVisible(bool visible)
			{
				Visible = visible;
			}

			public void SetPriority(int priority)
			{
				Priority = priority;
			}
		}

		public long UserID { get; protected set; }
		public string SouqaID { get; protected set; }
		public string DratavanID => UserID.ToString();
		public string CleanSouqaID => SouqaID?.Trim();
		public string Nickname { get; protected set; }
		public string ProcessedNickname { get; protected set; }

		/// <summary>Unix seconds of the last time the person was seen online; 0 when unknown.</summary>
		public long LastSeen { get; set; }

		public string LastSeenString
		{
			get
			{
				if (LastSeen <= 0)
				{
					return string.Empty;
				}
				TimeSpan ago = DateTimeOffset.UtcNow - DateTimeOffset.FromUnixTimeSeconds(LastSeen);
				if (ago.TotalDays >= 1)
				{
					return ((int)ago.TotalDays) + "d";
				}
				if (ago.TotalHours >= 1)
				{
					return ((int)ago.TotalHours) + "h";
				}
				return Math.Max(1, (int)ago.TotalMinutes) + "m";
			}
		}

		/// <summary>Takes the name and ids of a profile or friend-list entry.</summary>
		protected void ReadIdentity(Dictionary<string, object> data)
		{
			if (data.GetValidEntry("user_id", out long userId))
			{
				UserID = userId;
			}
			data.GetValidEntry("souqa_id", out string souqaId, SouqaID ?? UserID.ToString());
			SouqaID = souqaId;
			data.GetValidEntry("username", out string nickname, Nickname);
			Nickname = nickname;
			data.GetValidEntry("processed_name", out string processed, nickname);
			ProcessedNickname = processed;
			if (!string.IsNullOrEmpty(Nickname) && !string.IsNullOrEmpty(SouqaID) && Services.Ref.CachedNameStore.Reference != null)
			{
				Services.CachedNameStore.Store(SouqaID, Nickname, ProcessedNickname);
			}
		}

		/// <summary>Fills in the name from the name store or else the person's profile, then calls back.</summary>
		public void GetNickname(Action callback)
		{
			if (string.IsNullOrEmpty(Nickname) && Services.Ref.CachedNameStore.Reference != null
				&& Services.CachedNameStore.TryGet(SouqaID, out string nickname, out string processed))
			{
				Nickname = nickname;
				ProcessedNickname = processed;
			}
			if (!string.IsNullOrEmpty(Nickname) || string.IsNullOrEmpty(SouqaID))
			{
				callback?.Invoke();
				return;
			}
			LoadNicknameAsync(callback).Forget();
		}

		async UniTaskVoid LoadNicknameAsync(Action callback)
		{
			IWebRequest request = await WebServices.ProfileGet(SouqaID).ToUniTask();
			if (request.IsSuccess && request.ResponseData != null)
			{
				ReadIdentity(request.ResponseData);
			}
			callback?.Invoke();
		}
	}
}
