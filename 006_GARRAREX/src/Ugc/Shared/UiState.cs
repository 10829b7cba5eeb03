namespace Ugc.Shared
{
	/// <summary>
	/// What the UGC screens' states share: the keys of the dictionaries they are pushed with.
	/// </summary>
	public static class UiState
	{
		public static class StringKeys
		{
			/// <summary>The text the state's panel shows.</summary>
			public const string PanelText = "panelText";
		}
	}
}
