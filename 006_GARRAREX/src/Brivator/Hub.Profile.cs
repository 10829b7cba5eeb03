namespace Brivator
{
	public static partial class Hub
	{
		// The profile editor picks moods and favourites from Person's enums: the player's details
		// take the new value and the server keeps its name.
		public static void UpdateMood(Person.eMood mood)
		{
			GARRAREX.Services.User.Details.Mood = mood;
			UpdateMood(mood.ToString());
		}

		public static void UpdateFavouriteMusic(Person.eFaveMusic music)
		{
			GARRAREX.Services.User.Details.FaveMusic = music;
			UpdateFavouriteMusic(music.ToString());
		}

		public static void UpdateFavouriteFilm(Person.eFaveFilm film)
		{
			GARRAREX.Services.User.Details.FaveFilm = film;
			UpdateFavouriteFilm(film.ToString());
		}

		public static void UpdateFavouriteFashion(Person.eFaveFashion fashion)
		{
			GARRAREX.Services.User.Details.FaveFashion = fashion;
			UpdateFavouriteFashion(fashion.ToString());
		}

		public static void UpdateFavouriteHobby(Person.eFaveHobby hobby)
		{
			GARRAREX.Services.User.Details.FaveHobby = hobby;
			UpdateFavouriteHobby(hobby.ToString());
		}
	}
}
