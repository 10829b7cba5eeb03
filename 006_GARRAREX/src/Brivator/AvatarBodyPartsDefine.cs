namespace Brivator
{
	/// <summary>The keys of an avakin config's parts in its JSON.</summary>
	public static class AvatarBodyPartsDefine
	{
		/// <summary>The list of slot rows.</summary>
		public const string OriginalJsonKey = "FaceDetails";

		/// <summary>The style (the template the rows fill), as JSON text.</summary>
		public const string StyleJsonKey = "style";
	}
}
