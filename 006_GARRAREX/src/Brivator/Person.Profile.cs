using System;
using System.Collections.Generic;
using GARRAREX.Utils.Extensions;

namespace Brivator
{
	public partial class Person
	{
		/// <summary>
		/// One part of a person's profile that a profile request can ask for (WebServices.GetProfile
		/// with ProfileGetConfig.Widgets): its name in the request, and how it reads its part of the
		/// answer.
		/// </summary>
		public abstract class ProfileWidget
		{
			/// <summary>The part's name in a profile request.</summary>
			public abstract string WidgetName { get; }

			/// <summary>True once the part was read from the server.</summary>
			public bool Loaded { get; protected set; }

			/// <summary>Reads the part from a profile answer; missing entries keep their values.</summary>
			public abstract void Load(Dictionary<string, object> data);
		}

		/// <summary>The person's XP and level.</summary>
		public class ExpWidget : ProfileWidget
		{
			public override string WidgetName => "xp";

			public long Xp { get; private set; }
			public int Level { get; private set; }

			public override void Load(Dictionary<string, object> data)
			{
				if (data == null)
				{
					return;
				}
				// The XP answer: {"avakinlife": {"Xp", "Level", …}}; a profile carries the XP alone.
				if (data.GetValidEntry("avakinlife", out Dictionary<string, object> main) && main != null)
				{
					main.GetValidEntry("Xp", out long xp, Xp);
					main.GetValidEntry("Level", out int level, Level);
					Xp = xp;
					Level = level;
					Loaded = true;
				}
				else if (data.GetValidEntry("xp", out long xp))
				{
					Xp = xp;
					data.GetValidEntry("level", out int level, Level);
					Level = level;
					Loaded = true;
				}
			}
		}

		/// <summary>Where the person is from, how long he has been a member, his friends, likes and visits.</summary>
		public class ProfileData : ProfileWidget
		{
			public override string WidgetName => "profile";

			/// <summary>The country's eFlagNames name; "NONE" when not set.</summary>
			public string Location { get; set; } = eFlagNames.NONE.ToString();
			public int Hits { get; private set; }
			public int Likes { get; set; }
			/// <summary>Unix seconds of the registration; 0 when unknown.</summary>
			public long DateRegistered { get; private set; }
			public int FriendCount { get; private set; }

			public override void Load(Dictionary<string, object> data)
			{
				if (data == null)
				{
					return;
				}
				data.GetValidEntry("location", out string location, Location);
				Location = string.IsNullOrEmpty(location) ? eFlagNames.NONE.ToString() : location;
				data.GetValidEntry("hits", out int hits, Hits);
				Hits = hits;
				data.GetValidEntry("likes", out int likes, Likes);
				Likes = likes;
				data.GetValidEntry("created", out long created, DateRegistered);
				DateRegistered = created;
				if (data.TryGetValue("friends", out object friends) && friends is System.Collections.ICollection list)
				{
					FriendCount = list.Count;
				}
				else
				{
					data.GetValidEntry("friend_count", out int count, FriendCount);
					FriendCount = count;
				}
				Loaded = true;
			}
		}

		/// <summary>The person's mood and favourites.</summary>
		public class DetailsData : ProfileWidget
		{
			public override string WidgetName => "details";

			private eMood m_Mood = eMood.Neutral;
			private eFaveMusic m_FaveMusic;
			private eFaveFilm m_FaveFilm;
			private eFaveFashion m_FaveFashion;
			private eFaveHobby m_FaveHobby;
			private bool m_Changed;

			public eMood Mood { get => m_Mood; set => Change(ref m_Mood, value); }
			public eFaveMusic FaveMusic { get => m_FaveMusic; set => Change(ref m_FaveMusic, value); }
			public eFaveFilm FaveFilm { get => m_FaveFilm; set => Change(ref m_FaveFilm, value); }
			public eFaveFashion FaveFashion { get => m_FaveFashion; set => Change(ref m_FaveFashion, value); }
			public eFaveHobby FaveHobby { get => m_FaveHobby; set => Change(ref m_FaveHobby, value); }

			private void Change<T>(ref T field, T value) where T : struct, Enum
			{
				if (!field.Equals(value))
				{
					field = value;
					m_Changed = true;
				}
			}

			/// <summary>
			/// True when the player changed a detail since the last call (the edit screen then
			/// refreshes the profile); the changes are taken as applied.
			/// </summary>
			public bool ApplyChanges()
			{
				bool changed = m_Changed;
				m_Changed = false;
				return changed;
			}
			/// <summary>Unix seconds of the last time the e-mail verification prompt showed.</summary>
			public long EmailVerificationUILastShownTimestamp { get; set; }

			public override void Load(Dictionary<string, object> data)
			{
				if (data == null)
				{
					return;
				}
				m_Mood = Read("mood", m_Mood);
				m_FaveMusic = Read("favourite_music", m_FaveMusic);
				m_FaveFilm = Read("favourite_film", m_FaveFilm);
				m_FaveFashion = Read("favourite_fashion", m_FaveFashion);
				m_FaveHobby = Read("favourite_hobby", m_FaveHobby);
				data.GetValidEntry("email_verification_ui_shown", out long shown, EmailVerificationUILastShownTimestamp);
				EmailVerificationUILastShownTimestamp = shown;
				Loaded = true;

				T Read<T>(string key, T current) where T : struct, Enum
				{
					return data.GetValidEntry(key, out string name) && Enum.TryParse(name, true, out T value) ? value : current;
				}
			}
		}

		/// <summary>How many apartments, clothes and petkins the person owns.</summary>
		public class CollectionData : ProfileWidget
		{
			public override string WidgetName => "collection";

			public int Apartments { get; private set; }
			public int Clothes { get; private set; }
			public int Petkins { get; private set; }

			/// <summary>True after a purchase changed what the person owns, until the counts are read again.</summary>
			public bool IsDirty { get; private set; }

			public void SetDirty()
			{
				IsDirty = true;
			}

			public override void Load(Dictionary<string, object> data)
			{
				if (data == null)
				{
					return;
				}
				if (!data.GetValidEntry("collection", out Dictionary<string, object> counts) || counts == null)
				{
					counts = data;
				}
				counts.GetValidEntry("apartments", out int apartments, Apartments);
				counts.GetValidEntry("clothes", out int clothes, Clothes);
				counts.GetValidEntry("petkins", out int petkins, Petkins);
				Apartments = apartments;
				Clothes = clothes;
				Petkins = petkins;
				IsDirty = false;
				Loaded = true;
			}
		}

		/// <summary>
		/// The look another person wears, as his profile gives it: the avatar ("root") and its
		/// outfit ("outfit"). The player's own is his CurrentConfig.
		/// </summary>
		public class AvakinsData : ProfileWidget
		{
			public override string WidgetName => "avakins";

			/// <summary>Null until the part was read with both halves.</summary>
			public ConfigHolder CurrentConfig { get; private set; }

			public override void Load(Dictionary<string, object> data)
			{
				if (data.GetValidEntry("root", out Dictionary<string, object> rootData) && data.GetValidEntry("outfit", out Dictionary<string, object> outfitData))
				{
					var root = new RootConfig();
					root.Deserialise(rootData);
					var outfit = new OutfitConfig();
					outfit.Deserialise(outfitData);
					CurrentConfig = new ConfigHolder(root, outfit);
				}
				Loaded = true;
			}
		}

		public ProfileData Profile { get; } = new ProfileData();
		public AvakinsData Avakins { get; } = new AvakinsData();

		/// <summary>The country the person's profile names (Profile.Location).</summary>
		public string Location => Profile.Location;
		public DetailsData Details { get; } = new DetailsData();
		public CollectionData Collection { get; } = new CollectionData();
		public ExpWidget Exp { get; } = new ExpWidget();

		/// <summary>The person's user entries as his profile shows them.</summary>
		public GARRAREX.UserEntries UserEntry { get; } = new GARRAREX.UserEntries();

		public int XPLevel => Exp.Level;

		/// <summary>The badge the person shows on his name tag and profile.</summary>
		public string SelectedBadgeId { get; set; }

		/// <summary>The outfit the person wears now; null until it is known.</summary>
		public ConfigHolder CurrentConfig { get; protected set; }

		/// <summary>
		/// The player's avakin of a body ("male01", "female01"): the one with the lowest root id;
		/// without one, a fresh avakin of that body when useDefaultOnError, else null.
		/// </summary>
		public static AvakinConfig GetValidGenderConfigOrDefault(string gender, bool useDefaultOnError)
		{
			List<ConfigHolder> configs = new List<ConfigHolder>(GARRAREX.Services.User.Configs);
			configs.Sort((x, y) => string.CompareOrdinal(x.RootId, y.RootId));
			for (int i = 0; i < configs.Count; i++)
			{
				if (configs[i].Config != null && configs[i].Config.Gender == gender)
				{
					return configs[i].Config;
				}
			}
			return useDefaultOnError ? new AvakinConfig(new AvakinConfigJson(gender)) : null;
		}

		/// <summary>Reads every part of a profile answer.</summary>
		public void LoadProfileWidgets(Dictionary<string, object> data)
		{
			Profile.Load(data);
			Details.Load(data);
			Collection.Load(data);
			Exp.Load(data);
			Avakins.Load(data);
			UserEntry.Load(data);
			if (data != null && data.GetValidEntry("selected_badge", out string badge))
			{
				SelectedBadgeId = badge;
			}
		}
	}
}
