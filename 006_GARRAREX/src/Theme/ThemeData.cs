using System.Collections.Generic;
using GARRAREX.Utils.Extensions;
using UnityEngine;

namespace Theme
{
	/// <summary>
	/// A seasonal theme of the game, as the remote configuration describes it ({"key", "loading",
	/// "transition", "shop", "scenes", "users", "petkin"}): the loading screen's art, the scene
	/// transition's mask, a shop category of the theme's brands, the scenes that carry the theme, and
	/// where the front end places users and petkins. A part the configuration leaves out keeps its
	/// empty default.
	/// </summary>
	public class ThemeData
	{
		public string Key = string.Empty;
		public LoadingData Loading = new LoadingData();
		public TransitionData Transition = new TransitionData();
		public ShopData Shop = new ShopData();
		public ScenesData Scenes = new ScenesData();
		public UsersData Users;
		public PetkinData Petkin;

		public void Deserialize(Dictionary<string, object> data)
		{
			if (data == null)
			{
				return;
			}
			data.GetValidEntry("key", out Key, Key);
			if (data.GetValidEntry("loading", out Dictionary<string, object> loading))
			{
				Loading.Deserialize(loading);
			}
			if (data.GetValidEntry("transition", out Dictionary<string, object> transition))
			{
				Transition.Deserialize(transition);
			}
			if (data.GetValidEntry("shop", out Dictionary<string, object> shop))
			{
				Shop.Deserialize(shop);
			}
			if (data.GetValidEntry("scenes", out Dictionary<string, object> scenes))
			{
				Scenes.Deserialize(scenes);
			}
			if (data.GetValidEntry("users", out Dictionary<string, object>[] users))
			{
				Users = new UsersData();
				foreach (Dictionary<string, object> user in users)
				{
					Users.Users.Add(new UserData { Position = ThemeValues.ReadVector3(user, "position") });
				}
			}
			if (data.GetValidEntry("petkin", out Dictionary<string, object> petkin))
			{
				Petkin = new PetkinData();
				Petkin.Deserialize(petkin);
			}
		}
	}

	/// <summary>Vectors are written as arrays of numbers; a missing or short array reads as zero.</summary>
	internal static class ThemeValues
	{
		public static Vector2 ReadVector2(Dictionary<string, object> data, string key)
		{
			data.GetValidEntry(key, out float[] values);
			return values != null && values.Length >= 2 ? new Vector2(values[0], values[1]) : Vector2.zero;
		}

		public static Vector3 ReadVector3(Dictionary<string, object> data, string key)
		{
			data.GetValidEntry(key, out float[] values);
			return values != null && values.Length >= 3 ? new Vector3(values[0], values[1], values[2]) : Vector3.zero;
		}
	}

	/// <summary>A placed image: its size, its anchor and its offset from the anchor.</summary>
	public class TransitionData
	{
		public Vector2 Scale = Vector2.zero;
		public Vector2 Anchor = new Vector2(0.5f, 0.5f);
		public Vector2 Offset = Vector2.zero;

		public void Deserialize(Dictionary<string, object> data)
		{
			Scale = ThemeValues.ReadVector2(data, "scale");
			if (data.ContainsKey("anchor"))
			{
				Anchor = ThemeValues.ReadVector2(data, "anchor");
			}
			Offset = ThemeValues.ReadVector2(data, "offset");
		}
	}

	/// <summary>One person on the loading screen: the image and where it stands.</summary>
	public class PersonData : TransitionData
	{
		public string Path;

		public new void Deserialize(Dictionary<string, object> data)
		{
			base.Deserialize(data);
			data.GetValidEntry("path", out Path);
		}
	}

	/// <summary>
	/// The loading screen's background and people. HashCode tells two sets of art apart, so the
	/// screen reloads its images only when the art changed.
	/// </summary>
	public class LoadingData
	{
		public string BackgroundPath;
		public List<PersonData> People = new List<PersonData>();
		public int HashCode { get; private set; }

		public void Deserialize(Dictionary<string, object> data)
		{
			People = new List<PersonData>();
			data.GetValidEntry("background", out BackgroundPath);
			int hash = BackgroundPath?.GetHashCode() ?? 0;
			if (data.GetValidEntry("people", out Dictionary<string, object>[] people))
			{
				foreach (Dictionary<string, object> entry in people)
				{
					var person = new PersonData();
					person.Deserialize(entry);
					People.Add(person);
					hash = hash * 31 + (person.Path?.GetHashCode() ?? 0);
				}
			}
			HashCode = hash;
		}
	}

	/// <summary>The shop category that gathers the theme's brands by tag, and its name per language.</summary>
	public class ShopData
	{
		public string Category;
		public List<string> Tags = new List<string>();
		public Dictionary<string, string> Localisations = new Dictionary<string, string>();

		public void Deserialize(Dictionary<string, object> data)
		{
			data.GetValidEntry("category", out Category);
			data.GetValidEntry("tags", out string[] tags);
			Tags = tags != null ? new List<string>(tags) : new List<string>();
			if (data.GetValidEntry("localisation", out Dictionary<string, object> localisations))
			{
				foreach (KeyValuePair<string, object> pair in localisations)
				{
					Localisations[pair.Key] = pair.Value?.ToString();
				}
			}
		}

		/// <summary>The category's name in the game's language, else its key.</summary>
		public string GetBrandLocalisation(string key)
		{
			if (Localisations.TryGetValue(Brivator.Localisation.LanguageTag, out string text) && !string.IsNullOrEmpty(text))
			{
				return text;
			}
			return key;
		}
	}

	/// <summary>The scenes dressed for the theme, the icon marking them, and the public scene key sent on joining.</summary>
	public class ScenesData
	{
		public List<string> Paths = new List<string>();
		public string IconPath;
		public string PublicSceneKey;

		public bool Contains(string scenePath)
		{
			return !string.IsNullOrEmpty(scenePath) && Paths.Contains(scenePath);
		}

		public void Deserialize(Dictionary<string, object> data)
		{
			data.GetValidEntry("paths", out string[] paths);
			Paths = paths != null ? new List<string>(paths) : new List<string>();
			data.GetValidEntry("icon", out IconPath);
			data.GetValidEntry("public_scene_key", out PublicSceneKey);
		}
	}

	public class UserData
	{
		public Vector3 Position;
	}

	/// <summary>Where the front end places other users.</summary>
	public class UsersData
	{
		public List<UserData> Users = new List<UserData>();
	}

	/// <summary>The petkins' walk points in the front end, and for each point the points it links to.</summary>
	public class PetkinData
	{
		public List<Vector3> Points = new List<Vector3>();
		public List<List<int>> Links = new List<List<int>>();

		public void Deserialize(Dictionary<string, object> data)
		{
			Points = new List<Vector3>();
			Links = new List<List<int>>();
			if (data.GetValidEntry("points", out Dictionary<string, object>[] points))
			{
				foreach (Dictionary<string, object> point in points)
				{
					Points.Add(ThemeValues.ReadVector3(point, "position"));
					point.GetValidEntry("links", out int[] links);
					Links.Add(links != null ? new List<int>(links) : new List<int>());
				}
			}
		}
	}

	/// <summary>The dressing room scene of the sign-up: its bundle path and version, and where it is placed.</summary>
	public class DressingRoomData
	{
		public readonly string Path;
		public readonly int Version;
		public readonly Vector3 Offset;
		public readonly Vector3 Rotation;

		public DressingRoomData(string path, int version, Vector3 offset, Vector3 rotation)
		{
			Path = path;
			Version = version;
			Offset = offset;
			Rotation = rotation;
		}
	}
}
