namespace Brivator
{
	public static partial class Hub
	{
		// The profile editor picks moods and favourites from Person's enums; the server keeps their names.
		public static void UpdateMood(Person.eMood mood) => UpdateMood(mood.ToString());
		public static void UpdateFavouriteMusic(Person.eFaveMusic music) => UpdateFavouriteMusic(music.ToString());
		public static void UpdateFavouriteFilm(Person.eFaveFilm film) => UpdateFavouriteFilm(film.ToString());
		public static void UpdateFavouriteFashion(Person.eFaveFashion fashion) => UpdateFavouriteFashion(fashion.ToString());
		public static void UpdateFavouriteHobby(Person.eFaveHobby hobby) => UpdateFavouriteHobby(hobby.ToString());
	}
}
